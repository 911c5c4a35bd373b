/*
 * Exposes SAP Business One DI recordset queries through the generic data-layer interface. Scalar
 * reads and plain-SQL commands go straight to static B1Recordset helpers, while IDataLayerCommand
 * overloads are first turned into a B1RecordsetCommand by
 * ConvertDataLayerCommandToB1RecordsetCommand, which maps each typed parameter. List reads open a
 * reader, take column 0 of every row and close the reader in a finally block. Transaction calls
 * and InTransaction all act on the static Transactions helper, so their state is shared with any
 * other code using it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SBO.AddonLogic;
using SBO.DI;

namespace SBO.DataAccess.DI
{
    public class B1RecordsetDataLayerProvider : IDataLayerProvider
    {
        #region IDataLayerProvider Members

        private int _commandTimeout;

        public B1RecordsetDataLayerProvider()
        {
            // The user-table helper is created once per provider and exposed through a private
            // setter, so callers always get the same instance.
            UserTable = new B1RecordsetDataLayerUserTable();
        }

        public int CommandTimeout
        {
            get { return _commandTimeout; }
            set { _commandTimeout = value; }
        }

        public DataLayerProviderType Type
        {
            get { return DataLayerProviderType.Di; }
        }

        public bool InTransaction
        {
            // Reads static state, so it also reports transactions begun outside this instance.
            get { return Transactions.InTransAction; }
        }

        #region Read Methods

        /// <summary>
        /// Runs the command, converts column 0 of each row to int and always closes the reader,
        /// even when a conversion throws.
        /// </summary>
        public List<int> GetListOfIntegers(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            List<int> result = new List<int>();
            IDataLayerReader r = GetRecords(command, options);
            try
            {
                // AddRange enumerates every row right here, before the finally block closes the
                // reader. If the Select stayed deferred, it would run after Close had dropped the
                // recordset.
                result.AddRange(r.Rows.Select(row => row.GetValueAsInteger(0)));
            }
            finally
            {
                r.Close();
            }
            return result;
        }

        public List<int> GetListOfIntegers(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            List<int> result = new List<int>();
            IDataLayerReader r = GetRecords(commandText, options);
            try
            {
                result.AddRange(r.Rows.Select(row => row.GetValueAsInteger(0)));
            }
            finally
            {
                r.Close();
            }
            return result;
        }

        [Obsolete("XYZ20150425: Candidate for deletion. Use GetListOfDecimals instead")]
        public List<double> GetListOfDoubles(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            List<double> result = new List<double>();
            IDataLayerReader r = GetRecords(command, options);
            try
            {
                result.AddRange(r.Rows.Select(row => row.GetValueAsDouble(0)));
            }
            finally
            {
                r.Close();
            }
            return result;
        }

        [Obsolete("XYZ20150425: Candidate for deletion. Use GetListOfDecimals instead")]
        public List<double> GetListOfDoubles(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            List<double> result = new List<double>();
            IDataLayerReader r = GetRecords(commandText, options);
            try
            {
                result.AddRange(r.Rows.Select(row => row.GetValueAsDouble(0)));
            }
            finally
            {
                r.Close();
            }
            return result;
        }

        /// <summary>
        /// Builds on the double list and converts each value with Convert.ToDecimal, so values pass
        /// through double before becoming decimal.
        /// </summary>
        public List<decimal> GetListOfDecimals(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return GetListOfDoubles(command, options).Select(value => Convert.ToDecimal(value)).ToList();
        }

        public List<decimal> GetListOfDecimals(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return GetListOfDoubles(commandText, options).Select(value => Convert.ToDecimal(value)).ToList();
        }

        public void BeginTransaction()
        {
            // Begin, commit and rollback all delegate to the same static Transactions helper that
            // InTransaction reads.
            Transactions.Start();
        }

        public void CommitTransaction()
        {
            Transactions.EndAndCommit();
        }

        public void RollbackTransaction()
        {
            Transactions.EndAndRollback();
        }

        /// <summary>
        /// Returns true only when the probe query's integer result equals 1, meaning the table has
        /// at least one row.
        /// </summary>
        public bool HasRows(string table)
        {
            // The name is wrapped in brackets, and any closing bracket is doubled so it cannot end
            // the identifier. For example, a]b becomes [a]]b]. A null name becomes [].
            string stmt = "SELECT TOP 1 1 FROM [" + (table ?? string.Empty).Replace("]", "]]") + "]";

            return GetValueAsInteger(stmt) == 1;
        }

        public IDataLayerUserTable UserTable { get; private set; }

        public List<string> GetListOfStrings(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            List<string> result = new List<string>();
            IDataLayerReader r = GetRecords(commandText, options);
            try
            {
                result.AddRange(r.Rows.Select(row => row.GetValueAsString(0)));
            }
            finally
            {
                r.Close();
            }
            return result;
        }

        public List<string> GetListOfStrings(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            List<string> result = new List<string>();
            IDataLayerReader r = GetRecords(command, options);
            try
            {
                result.AddRange(r.Rows.Select(row => row.GetValueAsString(0)));
            }
            finally
            {
                r.Close();
            }
            return result;
        }

        public int GetValueAsInteger(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            // String overloads call static B1Recordset helpers directly. The IDataLayerCommand
            // overloads below build a parameterised command first.
            return B1Recordset.GetIntegerValueFromSQL(commandText, options);
        }

        public int GetValueAsInteger(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return ConvertDataLayerCommandToB1RecordsetCommand(command, options).ExecuteAndGetIntegerValue();
        }

        public double GetValueAsDouble(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return B1Recordset.GetDoubleValueFromSQL(commandText, options);
        }

        /// <summary>
        /// Derived from the double result, like every decimal read in this class.
        /// </summary>
        public decimal GetValueAsDecimal(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            // ReSharper disable once SpecifyACultureInStringConversionExplicitly
            return Convert.ToDecimal(GetValueAsDouble(commandText, options), CultureInfo.InvariantCulture);
        }

        public double GetValueAsDouble(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return ConvertDataLayerCommandToB1RecordsetCommand(command, options).ExecuteAndGetDoubleValue();
        }

        public decimal GetValueAsDecimal(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            // ReSharper disable once SpecifyACultureInStringConversionExplicitly
            return Convert.ToDecimal(GetValueAsDouble(command, options), CultureInfo.InvariantCulture);
        }

        public string GetValueAsString(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return B1Recordset.GetStringValueFromSQL(commandText, options);
        }

        public string GetValueAsString(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return ConvertDataLayerCommandToB1RecordsetCommand(command, options).ExecuteAndGetStringValue();
        }

        public DateTime GetValueAsDateTime(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return B1Recordset.GetDateTimeValueFromSQLEx(commandText, options);
        }

        public DateTime GetValueAsDateTime(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return ConvertDataLayerCommandToB1RecordsetCommand(command, options).ExecuteAndGetDateTimeValue();
        }

        public bool GetValueAsBoolean(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            // True only for a Y in either case, so y also counts. Every other string is false.
            return B1Recordset.GetStringValueFromSQL(commandText, options).ToUpperInvariant() == "Y";
        }

        public bool GetValueAsBoolean(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return ConvertDataLayerCommandToB1RecordsetCommand(command, options).ExecuteAndGetStringValue().ToUpperInvariant() == "Y";
        }

        public void ExecuteCommand(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            B1Recordset.DoQuery(commandText, options);
        }

        public void ExecuteCommand(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            ConvertDataLayerCommandToB1RecordsetCommand(command, options).Execute();
        }

        public IDataLayerReader GetRecords(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            // The reader owns the new recordset. Callers must Close or Dispose it, as the list
            // methods above do.
            return new B1RecordsetDataLayerReader(new B1Recordset(commandText, options));
        }

        public IDataLayerReader GetRecords(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return new B1RecordsetDataLayerReader(ConvertDataLayerCommandToB1RecordsetCommand(command, options).Execute());
        }

        public List<T> ObjectGeneratorGetRecords<T>() where T : IB1Object, new()
        {
            return B1Recordset.ObjectGenerator<T>.GetRecords();
        }

        public List<T> ObjectGeneratorGetRecords<T>(string whereCondition) where T : IB1Object, new()
        {
            return B1Recordset.ObjectGenerator<T>.GetRecords(whereCondition);
        }

        /// <summary>
        /// Copies each generic parameter into a B1RecordsetCommandParameter with the matching type.
        /// A null list makes the foreach throw.
        /// </summary>
        public List<T> ObjectGeneratorGetRecords<T>(string whereCondition, List<IDataLayerCommandParameter> parameters) where T : IB1Object, new()
        {
            List<B1RecordsetCommandParameter> paramsCopy = new List<B1RecordsetCommandParameter>();
            foreach (IDataLayerCommandParameter cp in parameters)
            {
                // Unlike ConvertDataLayerCommandToB1RecordsetCommand, this mapping ignores
                // DateTimeOptions and passes the value through uncast.
                B1RecordsetCommandParameterType dbtype;
                switch (cp.ParameterType)
                {
                    case DataLayerCommandParameterType.String:
                        dbtype = B1RecordsetCommandParameterType.String;
                        break;
                    case DataLayerCommandParameterType.Integer:
                        dbtype = B1RecordsetCommandParameterType.Integer;
                        break;
                    case DataLayerCommandParameterType.Double:
                        dbtype = B1RecordsetCommandParameterType.Double;
                        break;
                    case DataLayerCommandParameterType.Decimal:
                        dbtype = B1RecordsetCommandParameterType.Decimal;
                        break;
                    case DataLayerCommandParameterType.DateTime:
                        dbtype = B1RecordsetCommandParameterType.DateTime;
                        break;
                    default:
                        // A parameter type outside the five mapped ones stops the whole call
                        // before any query runs.
                        throw new ArgumentOutOfRangeException();
                }
                paramsCopy.Add(new B1RecordsetCommandParameter(cp.Name, cp.Value, dbtype));
            }
            return B1Recordset.ObjectGenerator<T>.GetRecords(whereCondition, paramsCopy);
        }

        public List<T> ObjectGeneratorGetRecordsFromQuery<T>(string commandText) where T : IB1Object, new()
        {
            return B1Recordset.ObjectGenerator<T>.GetRecordsFromQuery(commandText);
        }

        public IDataLayerRecord GetRecord(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return new B1RecordsetDataLayerRecord(new B1Recordset(commandText, options));
        }

        public IDataLayerRecord GetRecord(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            return new B1RecordsetDataLayerRecord(ConvertDataLayerCommandToB1RecordsetCommand(command, options).Execute());
        }

        /// <summary>
        /// Builds a DI command from the generic command's text and options, then adds each
        /// parameter through the AddParameter overload for its declared type.
        /// </summary>
        private static B1RecordsetCommand ConvertDataLayerCommandToB1RecordsetCommand(IDataLayerCommand command, QueryParsingOptions options)
        {
            B1RecordsetCommand cmd1 = new B1RecordsetCommand(command.CommandText, options);

            foreach (IDataLayerCommandParameter p in command.Parameters)
            {
                switch (p.ParameterType)
                {
                    case DataLayerCommandParameterType.String:
                        // Each cast must match the boxed value exactly. For example, a long boxed
                        // under Integer throws InvalidCastException, because unboxing does not
                        // widen or narrow.
                        cmd1.AddParameter(p.Name, (string)p.Value);
                        break;
                    case DataLayerCommandParameterType.Integer:
                        cmd1.AddParameter(p.Name, (int)p.Value);
                        break;
                    case DataLayerCommandParameterType.Double:
                        cmd1.AddParameter(p.Name, (double)p.Value);
                        break;
                    case DataLayerCommandParameterType.Decimal:
                        cmd1.AddParameter(p.Name, (decimal)p.Value);
                        break;
                    case DataLayerCommandParameterType.DateTime:
                        switch (p.DateTimeOptions)
                        {
                            case DateTimeParameterOptions.DateOnly:
                                // DateOnly passes the DateTime itself and leaves formatting to the
                                // DateTime overload.
                                cmd1.AddParameter(p.Name, (DateTime)p.Value);
                                break;
                            case DateTimeParameterOptions.DateAndTime:
                                // ReSharper disable once SpecifyACultureInStringConversionExplicitly
                                cmd1.AddParameter(p.Name, ((DateTime)p.Value).ToString("yyyyMMdd HH:mm:ss:fff", CultureInfo.InvariantCulture));
                                break;
                            default:
                                // Any other DateTimeOptions value, or any other parameter type
                                // below, throws instead of adding an untyped parameter.
                                throw new ArgumentOutOfRangeException();
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            return cmd1;
        }

        public DatabaseVersionInformation GetDatabaseVersionInformation()
        {
            // Classifies by prefix of the server's @@version text. The checks run in order and the
            // first matching prefix wins.
            string version = GetValueAsString("SELECT @@version");
            if (version.StartsWith("Microsoft SQL Server 2005"))
            {
                return new DatabaseVersionInformation(DatabaseVersion.MsSql2005);
            }
            if (version.StartsWith("Microsoft SQL Server 2008"))
            {
                return new DatabaseVersionInformation(DatabaseVersion.MsSql2008);
            }
            if (version.StartsWith("Microsoft SQL Server 2012"))
            {
                return new DatabaseVersionInformation(DatabaseVersion.MsSql2012);
            }
            if (version.StartsWith("Microsoft SQL Server 2014"))
            {
                return new DatabaseVersionInformation(DatabaseVersion.MsSql2014);
            }
            // Any text matching none of the four prefixes, including later SQL Server releases,
            // yields Unknown.
            return new DatabaseVersionInformation(DatabaseVersion.Unknown);
        }

        #endregion
        #endregion

        // ReSharper disable once UnusedMember.Global
        public bool IsHanaConnection
        {
            // Passes through the add-on's own flag.
            get { return Addon.IsHanaConnection; }
        }
    }
}
