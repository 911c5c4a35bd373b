/*
 * Builds a SELECT for an entity type T from its attribute maps and collected WHERE fragments, runs
 * it, and turns the rows into T objects. On HANA the header SQL and WHERE clause are sent as
 * written. Otherwise the statement is wrapped in sp_executesql, with quotes doubled and parameters
 * declared and bound inline. Execution goes either through B1RecordSetObjectGeneratorHelper (DI)
 * or through the AdoNet provider. Both fill one dictionary of header objects, after which
 * sub-table data is collected if the type has any. SqlQueryPartsAggregator carries the WHERE
 * fragments and parameters that the generator reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SBO.DataAccess.AdoNet;
using SBO.DataAccess.Hana;
using static SBO.DI.B1Recordset;

namespace SBO.DataAccess.QueryProvider
{
    internal class SqlQueryGenerator
    {
        /// <summary>
        /// Supplies the provider, its connection kind and an optional table name that overrides the
        /// class attribute.
        /// </summary>
        private readonly QueryProviderParams _providerParams;
        /// <summary>
        /// WHERE fragments and parameters are read once, while the SQL text is generated.
        /// </summary>
        private readonly SqlQueryPartsAggregator _queryParts;

        public SqlQueryGenerator(QueryProviderParams providerParams, SqlQueryPartsAggregator queryParts)
        {
            _providerParams = providerParams;
            _queryParts = queryParts;
        }

        public IEnumerable<T> Enumerable<T>()
        {
            var type = typeof(T);

            // An empty or null TableName falls back to the table named by T's class attribute; any
            // other value is used as the table directly.
            var tableInfo = string.IsNullOrEmpty(_providerParams.TableName) ? ObjectGeneratorHelper.GetInformationFromClassAttribute(type, B1ClassIdentifierType.Table) : new ObjectGeneratorHelper.B1ClassIdentiferInformation(_providerParams.TableName);
            var fieldMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(type, B1PropertyIdentifierType.Field);
            var subTableMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(type);
            var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(type);

            // The SQL text is generated once, before the provider switch, so DI and AdoNet run the
            // same statement.
            var resultSql = GenerateSqlToExecute<T>(fieldMap, tableInfo, subObjectMap);
            // The mapping helpers fill this dictionary with one object per header row; its values
            // become the result.
            var headerFields = new Dictionary<string, object>();

            switch (_providerParams.DataLayerProvider.Type)
            {
                case DataLayerProviderType.Di:
                    // The DI path is given the StringBuilder itself, while the AdoNet path below
                    // is given its string form.
                    B1RecordSetObjectGeneratorHelper.MapHeaderIntoRecords(type, resultSql, fieldMap, subTableMap, headerFields,subObjectMap);
                    // Sub-table data is collected only when T has sub-table properties and at
                    // least one header row was mapped, so an empty result needs no second round of
                    // queries.
                    if (subTableMap.Count > 0 && headerFields.Count > 0)
                    {
                        B1RecordSetObjectGeneratorHelper.CollectSubTableData(subTableMap, headerFields);
                    }
                    break;

                case DataLayerProviderType.AdoNet:
                    // A provider that reports AdoNet must be an AdoNetDataLayerProvider; otherwise
                    // the as-cast yields null and the next call throws.
                    var adoNetProvider = _providerParams.DataLayerProvider as AdoNetDataLayerProvider;
                    adoNetProvider.MapHeaderIntoRecords(type, resultSql.ToString(), fieldMap, subTableMap, headerFields,subObjectMap);
                    if (subTableMap.Count > 0 && headerFields.Count > 0)
                    {
                        adoNetProvider.CollectSubTableData(subTableMap, headerFields);
                    }
                    break;

                default:
                    // Any provider type other than DI or AdoNet throws.
                    throw new ArgumentOutOfRangeException();
            }
           
            // ToList runs the cast eagerly, so the caller gets a finished list; the order follows
            // the dictionary's enumeration.
            return headerFields.Values.Select(x => (T) x).ToList();
        }

        private StringBuilder GenerateSqlToExecute<T>(List<ObjectGeneratorHelper.PropertyMap> fieldPropertyMap,  ObjectGeneratorHelper.B1ClassIdentiferInformation b1ClassIdentiferInformation, List<ObjectGeneratorHelper.SubObjectMap> subObjectMap)
        {
            // isFirst makes the first fragment open with WHERE and the rest join with AND; for
            // example, fragments "A=1" and "B=2" give " WHERE A=1 AND B=2".
            var isFirst = true;
            var commandText = new StringBuilder();

            // On a HANA connection the header SQL and fragments are appended as they stand, and no
            // sp_executesql wrapper or parameter list is added.
            if (_providerParams.DataLayerProvider.IsHanaConnection)
            {
                var headerSql = new StringBuilder();
                ObjectGeneratorHelper.BuildHanaHeaderSql(fieldPropertyMap,  b1ClassIdentiferInformation, subObjectMap, headerSql);
     
                commandText.Append(headerSql);

                foreach (var wherePart in _queryParts.WhereParts)
                {
                    if (isFirst)
                    {
                        commandText.Append(" WHERE " + wherePart);
                        isFirst = false;
                    }
                    else
                    {
                        commandText.Append(" AND " + wherePart);
                    }
                }

            }
            else
            {
                // sp_executesql takes the statement as an N'...' string literal, so every single
                // quote inside the statement must be doubled before it is appended.
                commandText.Append(@"EXEC sp_executesql N'");

                var headerSql = new StringBuilder();
                ObjectGeneratorHelper.BuildHeaderMssqlSql(fieldPropertyMap,  b1ClassIdentiferInformation,subObjectMap, headerSql);
              
                // Quotes in the generated header are doubled so they survive inside the literal;
                // for example, 'X' becomes ''X''.
                commandText.Append(headerSql.ToString().Replace("'", "''"));

                foreach (var wherePart in _queryParts.WhereParts)
                {
                    if (isFirst)
                    {
                        commandText.Append(" WHERE " + wherePart.Replace("'", "''"));
                        isFirst = false;
                    }
                    else
                    {
                        commandText.Append(" AND " + wherePart.Replace("'", "''"));
                    }
                }
                // Closes the statement literal; the parameter declarations and values follow as
                // further sp_executesql arguments.
                commandText.Append("'");
                commandText.Append(CommandTextWithPreparedParameters(_queryParts.DataLayerParameters));

            }


            return commandText;
        }

        private string CommandTextWithPreparedParameters(List<IDataLayerCommandParameter> parameters)
        {
            if (parameters.Count == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            var prepareParameterPart = new List<string>();
            var bindingVariablePart = new List<string>();

            foreach (var parameter in parameters)
            {
                string preparedParameter;
                string bindingVariable;

                switch (parameter.ParameterType)
                {
                    case DataLayerCommandParameterType.String:
                        // Each cast assumes Value is boxed as exactly the declared type; a
                        // different boxed type throws InvalidCastException.
                        var val = (string)parameter.Value;

                        // The nvarchar length equals the value's length, raised to 1 for an empty
                        // string because nvarchar(0) is not a valid SQL Server type.
                        preparedParameter =
                            string.Format("{0} nvarchar({1})", parameter.Name, val.Length == 0 ? 1 : val.Length);

                        // The value is inlined as an N'' literal with quotes doubled; for example,
                        // O'Neil becomes @p=N'O''Neil'.
                        bindingVariable =
                            string.Format("{0}=N'{1}'", parameter.Name, val.Replace("'", "''"));
                        break;

                    case DataLayerCommandParameterType.Integer:
                        var intVal = (int)parameter.Value;

                        preparedParameter =
                            string.Format("{0} int", parameter.Name);

                        // InvariantCulture keeps the number free of culture-specific formatting,
                        // so it stays a valid SQL literal.
                        bindingVariable =
                            string.Format("{0}={1}", parameter.Name, intVal.ToString(CultureInfo.InvariantCulture));
                        break;

                    case DataLayerCommandParameterType.Double:
                        var doubleVal = (double)parameter.Value;

                        // Double and Decimal are both declared numeric(19,6), so the server keeps
                        // at most six decimal places.
                        preparedParameter =
                            string.Format("{0} numeric(19,6)", parameter.Name);

                        // InvariantCulture always uses '.' as the decimal separator, so 1.5 is
                        // written as 1.5; a culture comma would break the comma-separated argument
                        // list.
                        bindingVariable =
                            string.Format("{0}={1}", parameter.Name, doubleVal.ToString(CultureInfo.InvariantCulture));
                        break;

                    case DataLayerCommandParameterType.Decimal:
                        var decimalVal = (decimal)parameter.Value;

                        preparedParameter =
                            string.Format("{0} numeric(19,6)", parameter.Name);

                        bindingVariable =
                            string.Format("{0}={1}", parameter.Name, decimalVal.ToString(CultureInfo.InvariantCulture));

                        break;

                    case DataLayerCommandParameterType.DateTime:
                        var dateTimeVal = (DateTime)parameter.Value;

                        preparedParameter =
                            string.Format("{0} datetime", parameter.Name);

                        switch (parameter.DateTimeOptions)
                        {
                            case DateTimeParameterOptions.DateOnly:

                                // The unseparated yyyyMMdd form is read by SQL Server the same way
                                // regardless of its language and date-format settings.
                                bindingVariable =
                                    string.Format("{0}='{1}'",
                                        parameter.Name,
                                        dateTimeVal.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                                break;

                            case DateTimeParameterOptions.DateAndTime:

                                // Adds the time with milliseconds, written colon-separated as
                                // HH:mm:ss:fff.
                                bindingVariable =
                                    string.Format("{0}='{1}'",
                                        parameter.Name,
                                        dateTimeVal.ToString("yyyyMMdd HH:mm:ss:fff", CultureInfo.InvariantCulture));
                                break;

                            default:
                                // A DateTime option other than DateOnly or DateAndTime throws.
                                throw new ArgumentOutOfRangeException();
                        }
                        break;

                    default:
                        // Any parameter type not handled above throws, so nothing unformatted is
                        // inlined.
                        throw new ArgumentOutOfRangeException();
                }

                prepareParameterPart.Add(preparedParameter);
                bindingVariablePart.Add(bindingVariable);
            }




            // All declarations go into one N'' literal, in the same order as the assignments
            // appended next.
            sb.AppendFormat(",N'{0}'", string.Join(",", prepareParameterPart.ToArray()));
            sb.AppendFormat(",{0}", string.Join(",", bindingVariablePart.ToArray()));




            return sb.ToString();
        }
    }

    /// <summary>
    /// Collects the WHERE fragments and parameters that the SQL generator reads; both lists start
    /// empty, so the generator can iterate them without null checks.
    /// </summary>
    internal class SqlQueryPartsAggregator
    {
        public List<string> WhereParts { get; set; }
        public List<IDataLayerCommandParameter> DataLayerParameters { get; set; }

        public SqlQueryPartsAggregator()
        {
            WhereParts = new List<string>();
            DataLayerParameters = new List<IDataLayerCommandParameter>();
        }
    }
}
