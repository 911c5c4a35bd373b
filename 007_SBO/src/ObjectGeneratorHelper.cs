/*
 * Reads attribute metadata from classes by reflection and turns it into SELECT statements for
 * either a HANA or a SQL Server connection. The property helpers scan a type's public and
 * non-public instance properties for B1PropertyIdentifier or B1SubObject attributes. They wrap
 * each hit in a small map object and classify its CLR type as a B1ValueType. The header and line
 * builders pick the dialect from Addon.IsHanaConnection and write one qualified column per mapped
 * field, then the fields of each sub-object, all from a single table. Line queries keep only rows
 * whose match column equals a key of a result dictionary passed in, so header results must exist
 * before line SQL is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using SBO.AddonLogic;
using SBO.Businesslogic;

namespace SBO
{
    /// <summary>
    /// All members here are static methods or nested data classes, so the helpers hold no state
    /// between calls.
    /// </summary>
    public class ObjectGeneratorHelper
    {
        #region Reflection Helpers
        /// <summary>
        /// Returns the Uid of the first B1ClassIdentifier on the type whose Type equals
        /// identifierType. The loop returns on its first pass, so later matching attributes are
        /// ignored. Inherit is false, so an attribute declared only on a base class is not seen.
        /// When nothing matches, the method throws ApplicationException naming the requested
        /// identifier type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static B1ClassIdentiferInformation GetInformationFromClassAttribute(Type type, B1ClassIdentifierType identifierType)
        {
            var attributes = type.GetCustomAttributes(typeof(B1ClassIdentifier), false).Cast<B1ClassIdentifier>();
            foreach (var b1ClassIdentifier in attributes.Where(b1ClassIdentifier => (b1ClassIdentifier.Type == identifierType)))
            {
                return new B1ClassIdentiferInformation(b1ClassIdentifier.Uid);
            }
            throw new ApplicationException("Class of object passed did not have the required B1ClassIdentifier Attribute with type " + identifierType);
        }

        /// <summary>
        /// Maps a property's declared type to a B1ValueType by exact type equality, checked in the
        /// order written. Nullable types are tested separately, so int? gives NullableInteger and
        /// never Integer. Types not listed, such as long, float or any class, fall through to
        /// Object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static B1ValueType GetTypeOfProperty(PropertyInfo property)
        {
            if (property.PropertyType == typeof(string))
            {
                return B1ValueType.String;
            }
            if (property.PropertyType == typeof(int))
            {
                return B1ValueType.Integer;
            }
            if (property.PropertyType == typeof(double))
            {
                return B1ValueType.Double;
            }
            if (property.PropertyType == typeof(decimal))
            {
                return B1ValueType.Decimal;
            }
            if (property.PropertyType == typeof(DateTime))
            {
                return B1ValueType.DateTime;
            }
            if (property.PropertyType == typeof(bool))
            {
                return B1ValueType.Boolean;
            }
            if (property.PropertyType == typeof(B1Time))
            {
                return B1ValueType.B1Time;
            }
            if (property.PropertyType == typeof(int?))
            {
                return B1ValueType.NullableInteger;
            }
            if (property.PropertyType == typeof(double?))
            {
                return B1ValueType.NullableDouble;
            }
            if (property.PropertyType == typeof(decimal?))
            {
                return B1ValueType.NullableDecimal;
            }
            if (property.PropertyType == typeof(DateTime?))
            {
                return B1ValueType.NullableDateTime;
            }
            if (property.PropertyType == typeof(bool?))
            {
                return B1ValueType.NullableBoolean;
            }
            // An enum's BaseType is System.Enum. The null check covers object and interfaces,
            // whose BaseType is null. A nullable enum is Nullable<T>, whose base is ValueType, so
            // it returns Object rather than Enum.
            if (property.PropertyType.BaseType != null && property.PropertyType.BaseType == typeof(Enum))
            {
                return B1ValueType.Enum;
            }
            return B1ValueType.Object;
        }

        /// <summary>
        /// Builds one PropertyMap per matching attribute occurrence. A property with two
        /// B1PropertyIdentifier attributes of the requested Type appears twice, with the same
        /// ValueType. A type with no matches yields an empty list, never null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<PropertyMap> GetB1PropertyIdentiferMap(Type type, B1PropertyIdentifierType identifierType)
        {
            var propertyMaps = new List<PropertyMap>();
            // NonPublic is included, so private and protected mapped properties are bound too;
            // static properties are not searched.
            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            foreach (var propertyInfo in properties)
            {
                var attributes = propertyInfo.GetCustomAttributes(typeof(B1PropertyIdentifier), true).Cast<B1PropertyIdentifier>();
                foreach (var x in attributes.Where(x => (x.Type == identifierType)))
                {
                    var propertyType = GetTypeOfProperty(propertyInfo);
                    propertyMaps.Add(new PropertyMap(propertyInfo, propertyType, x));
                }
            }
            return propertyMaps;
        }


        /// <summary>
        /// Collects properties marked as sub-tables, one entry per matching attribute, with the
        /// names of the two columns that link header rows to line rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<SubTablePropertyMap> GetB1PropertySubTableMap(Type type)
        {
            var subTablePropertyMap = new List<SubTablePropertyMap>();
            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (var propertyInfo in properties)
            {
                var attributes = propertyInfo.GetCustomAttributes(typeof(B1PropertyIdentifier), true).Cast<B1PropertyIdentifier>();
                // The foreach casts every B1PropertyIdentifier whose Type is SubTable to
                // B1SubTable, so an attribute of that Type must be a B1SubTable or the loop throws
                // InvalidCastException.
                foreach (B1SubTable x in attributes.Where(x => (x.Type == B1PropertyIdentifierType.SubTable)))
                {
                    // The header match column is read by property name from the attribute. It is
                    // stored on the map, but the SQL builders in this class do not read it.
                    var headerPropertyUidToMatch = (string)x.GetType().GetProperty("HeaderPropertyUidToMatch").GetValue(x, null);
                    // The lines match column becomes the column that the line queries filter
                    // against the header keys.
                    var linesPropertyUidToMatch = (string)x.GetType().GetProperty("LinesPropertyUidToMatch").GetValue(x, null);
                    var propertyType = GetTypeOfProperty(propertyInfo);
                    // The attribute's Uid is the sub-table name, used both in FROM and as the
                    // qualifier of every line column.
                    subTablePropertyMap.Add(new SubTablePropertyMap(propertyInfo, x.Uid, propertyType, headerPropertyUidToMatch, linesPropertyUidToMatch));
                }
            }
            return subTablePropertyMap;
        }

        /// <summary>
        /// Lists every instance property carrying a B1SubObject attribute; nothing is read from the
        /// attribute itself. The SQL builders later instantiate these property types, so each needs
        /// a parameterless constructor and a matching table identifier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<SubObjectMap> GetB1PropertySubObjectMap(Type type)
        {
            var subTablePropertyMap = new List<SubObjectMap>();
            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (var propertyInfo in properties)
            {
                // Any number of B1SubObject attributes on one property still produces a single
                // entry.
                if (propertyInfo.GetCustomAttributes(typeof(B1SubObject), true).Length != 0)
                {
                    subTablePropertyMap.Add(new SubObjectMap(propertyInfo));
                }
            }
            return subTablePropertyMap;
        }

        #endregion

        #region sql Helpers
        //This method could probably be sped up by using parameterized queries but then there would need to be an extra reflection parsing to add parameters to query when are getting the data and thus its slower
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static StringBuilder BuildHeaderSql(string whereCondition, IEnumerable<PropertyMap> fieldPropertyMap, B1ClassIdentiferInformation b1ClassIdentiferInformation, List<SubObjectMap> subObjectMap)
        {
            // The dialect builder writes SELECT through FROM into this builder, and the where text
            // is appended afterwards so that it follows the table name.
            var sql = new StringBuilder();
            if (Addon.IsHanaConnection)
            {
                BuildHanaHeaderSql(fieldPropertyMap, b1ClassIdentiferInformation, subObjectMap, sql);

            }
            else
            {
                BuildHeaderMssqlSql(fieldPropertyMap, b1ClassIdentiferInformation, subObjectMap, sql);
            }

            if (!string.IsNullOrEmpty(whereCondition))
            {
                // The FROM clause ends with a space and nothing else, so the caller supplies the
                // whole clause text, including any WHERE keyword.
                sql.AppendFormat(whereCondition);
            }
            return sql;
        }

        /// <summary>
        /// Writes the SQL Server header SELECT with square-bracket quoting: first the class's own
        /// fields, then the Field-mapped properties of each sub-object, all qualified by the header
        /// table. For example, table Item with fields Code and Name gives "SELECT [Item].[Code],
        /// [Item].[Name]  FROM [Item] ".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BuildHeaderMssqlSql(IEnumerable<PropertyMap> fieldPropertyMap, B1ClassIdentiferInformation b1ClassIdentiferInformation, List<SubObjectMap> subObjectMap, StringBuilder sql)
        {
            sql.AppendFormat("SELECT ");
            foreach (var fieldProperty in fieldPropertyMap)
            {
                // Every column is qualified with the header table name, matching the single table
                // named in FROM.
                sql.AppendFormat("[{0}].", b1ClassIdentiferInformation.Uid);
                sql.AppendFormat("[{0}], ", fieldProperty.PropertyIdentifier.Uid);
            }

            // A sub-object adds no table to the query. A throwaway instance is created only to
            // read its class attribute, and its fields are then selected from the header table.
            foreach (var subObject in subObjectMap)
            {
                object objInstance;
                try
                {
                    // Activator.CreateInstance needs a public parameterless constructor. Any
                    // exception from construction is rewrapped with the property in the message
                    // and the original as the inner exception.
                    objInstance = Activator.CreateInstance(subObject.PropertyInfo.PropertyType);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Could create instance of subObject {0} as it is missing a parameterless constructor", subObject.PropertyInfo), e);
                }
                // Throws ApplicationException when the sub-object class has no Table-type
                // B1ClassIdentifier.
                var subObjectInformation = GetInformationFromClassAttribute(objInstance.GetType(), B1ClassIdentifierType.Table);
                // Table identifiers are compared with ordinal, case-sensitive string equality, so
                // "Item" and "ITEM" count as different tables here.
                if (b1ClassIdentiferInformation.Uid != subObjectInformation.Uid)
                {
                    throw new Exception(string.Format("Found subObject: {0} but it's table identified '{1}' is not the same as the header table identifier '{2}'. This is a requirment of sub-objects", subObject.PropertyInfo, subObjectInformation.Uid, b1ClassIdentiferInformation.Uid));
                }
                // Ok I know it looks weird that we are iterating over all property identifiers to add as query values but this is as such because sub objects are not identified through the b1class identfier and instead through being 'B1PropertyIdentifier -> Type = B1PropertyIdentifierType.Field'
                var fieldPropertyMapSub = GetB1PropertyIdentiferMap(objInstance.GetType(), B1PropertyIdentifierType.Field);
                // Sub-object columns are qualified with the header Uid, which the check above has
                // just proved equal to the sub-object's own identifier.
                foreach (var fieldProperty in fieldPropertyMapSub)
                {
                    sql.AppendFormat("[{0}].", b1ClassIdentiferInformation.Uid);
                    sql.AppendFormat("[{0}], ", fieldProperty.PropertyIdentifier.Uid);
                }
            }

            // When at least one column has been written, the text ends in ", ". Removing one
            // character at Length - 2 drops the comma and keeps the space before FROM.
            sql.Remove(sql.Length - 2, 1);

            // Only one table is named and there are no joins, which is why every header and
            // sub-object column must come from it.
            sql.AppendFormat(" FROM [{0}] ", b1ClassIdentiferInformation.Uid);
        }

        /// <summary>
        /// Writes the HANA form of the header SELECT with the same column order as the SQL Server
        /// form, but quoted with double quotes. For example, table Item with field Code gives
        /// SELECT "Item"."Code"  FROM "Item" followed by a trailing space.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BuildHanaHeaderSql(IEnumerable<PropertyMap> fieldPropertyMap, B1ClassIdentiferInformation b1ClassIdentiferInformation, List<SubObjectMap> subObjectMap, StringBuilder sql)
        {
            sql.AppendFormat("SELECT ");
            foreach (var fieldProperty in fieldPropertyMap)
            {
                sql.AppendFormat("\"{0}\".", b1ClassIdentiferInformation.Uid);
                sql.AppendFormat("\"{0}\", ", fieldProperty.PropertyIdentifier.Uid);
            }

            foreach (var subObject in subObjectMap)
            {
                object objInstance;
                try
                {
                    objInstance = Activator.CreateInstance(subObject.PropertyInfo.PropertyType);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Could create instance of subObject {0} as it is missing a parameterless constructor", subObject.PropertyInfo), e);
                }
                var subObjectInformation = GetInformationFromClassAttribute(objInstance.GetType(), B1ClassIdentifierType.Table);
                if (b1ClassIdentiferInformation.Uid != subObjectInformation.Uid)
                {
                    throw new Exception(string.Format("Found subObject: {0} but it's table identified '{1}' is not the same as the header table identifier '{2}'. This is a requirment of sub-objects", subObject.PropertyInfo, subObjectInformation.Uid, b1ClassIdentiferInformation.Uid));
                }
                // Ok I know it looks weird that we are iterating over all property identifiers to add as query values but this is as such because sub objects are not identified through the b1class identfier and instead through being 'B1PropertyIdentifier -> Type = B1PropertyIdentifierType.Field'
                var fieldPropertyMapSub = GetB1PropertyIdentiferMap(objInstance.GetType(), B1PropertyIdentifierType.Field);
                foreach (var fieldProperty in fieldPropertyMapSub)
                {
                    sql.AppendFormat("\"{0}\".", b1ClassIdentiferInformation.Uid);
                    sql.AppendFormat("\"{0}\", ", fieldProperty.PropertyIdentifier.Uid);
                }
            }

            // Drops the trailing comma of the last ", ", as in the SQL Server builder.
            sql.Remove(sql.Length - 2, 1);

            sql.AppendFormat(" FROM \"{0}\" ", b1ClassIdentiferInformation.Uid);
        }

        
        /// <summary>
        /// Builds the query for sub-table rows that belong to headers already loaded. Only the keys
        /// of results are read; the values and their type T play no part in the SQL.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static StringBuilder BuildLineSql<T>(Dictionary<string, T> results, IEnumerable<PropertyMap> linesFieldPropertyMap, SubTablePropertyMap subTableMap, List<SubObjectMap> subObjectMap)
        {
            var sql = new StringBuilder();
            // The same connection flag that chooses the header dialect chooses the line dialect,
            // so both queries follow one quoting style.
            if (Addon.IsHanaConnection)
            {
                BuildHanaLineSql(results, linesFieldPropertyMap, subTableMap, subObjectMap, sql);
            }
            else
            {
                BuildMssqlLineSql(results, linesFieldPropertyMap, subTableMap, subObjectMap, sql);
            }
            return sql;
        }

        /// <summary>
        /// Selects the sub-table's Field columns, then each sub-object's fields, qualified by
        /// subTableMap.Uid, and limits the rows to match values found among the result keys. For
        /// example, keys A1 and O'B with lines table Lines and match column DocKey end in WHERE
        /// [Lines].[DocKey] IN (N'A1',N'O''B').
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BuildMssqlLineSql<T>(Dictionary<string, T> results, IEnumerable<PropertyMap> linesFieldPropertyMap, SubTablePropertyMap subTableMap, List<SubObjectMap> subObjectMap, StringBuilder sqlLines)
        {
            // Need this so when we pass in a datatable of UserTextsTable('Value1','Value2') we dont have issues with aposphrofies. 
            var resultKeysNonSql = string.Join(",", results.Keys.Select(x => string.Format("N'{0}'", x.Replace("'", "''"))).ToArray());

            // Line columns come from linesFieldPropertyMap and are qualified by the sub-table, not
            // the header table.
            sqlLines.AppendFormat("SELECT ");
            foreach (var fieldProperty in linesFieldPropertyMap)
            {
                sqlLines.AppendFormat("[{0}].", subTableMap.Uid);
                sqlLines.AppendFormat("[{0}], ", fieldProperty.PropertyIdentifier.Uid);
            }

            foreach (var subObject in subObjectMap)
            {
                object objInstance;
                try
                {
                    objInstance = Activator.CreateInstance(subObject.PropertyInfo.PropertyType);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Could create instance of subObject {0} as it is missing a parameterless constructor", subObject.PropertyInfo), e);
                }
                var subObjectInformation = GetInformationFromClassAttribute(objInstance.GetType(), B1ClassIdentifierType.Table);
                // Here a sub-object must map to the sub-table's identifier rather than the
                // header's, because its columns are selected from the lines table.
                if (subTableMap.Uid != subObjectInformation.Uid)
                {
                    throw new Exception(string.Format("Found subObject: {0} but it's table identified '{1}' is not the same as the header table identifier '{2}'. This is a requirment of sub-objects", subObject.PropertyInfo, subObjectInformation.Uid, subTableMap.Uid));
                }
                // Ok I know it looks weird that we are iterating over all property identifiers to add as query values but this is as such because sub objects are not identified through the b1class identfier and instead through being 'B1PropertyIdentifier -> Type = B1PropertyIdentifierType.Field'
                var fieldPropertyMapForSubObject = GetB1PropertyIdentiferMap(objInstance.GetType(), B1PropertyIdentifierType.Field);
                foreach (var fieldProperty in fieldPropertyMapForSubObject)
                {
                    sqlLines.AppendFormat("[{0}].", subTableMap.Uid);
                    sqlLines.AppendFormat("[{0}], ", fieldProperty.PropertyIdentifier.Uid);
                }
            }

            // With at least one column written, this removes the final comma and keeps one space
            // before FROM.
            sqlLines.Remove(sqlLines.Length - 2, 1);

            sqlLines.AppendFormat(" FROM [{0}] ", subTableMap.Uid);
            // The N prefix makes each key a Unicode literal, and the keys are joined by commas
            // without spaces.
            sqlLines.AppendFormat(" WHERE [{0}].[{1}] IN ({2})", subTableMap.Uid, subTableMap.LinesPropertyUidToMatch, resultKeysNonSql);
        }

        //This method could probably be sped up by using parameterized queries but then there would need to be an extra reflection parsing to add parameters to query when are getting the data and thus its slower
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BuildHanaLineSql<T>(Dictionary<string, T> results, IEnumerable<PropertyMap> linesFieldPropertyMap, SubTablePropertyMap subTableMap, List<SubObjectMap> subObjectMap, StringBuilder sqlLines)
        {
            // Need this so when we pass in a datatable of UserTextsTable('Value1','Value2') we dont have issues with aposphrofies. 
            var resultKeysNonSql = string.Join(",", results.Keys.Select(x => string.Format("N'{0}'", x.Replace("'", "''"))).ToArray());

            // The HANA line query follows the same steps and the same key quoting as the SQL
            // Server version, with double-quoted identifiers.
            sqlLines.AppendFormat("SELECT ");
            foreach (var fieldProperty in linesFieldPropertyMap)
            {
                sqlLines.AppendFormat("\"{0}\".", subTableMap.Uid);
                sqlLines.AppendFormat("\"{0}\", ", fieldProperty.PropertyIdentifier.Uid);
            }

            foreach (var subObject in subObjectMap)
            {
                object objInstance;
                try
                {
                    objInstance = Activator.CreateInstance(subObject.PropertyInfo.PropertyType);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Could create instance of subObject {0} as it is missing a parameterless constructor", subObject.PropertyInfo), e);
                }
                var subObjectInformation = GetInformationFromClassAttribute(objInstance.GetType(), B1ClassIdentifierType.Table);
                // The sub-object's table identifier must equal the sub-table Uid, for the same
                // reason as in the SQL Server builder.
                if (subTableMap.Uid != subObjectInformation.Uid)
                {
                    throw new Exception(string.Format("Found subObject: {0} but it's table identified '{1}' is not the same as the header table identifier '{2}'. This is a requirment of sub-objects", subObject.PropertyInfo, subObjectInformation.Uid, subTableMap.Uid));
                }
                // Ok I know it looks weird that we are iterating over all property identifiers to add as query values but this is as such because sub objects are not identified through the b1class identfier and instead through being 'B1PropertyIdentifier -> Type = B1PropertyIdentifierType.Field'
                var fieldPropertyMapForSubObject = GetB1PropertyIdentiferMap(objInstance.GetType(), B1PropertyIdentifierType.Field);
                foreach (var fieldProperty in fieldPropertyMapForSubObject)
                {
                    sqlLines.AppendFormat("\"{0}\".", subTableMap.Uid);
                    sqlLines.AppendFormat("\"{0}\", ", fieldProperty.PropertyIdentifier.Uid);
                }
            }

            // Drops the last comma of the column list and keeps the space before FROM.
            sqlLines.Remove(sqlLines.Length - 2, 1);

            sqlLines.AppendFormat(" FROM \"{0}\" ", subTableMap.Uid);
            // The match column is converted to NVARCHAR and upper-cased before comparison, while
            // the key literals are used as given. A stored value "abc" therefore matches the key
            // 'ABC' but not the key 'abc'.
            sqlLines.AppendFormat(" WHERE UPPER(TO_NVARCHAR(\"{0}\".\"{1}\")) IN ({2})", subTableMap.Uid, subTableMap.LinesPropertyUidToMatch, resultKeysNonSql);
        }

        #endregion

        #region Internal Datastructures

        
        /// <summary>
        /// Holds the table identifier read from a class attribute; Uid is set once by the
        /// constructor and has a private setter.
        /// </summary>
        internal class B1ClassIdentiferInformation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public B1ClassIdentiferInformation(string uid)
            {
                Uid = uid;
            }

            public string Uid { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
        }

        /// <summary>
        /// Pairs a uid string with the property attribute it belongs to; both properties keep
        /// public setters.
        /// </summary>
        internal class B1PropertyInformation
        {
            public string Uid { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

            public B1PropertyIdentifier PropertyIdentifier { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public B1PropertyInformation(string uid, B1PropertyIdentifier propertyIdentifier)
            {
                Uid = uid;
                PropertyIdentifier = propertyIdentifier;
            }
        }

        
        /// <summary>
        /// Wraps a property marked B1SubObject; the SQL builders instantiate its declared type to
        /// read that class's table attribute and Field properties.
        /// </summary>
        internal class SubObjectMap
        {
            public PropertyInfo PropertyInfo { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public SubObjectMap(PropertyInfo propertyInfo)
            {
                PropertyInfo = propertyInfo;
            }

            /// <summary>
            /// Returns the wrapped property's own text, for example "System.String Name" for a
            /// string property called Name.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string ToString()
            {
                return PropertyInfo.ToString();
            }
        }

        
        /// <summary>
        /// Binds a property to its value classification and to the attribute that selected it. The
        /// attribute's Uid is the column name written into the SELECT lists.
        /// </summary>
        internal class PropertyMap
        {
            public PropertyInfo PropertyInfo { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
            public B1ValueType ValueType { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
            public B1PropertyIdentifier PropertyIdentifier { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PropertyMap(PropertyInfo propertyInfo, B1ValueType valueType, B1PropertyIdentifier propertyIdentifier)
            {
                PropertyInfo = propertyInfo;
                ValueType = valueType;
                PropertyIdentifier = propertyIdentifier;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string ToString()
            {
                // Joins the three parts with " - ", for example "System.Int32 Qty - Integer - "
                // followed by the attribute's own ToString text.
                return PropertyInfo + " - " + ValueType + " - " + PropertyIdentifier;
            }

        }

        
        /// <summary>
        /// Describes one sub-table property. Uid names the lines table, LinesPropertyUidToMatch is
        /// the lines column filtered by header keys, and HeaderPropertyUidToMatch is the header
        /// column named by the attribute. ValueType comes from GetTypeOfProperty, so a
        /// collection-typed property gets Object.
        /// </summary>
        internal class SubTablePropertyMap
        {
            public PropertyInfo PropertyInfo { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
            public string Uid { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
            public string HeaderPropertyUidToMatch { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
            public string LinesPropertyUidToMatch { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
            public B1ValueType ValueType { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public SubTablePropertyMap(PropertyInfo propertyInfo, string uid, B1ValueType valueType, string headerPropertyUidToMatch, string linesPropertyUidToMatch)
            {
                PropertyInfo = propertyInfo;
                Uid = uid;
                ValueType = valueType;
                HeaderPropertyUidToMatch = headerPropertyUidToMatch;
                LinesPropertyUidToMatch = linesPropertyUidToMatch;
            }
        }
        #endregion
    }
}
