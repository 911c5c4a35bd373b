/*
 * Base class for user-table implementations: subclasses supply add, update and remove, and this
 * class provides the helpers that turn a mapped object into column values.
 * TurnObjectIntoFieldsAndValues reads the object's field map and sub-object map and generates one
 * 30-character key. It then calls GetParts on the object and on each sub-object, filling a single
 * dictionary from column name to SqlValue. SqlValue renders each entry as a SQL literal through
 * FormattedForSqlString. The same generated key feeds every Code and Name entry, so an object and
 * its sub-objects share it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace SBO.DataAccess
{
    public abstract class DataLayerUserTable : IDataLayerUserTable
    {
        public abstract string AddRecord(IB1Object @object, UserTableAddOption option = UserTableAddOption.ManualCodeAndName);
        public abstract void AddRecordIfItDoesNotExist(IB1Object @object);

        public abstract void UpdateRecord(IB1Object @object);

        public abstract void RemoveRecord(IB1Object @object);


        protected static string GetTableName(Type type)
        {
            string tableName = ObjectGeneratorHelper.GetInformationFromClassAttribute(type, B1ClassIdentifierType.Table).Uid;
            if (tableName.StartsWith("@"))
            {
                tableName = tableName.Substring(1);
            }
            return tableName;
        }

        /// <summary>
        /// A 16-byte Guid encodes to 24 Base64 characters ending in '==', so the loop inserts six
        /// random letters to reach 30. The result can still contain '+', '/' and '='.
        /// </summary>
        private string GetNextGuid()
        {
            string nextGuid = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            while (nextGuid.Length < 30)
            {
                // Add a letter, not a number, to the nextGuid
                Random random = new Random(new Random((int)Stopwatch.GetTimestamp()).Next());
                // 26 times a value in [0,1), plus 65, floors to 65..90, which are the uppercase
                // letters 'A' to 'Z'.
                char letter = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
                // The insert position is in [0, length), so a letter never goes after the final
                // character.
                nextGuid = nextGuid.Insert(random.Next(0, nextGuid.Length), letter.ToString());
            }
            if (nextGuid.Length > 30)
            {
                nextGuid = nextGuid.Substring(0, 30);
            }
            return nextGuid;
        }

        /// <summary>
        /// This is a direct cast, so a non-string property throws InvalidCastException, and null
        /// stays null.
        /// </summary>
        private string GetPropertyValueAsString(PropertyInfo property, object @object)
        {
            return (string)property.GetValue(@object, null);
        }
        private void GetParts(object @object, UserTableAddOption option, 
            List<ObjectGeneratorHelper.PropertyMap> propertyMap,
            Dictionary<string, SqlValue> partsOfInsertStatement,
            string nextGuid)
        {
            foreach (var map in propertyMap)
            {
                // Code and Name are matched case-insensitively and stored under the fixed keys
                // "Code" and "Name". The continue moves on to the next property, skipping the type
                // switch.
                switch (map.PropertyIdentifier.Uid.ToUpperInvariant())
                {
                    case "CODE":
                        // With any option other than ManualCodeAndName, the generated key replaces
                        // the property value, and Name gets the same key.
                        string code = option != UserTableAddOption.ManualCodeAndName ? nextGuid : GetPropertyValueAsString(map.PropertyInfo, @object);
                        partsOfInsertStatement.Add("Code", new SqlValue(code, B1ValueType.String));
                        continue;

                    case "NAME":
                        string name = option != UserTableAddOption.ManualCodeAndName ? nextGuid : GetPropertyValueAsString(map.PropertyInfo, @object);
                        partsOfInsertStatement.Add("Name", new SqlValue(name, B1ValueType.String));
                        continue;
                }
                switch (map.ValueType)
                {
                    case B1ValueType.String:
                        // A null string becomes empty, so the column gets '' rather than NULL.
                        string stringValue = (string)map.PropertyInfo.GetValue(@object, null) ?? string.Empty;
                        partsOfInsertStatement.Add(map.PropertyIdentifier.Uid, new SqlValue(stringValue, map.ValueType));
                        continue;
                    case B1ValueType.Integer:
                        // Unboxing needs the property's runtime type to match exactly; for
                        // example, a long mapped as Integer throws InvalidCastException.
                        int integerValue = (int)map.PropertyInfo.GetValue(@object, null);
                        partsOfInsertStatement.Add(map.PropertyIdentifier.Uid, new SqlValue(integerValue, map.ValueType));
                        continue;
                    case B1ValueType.Enum:
                        // Enum values are unboxed to int, which needs an int-backed enum, and
                        // stored as digits; with default numbering, the third member gives "2".
                        // FormattedForSqlString turns this back into an unquoted integer.
                        string enumValue = ((int)map.PropertyInfo.GetValue(@object, null)).ToString();
                        partsOfInsertStatement.Add(map.PropertyIdentifier.Uid, new SqlValue(enumValue, map.ValueType));
                        continue;
                    case B1ValueType.Double:
                        double doubleValue = (double)map.PropertyInfo.GetValue(@object, null);
                        partsOfInsertStatement.Add(map.PropertyIdentifier.Uid, new SqlValue(doubleValue, map.ValueType));
                        continue;
                    case B1ValueType.Decimal:
                        decimal decimalValue = (decimal)map.PropertyInfo.GetValue(@object, null);
                        partsOfInsertStatement.Add(map.PropertyIdentifier.Uid, new SqlValue(decimalValue, map.ValueType));
                        continue;
                    case B1ValueType.DateTime:
                        DateTime dateTimeValue = (DateTime)map.PropertyInfo.GetValue(@object, null);
                        partsOfInsertStatement.Add(map.PropertyIdentifier.Uid, new SqlValue(dateTimeValue, map.ValueType));
                        continue;
                    case B1ValueType.B1Time:
                        Businesslogic.B1Time b1TimeValue = (Businesslogic.B1Time)map.PropertyInfo.GetValue(@object, null);
                        partsOfInsertStatement.Add(map.PropertyIdentifier.Uid, new SqlValue(b1TimeValue, map.ValueType));
                        continue;
                    case B1ValueType.Boolean:
                        bool booleanValue = (bool)map.PropertyInfo.GetValue(@object, null);
                        partsOfInsertStatement.Add(map.PropertyIdentifier.Uid, new SqlValue(booleanValue, map.ValueType));
                        continue;
                    case B1ValueType.Object:
                        // The value is stored uncast; FormattedForSqlString later treats Object
                        // like String and casts it to string.
                        object objectValue = map.PropertyInfo.GetValue(@object, null);
                        partsOfInsertStatement.Add(map.PropertyIdentifier.Uid, new SqlValue(objectValue, map.ValueType));
                        continue;
                    default:
                        // Nullable types and any other types not listed here throw.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        internal Dictionary<string, SqlValue> TurnObjectIntoFieldsAndValues(IB1Object @object, UserTableAddOption option)
        {
            var partsOfInsertStatement = new Dictionary<string, SqlValue>();
            var properties = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(@object.GetType(), B1PropertyIdentifierType.Field);
            var subObjects = ObjectGeneratorHelper.GetB1PropertySubObjectMap(@object.GetType());
            // One key is generated per call and shared by every Code and Name entry in this object
            // graph.
            string nextGuid = GetNextGuid();
            GetParts(@object, option, properties, partsOfInsertStatement, nextGuid);
            foreach (ObjectGeneratorHelper.SubObjectMap subObject in subObjects)
            {
                object subObjectValue = subObject.PropertyInfo.GetValue(@object, null);
                var subProperties = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObjectValue.GetType(), B1PropertyIdentifierType.Field);
                // The sub-object is passed on, so the sub-properties are read from it by
                // reflection.
                GetParts(subObjectValue, option, subProperties, partsOfInsertStatement, nextGuid);
            }
            return partsOfInsertStatement;
        }

        /// <summary>
        /// Pairs a value with its B1ValueType; the type decides both the cast and the literal
        /// format.
        /// </summary>
        internal class SqlValue
        {
            public object Value { get; private set; }
            public B1ValueType Type { get; private set; }

            public SqlValue(object value, B1ValueType type)
            {
                Value = value;
                Type = type;
            }

            public string FormattedForSqlString
            {
                get
                {
                    switch (Type)
                    {
                        case B1ValueType.String:
                        case B1ValueType.Object:
                            // Single quotes are doubled, so it's becomes 'it''s'.
                            return string.Format("'{0}'", ((string)Value).Replace("'", "''"));

                        case B1ValueType.Integer:
                        case B1ValueType.Enum:
                            // Convert.ToInt32 accepts both a boxed int and the numeric string
                            // stored for enums.
                            return string.Format("{0}", Convert.ToInt32(Value)).ToString(CultureInfo.InvariantCulture);

                        case B1ValueType.NullableInteger:
                            return string.Format("{0}", ((int)Value).ToString(CultureInfo.InvariantCulture));

                        case B1ValueType.Double:
                        case B1ValueType.NullableDouble:
                            return string.Format("{0}", ((double)Value).ToString(CultureInfo.InvariantCulture));

                        case B1ValueType.DateTime:
                        case B1ValueType.NullableDateTime:
                            // The time of day is dropped, leaving a quoted eight-digit year, month
                            // and day literal.
                            return string.Format("'{0}'", ((DateTime)Value).ToString("yyyyMMdd", CultureInfo.InvariantCulture));

                        case B1ValueType.B1Time:
                            var time = (Businesslogic.B1Time)Value;
                            // Hour 9 and minute 5 give 0905, unquoted.
                            return string.Format("{0}", time.Hour.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0') + time.Minute.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));

                        case B1ValueType.Boolean:
                        case B1ValueType.NullableBoolean:
                            // True becomes 'Y' and false becomes 'N'.
                            return string.Format("'{0}'", ((bool)Value ? "Y" : "N"));

                        case B1ValueType.Decimal:
                        case B1ValueType.NullableDecimal:
                            // The invariant culture keeps '.' as the decimal separator, so 12.5
                            // stays 12.5 rather than 12,5.
                            return string.Format("{0}", ((decimal)Value).ToString(CultureInfo.InvariantCulture));

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }
    }
}
