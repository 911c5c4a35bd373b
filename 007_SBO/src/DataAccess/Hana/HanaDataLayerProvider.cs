/*
 * Runs SQL against a HANA database over ODBC and returns scalars, lists, readers, single records
 * or attribute-mapped objects. Each statement runs either on the connection held by the open
 * transaction in _transaction or on a fresh connection built from _connectionString, and on every
 * path SET SCHEMA selects _database first. The plain and typed command methods turn bracketed
 * identifiers into double-quoted ones when the constructor flag is set. Typed commands then have
 * their parameters spliced into the text as literals. The object generator first builds a header
 * SELECT from attribute maps and keys each header object by a chosen column. It then runs one IN
 * query per sub-table over those keys and appends each line to the list of its matching header.
 */
using System;
using System.Text;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using SBO.DI;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace SBO.DataAccess.Hana
{
    /// <summary>
    /// The _transaction field is shared by every call on an instance, so while a transaction is
    /// open all calls on that instance run inside it and on its single connection.
    /// </summary>
    public class HanaDataLayerProvider : IDataLayerProvider
    {
        /// <summary>
        /// Used to open a new connection for each call made outside a transaction, and for the one
        /// connection that BeginTransaction keeps.
        /// </summary>
        private readonly string _connectionString;
        /// <summary>
        /// Schema name that SetSchema places between double quotes and selects on the connection
        /// before each statement runs.
        /// </summary>
        private readonly string _database;
        /// <summary>
        /// When true, each '[' and ']' in command text becomes '"' before execution, so SQL
        /// Server-style bracketed names run on HANA. BuildHeaderHanaSql also applies it to the
        /// object generator's where condition.
        /// </summary>
        private readonly bool _convertCommandTextToHanaQuery;
        /// <summary>
        /// Non-null only between BeginTransaction and CommitTransaction or RollbackTransaction.
        /// While it is set, every call reuses its Connection and enlists its commands in it instead
        /// of opening a new connection.
        /// </summary>
        private OdbcTransaction _transaction;

        public DataLayerProviderType Type
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return DataLayerProviderType.Hana; }
        }

        /// <summary>
        /// True exactly while a transaction started by BeginTransaction hasn't yet been committed
        /// or rolled back.
        /// </summary>
        public bool InTransaction
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _transaction != null; }
        }

        /// <summary>
        /// Rewrites quoted identifiers by plain character replacement. For example, SELECT [Code]
        /// FROM [Items] becomes SELECT "Code" FROM "Items". Context is ignored, so brackets inside
        /// string literals in the text are changed as well.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ConvertSqlToHaveQuery(string commandText)
        {
            return commandText.Replace("[", "\"").Replace("]", "\"");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetSchema(OdbcConnection connection)
        {
            // SET SCHEMA makes unqualified table names in the next statement resolve inside
            // _database. It has to run on each execution because calls outside a transaction each
            // get a brand-new connection, and the connection must already be open.
            var odbcCommand = new OdbcCommand("SET SCHEMA \"" + _database + "\"", connection);
            odbcCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Copied onto each OdbcCommand before it runs. It starts at 0, which ADO.NET treats as no
        /// time limit.
        /// </summary>
        private int commandTimeout;
        public int CommandTimeout
        {
            get
            {
                return commandTimeout;
            }
            set
            {
                commandTimeout = value;
            }
        }

        /// <summary>
        /// Runs the command through GetRecords and takes column 0 of each row as an int, so with no
        /// rows the list is empty. Conversion of each value is left to the reader row's
        /// GetValueAsInteger.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<int> GetListOfIntegers(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = new List<int>();
            var reader = GetRecords(command, options);
            try
            {
                // The whole result is read into the list before returning, so no open reader or
                // connection escapes to the caller.
                result.AddRange(reader.Rows.Select(row => row.GetValueAsInteger(0)));
            }
            finally
            {
                // Closing in finally releases the reader even when a row fails to convert. Outside
                // a transaction, that release is what frees the connection GetRecords opened.
                reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Same read-all-then-close flow as the overload above, but it starts from raw text, which
        /// GetRecords converts and runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<int> GetListOfIntegers(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = new List<int>();
            var reader = GetRecords(commandText, options);
            try
            {
                result.AddRange(reader.Rows.Select(row => row.GetValueAsInteger(0)));
            }
            finally
            {
                reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Reads column 0 of each row as double with the same read-then-close pattern. Double can't
        /// hold every database decimal exactly; 0.1, for instance, is stored as a nearby binary
        /// value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [Obsolete("ABC20150425: Candidate for deletion. Use GetListOfDecimals instead")]
        public List<double> GetListOfDoubles(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = new List<double>();
            var reader = GetRecords(command, options);
            try
            {
                result.AddRange(reader.Rows.Select(row => row.GetValueAsDouble(0)));
            }
            finally
            {
                reader.Close();
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [Obsolete("ABC20150425: Candidate for deletion. Use GetListOfDecimals instead")]
        public List<double> GetListOfDoubles(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = new List<double>();
            var reader = GetRecords(commandText, options);
            try
            {
                result.AddRange(reader.Rows.Select(row => row.GetValueAsDouble(0)));
            }
            finally
            {
                reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Reads column 0 of each row as decimal, which keeps the exact digits of HANA DECIMAL
        /// columns, with the reader closed in finally as in the other list methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<decimal> GetListOfDecimals(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = new List<decimal>();
            var reader = GetRecords(command, options);
            try
            {
                result.AddRange(reader.Rows.Select(row => row.GetValueAsDecimal(0)));
            }
            finally
            {
                reader.Close();
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<decimal> GetListOfDecimals(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = new List<decimal>();
            var reader = GetRecords(commandText, options);
            try
            {
                result.AddRange(reader.Rows.Select(row => row.GetValueAsDecimal(0)));
            }
            finally
            {
                reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Opens a dedicated connection and starts a transaction on it; that connection belongs to
        /// the transaction until commit or rollback. Calling it again while one is open does
        /// nothing, so transactions don't nest, and the first Commit or Rollback ends all the work
        /// done since the first Begin.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void BeginTransaction()
        {
            if (_transaction == null)
            {
                var connection = new OdbcConnection(_connectionString);
                connection.Open();
                // SET SCHEMA isn't issued here, because every later statement issues it on this
                // connection itself.
                _transaction = connection.BeginTransaction();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CommitTransaction()
        {
            if (_transaction != null)
            {
                try
                {
                    // The using block disposes the connection even if Commit throws, so a failed
                    // commit doesn't leave the connection open.
                    using (var connection = _transaction.Connection)
                    {
                        _transaction.Commit();
                        connection.Close();
                        connection.Dispose();
                        _transaction.Dispose();
                    }
                }
                finally
                {
                    // Cleared in finally, so even after a failed commit the provider goes back to
                    // per-call connections instead of reusing a broken transaction.
                    _transaction = null;
                }
            }
        }

        /// <summary>
        /// Mirrors CommitTransaction but rolls back. The same connection cleanup and the reset of
        /// _transaction happen whatever Rollback does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RollbackTransaction()
        {
            if (_transaction != null)
            {
                try
                {
                    using (var connection = _transaction.Connection)
                    {
                        _transaction.Rollback();
                        connection.Close();
                        connection.Dispose();
                        _transaction.Dispose();
                    }
                }
                finally
                {
                    _transaction = null;
                }
            }
        }

        /// <summary>
        /// Asks for a constant 1 from at most one row. Any row gives 1 and true. An empty table
        /// makes ExecuteScalar return null, which GetValueAsInteger maps to 0 and so to false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool HasRows(string table)
        {
            // Embedded double quotes are doubled so the name stays one quoted identifier; A"B
            // becomes "A""B".
            string commandText = string.Format("SELECT TOP 1 1 FROM \"{0}\"", table == null ? null : table.Replace("\"", "\"\""));
            return this.GetValueAsInteger(commandText, QueryParsingOptions.Default) == 1;
        }

        /// <summary>
        /// Set once in the constructor to a HanaDataLayerUserTable that is given a reference to
        /// this provider.
        /// </summary>
        private IDataLayerUserTable userTable = null;
        public IDataLayerUserTable UserTable
        {
            get { return this.userTable; }
            private set { this.userTable = value; }
        }

        /// <summary>
        /// Reads column 0 of each row as a string through GetRecords, closing the reader in
        /// finally.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<string> GetListOfStrings(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = new List<string>();
            var reader = this.GetRecords(commandText, options);
            try
            {
                result.AddRange(reader.Rows.Select(row => row.GetValueAsString(0)));
            }
            finally
            {
                reader.Close();
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<string> GetListOfStrings(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = new List<string>();
            var reader = this.GetRecords(command, options);
            try
            {
                result.AddRange(reader.Rows.Select(row => row.GetValueAsString(0)));
            }
            finally
            {
                reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Returns the first column of the first row. ExecuteScalar gives null when there is no row
        /// and DBNull.Value when that cell is NULL, and the typed GetValueAs methods below map both
        /// cases to a default.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object GetValueAsObject(string commandText)
        {
            object result;
            // Inside a transaction, the command has to be enlisted with _transaction, because
            // ADO.NET refuses to run a command on a connection that has a pending local
            // transaction otherwise.
            if (this._transaction != null)
            {
                if (this._convertCommandTextToHanaQuery)
                {
                    commandText = ConvertSqlToHaveQuery(commandText);
                }
                var command = new OdbcCommand(commandText, _transaction.Connection, this._transaction);
                command.CommandTimeout = CommandTimeout;
                SetSchema(this._transaction.Connection);
                result = command.ExecuteScalar();
            }
            else
            {
                // Outside a transaction, the using block closes the short-lived connection before
                // the value is returned.
                using (var connection = new OdbcConnection(this._connectionString))
                {
                    if (this._convertCommandTextToHanaQuery)
                    {
                        commandText = ConvertSqlToHaveQuery(commandText);
                    }
                    var command = new OdbcCommand(commandText, connection);
                    command.CommandTimeout = CommandTimeout;
                    // Opened before SetSchema because SET SCHEMA itself needs a live connection,
                    // and the schema setting lasts only as long as this connection.
                    connection.Open();
                    SetSchema(connection);
                    result = command.ExecuteScalar();
                }
            }
            return result;
        }

        /// <summary>
        /// The converted text is written back to command.CommandText, so the caller's command
        /// object is changed; converting it again finds no brackets and leaves it as it is.
        /// Conversion runs before the parameters are spliced in, so brackets inside string
        /// parameter values reach the database unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object GetValueAsObject(IDataLayerCommand command)
        {
            object result;
            if (this._transaction != null)
            {
                if (this._convertCommandTextToHanaQuery)
                {
                    command.CommandText = ConvertSqlToHaveQuery(command.CommandText);
                }
                // The parameter values become literals in the text here. The command that comes
                // back is then given the timeout and, on this branch, the transaction.
                var dbCommand = ConvertDataLayerCommandToCommandText(command, this._transaction.Connection);
                dbCommand.CommandTimeout = CommandTimeout;
                dbCommand.Transaction = this._transaction;
                SetSchema(this._transaction.Connection);
                result = dbCommand.ExecuteScalar();
            }
            else
            {
                using (var connection = new OdbcConnection(this._connectionString))
                {
                    if (this._convertCommandTextToHanaQuery)
                    {
                        command.CommandText = ConvertSqlToHaveQuery(command.CommandText);
                    }
                    var dbCommand = ConvertDataLayerCommandToCommandText(command, connection);
                    dbCommand.CommandTimeout = CommandTimeout;
                    connection.Open();
                    SetSchema(connection);
                    result = dbCommand.ExecuteScalar();
                }
            }
            return result;
        }

        /// <summary>
        /// Builds an OdbcCommand with no ODBC parameters: each value is rendered as a SQL literal
        /// and every occurrence of its name in the text is replaced by that literal, wherever the
        /// name stands. Names must be non-empty. When two parameters share a name, the first one's
        /// value is used and the rest are ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static OdbcCommand ConvertDataLayerCommandToCommandText(IDataLayerCommand command, OdbcConnection connection)
        {
            string commandText = command.CommandText;
            var literals = new Dictionary<string, string>();
            foreach (var parameter in command.Parameters)
            {
                if (string.IsNullOrEmpty(parameter.Name))
                {
                    throw new ArgumentException("Parameter name cannot be empty");
                }
                string literal;
                switch (parameter.ParameterType)
                {
                    case DataLayerCommandParameterType.String:
                        // Strings are wrapped in single quotes and embedded quotes are doubled, so
                        // it's becomes 'it''s' and the value stays one literal.
                        literal = "'" + Convert.ToString(parameter.Value).Replace("'", "''") + "'";
                        break;
                    case DataLayerCommandParameterType.Integer:
                        // The value is unboxed, so it must be boxed as exactly int; a long or
                        // short throws InvalidCastException. Invariant culture keeps the text free
                        // of group separators.
                        literal = ((int)parameter.Value).ToString(CultureInfo.InvariantCulture);
                        break;
                    case DataLayerCommandParameterType.Double:
                        // Invariant culture forces '.' as the decimal point. 1234.5 stays 1234.5
                        // instead of becoming 1234,5 under a comma-decimal culture, which SQL
                        // would read as two values.
                        literal = ((double)parameter.Value).ToString(CultureInfo.InvariantCulture);
                        break;
                    case DataLayerCommandParameterType.Decimal:
                        literal = ((decimal)parameter.Value).ToString(CultureInfo.InvariantCulture);
                        break;
                    case DataLayerCommandParameterType.DateTime:
                        switch (parameter.DateTimeOptions)
                        {
                            case DateTimeParameterOptions.DateOnly:
                                // Only the date part is kept, as a quoted yyyy-MM-dd string, so
                                // any time of day is dropped.
                                literal = "'" + ((DateTime)parameter.Value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";
                                break;
                            case DateTimeParameterOptions.DateAndTime:
                                // Date-and-time values are rejected outright rather than truncated
                                // to the date.
                                throw new NotSupportedException("Using dateandtime in datetime parameter is not supported on HANA ODBC connections");
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                if (!literals.ContainsKey(parameter.Name))
                {
                    literals.Add(parameter.Name, literal);
                }
            }
            if (literals.Count > 0)
            {
                // Substitute all parameter names in a single pass (longest names first) so that
                // inserted values are never scanned again for other parameter names.
                string pattern = string.Join("|", literals.Keys.OrderByDescending(name => name.Length).Select(name => Regex.Escape(name)).ToArray());
                // Example: with @Doc and @DocType, the pattern is @DocType|@Doc, so "@DocType" in
                // the text gets its own value instead of "@Doc" being matched inside it. Matching
                // is case-sensitive, so each match's text is exactly one key and the dictionary
                // lookup finds it.
                commandText = Regex.Replace(commandText, pattern, match => literals[match.Value]);
            }
            // The returned command isn't opened, timed or enlisted; each caller sets the timeout
            // and transaction itself.
            return new OdbcCommand(commandText, connection);
        }

        /// <summary>
        /// Only stores settings; no connection is opened until the first query. UserTable is
        /// created last and given this provider.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public HanaDataLayerProvider(string connectionString, string database, bool convertCommandTextToHanaQuery)
        {
            _connectionString = connectionString;
            _database = database;
            _convertCommandTextToHanaQuery = convertCommandTextToHanaQuery;
            this.UserTable = new HanaDataLayerUserTable(this);
        }

        /// <summary>
        /// Converts the scalar with invariant culture. No row gives null and a NULL cell gives
        /// DBNull, whose ToString is empty, so both return 0. A non-numeric string throws
        /// FormatException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetValueAsInteger(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = this.GetValueAsObject(commandText);
            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                // Convert.ToInt32 rounds decimal and double values to the nearest even integer, so
                // 2.5 gives 2 and 3.5 gives 4.
                return Convert.ToInt32(result, CultureInfo.InvariantCulture);
            }
            return default(int);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetValueAsInteger(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = this.GetValueAsObject(command);
            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                return Convert.ToInt32(result, CultureInfo.InvariantCulture);
            }
            return default(int);
        }

        /// <summary>
        /// The same null and DBNull rule applies, giving 0.0, and string results are parsed with
        /// '.' as the decimal point.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double GetValueAsDouble(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = this.GetValueAsObject(commandText);
            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                return Convert.ToDouble(result, CultureInfo.InvariantCulture);
            }
            return default(double);
        }

        /// <summary>
        /// No row or a NULL cell gives 0m. A string result such as "12.50" is parsed with '.' as
        /// the decimal point into 12.50m.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public decimal GetValueAsDecimal(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            // The value is converted straight to decimal, so no digits are lost.
            var result = this.GetValueAsObject(commandText);
            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                return Convert.ToDecimal(result, CultureInfo.InvariantCulture);
            }
            return default(decimal);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double GetValueAsDouble(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = this.GetValueAsObject(command);
            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                return Convert.ToDouble(result, CultureInfo.InvariantCulture);
            }
            return default(double);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public decimal GetValueAsDecimal(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = this.GetValueAsObject(command);
            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                return Convert.ToDecimal(result, CultureInfo.InvariantCulture);
            }
            return default(decimal);
        }

        /// <summary>
        /// Returns the value's ToString in the current culture, so a decimal may come back as "1,5"
        /// rather than "1.5". No row or NULL gives string.Empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetValueAsString(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = GetValueAsObject(commandText);
            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                return result.ToString();
            }
            return string.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetValueAsString(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var result = GetValueAsObject(command);
            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                return result.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// No row, a NULL cell and the driver's placeholder date all end up as DateTime.MinValue,
        /// so callers test a single sentinel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DateTime GetValueAsDateTime(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var value = GetValueAsObject(commandText);
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                var result = Convert.ToDateTime(value, CultureInfo.InvariantCulture);

                //SQLODBC defaults to 1899-12-30 00:00:00 instead of SQL Server default of 1900-01-01
                if (result == new DateTime(1899, 12, 30))
                    result = DateTime.MinValue;

                return result;

            }
            else
                return DateTime.MinValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DateTime GetValueAsDateTime(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var value = GetValueAsObject(command);
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                var result = Convert.ToDateTime(value, CultureInfo.InvariantCulture);

                //SQLODBC defaults to 1899-12-30 00:00:00 instead of SQL Server default of 1900-01-01
                if (result == new DateTime(1899, 12, 30))
                    result = DateTime.MinValue;

                return result;

            }
            else
                return DateTime.MinValue;
        }

        /// <summary>
        /// Only a value whose text is "Y" or "y" gives true; "N", "1", "true", NULL or no row all
        /// give false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetValueAsBoolean(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var value = GetValueAsObject(commandText);
            if (value != null && !string.IsNullOrEmpty(value.ToString()) && value.ToString().ToUpperInvariant() == "Y")
                return true;
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetValueAsBoolean(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var value = GetValueAsObject(command);
            if (value != null && !string.IsNullOrEmpty(value.ToString()) && value.ToString().ToUpperInvariant() == "Y")
                return true;
            return false;
        }

        /// <summary>
        /// Runs a statement that returns no rows. With an open transaction it runs on that
        /// connection and is enlisted, so it commits or rolls back with the rest. Otherwise it runs
        /// on its own connection, which ODBC auto-commits by default.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ExecuteCommand(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            if (this._transaction != null)
            {
                if (this._convertCommandTextToHanaQuery)
                {
                    // A hack but it will work
                    commandText = ConvertSqlToHaveQuery(commandText);
                }
                var command = new OdbcCommand(commandText, this._transaction.Connection, this._transaction);
                command.CommandTimeout = CommandTimeout;
                SetSchema(this._transaction.Connection);
                command.ExecuteNonQuery();
            }
            else
            {
                using (var connection = new OdbcConnection(this._connectionString))
                {
                    if (this._convertCommandTextToHanaQuery)
                    {
                        // A hack but it will work
                        commandText = ConvertSqlToHaveQuery(commandText);
                    }
                    var command = new OdbcCommand(commandText, connection);
                    command.CommandTimeout = CommandTimeout;
                    connection.Open();
                    SetSchema(connection);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Same flow as the text overload, with parameters spliced in after bracket conversion. The
        /// converted text is stored back on the caller's command.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ExecuteCommand(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            if (this._transaction != null)
            {
                if (this._convertCommandTextToHanaQuery)
                {
                    // A hack but it will work
                    command.CommandText = ConvertSqlToHaveQuery(command.CommandText);
                }
                var dbCommand = ConvertDataLayerCommandToCommandText(command, this._transaction.Connection);
                dbCommand.CommandTimeout = CommandTimeout;
                dbCommand.Transaction = this._transaction;
                SetSchema(this._transaction.Connection);
                dbCommand.ExecuteNonQuery();
            }
            else
            {
                using (var connection = new OdbcConnection(this._connectionString))
                {
                    if (this._convertCommandTextToHanaQuery)
                    {
                        // A hack but it will work
                        command.CommandText = ConvertSqlToHaveQuery(command.CommandText);
                    }
                    var dbCommand = ConvertDataLayerCommandToCommandText(command, connection);
                    dbCommand.CommandTimeout = CommandTimeout;
                    connection.Open();
                    SetSchema(connection);
                    dbCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns a reader that is still open when the method returns, so who owns the connection
        /// depends on the transaction. Outside one, CloseConnection hands the new connection to the
        /// reader, and closing the reader closes it. Inside one, Default leaves the shared
        /// transaction connection open for later statements. Callers must close the returned reader
        /// either way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDataLayerReader GetRecords(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var conn = this._transaction != null ? this._transaction.Connection : new OdbcConnection(this._connectionString);
            if (this._convertCommandTextToHanaQuery)
            {
                // A hack but it will work
                commandText = ConvertSqlToHaveQuery(commandText);
            }
            // The timeout is set at construction; the transaction is attached below only when one
            // exists.
            var command = new OdbcCommand(commandText, conn) { CommandTimeout = CommandTimeout };

            var behavior = CommandBehavior.CloseConnection;

            if (this._transaction != null)
            {
                command.Transaction = this._transaction;
                behavior = CommandBehavior.Default;
            }
            else
            {
                conn.Open();
            }

            try
            {
                SetSchema(conn);
                // The reader is wrapped before being returned, so no rows are read here; reading
                // and closing are up to the caller.
                return new HanaDataLayerReader(command.ExecuteReader(behavior));
            }
            catch (Exception)
            {
                // After a failure, a connection opened here is closed because no reader will own
                // it. Errors from that close are swallowed, and throw; rethrows the original
                // exception with its stack intact.
                try
                {
                    // The transaction's connection is left open so that RollbackTransaction can
                    // still run on it.
                    if (this._transaction == null)
                    {
                        conn.Close();
                    }
                }
                catch
                {
                    // Swallow
                }
                throw;
            }
        }

        /// <summary>
        /// Same ownership rules as the text overload. Parameters are spliced in before the new
        /// connection is opened, so a bad parameter throws before any connection is open.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDataLayerReader GetRecords(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var conn = this._transaction != null ? this._transaction.Connection : new OdbcConnection(this._connectionString);
            if (this._convertCommandTextToHanaQuery)
            {
                // A hack but it will work
                command.CommandText = ConvertSqlToHaveQuery(command.CommandText);
            }
            var behavior = CommandBehavior.CloseConnection;
            var dbCommand = ConvertDataLayerCommandToCommandText(command, conn);
            dbCommand.CommandTimeout = CommandTimeout;
            if (this._transaction != null)
            {
                dbCommand.Transaction = this._transaction;
                behavior = CommandBehavior.Default;
            }
            else
            {
                conn.Open();
            }
            try
            {
                SetSchema(conn);
                return new HanaDataLayerReader(dbCommand.ExecuteReader(behavior));
            }
            catch (Exception)
            {
                try
                {
                    if (this._transaction == null)
                    {
                        conn.Close();
                    }
                }
                catch
                {
                    // Swallow
                }
                throw;
            }
        }

        /// <summary>
        /// A null condition adds no WHERE clause, so every row of the mapped table is loaded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<T> ObjectGeneratorGetRecords<T>() where T : IB1Object, new()
        {
            return ObjectGeneratorGetRecords<T>(null);
        }

        /// <summary>
        /// Reads objects of T from the table named by T's class attribute. The header query selects
        /// every mapped field and sub-object field, and each row becomes a T stored in results
        /// under its key. Sub-table lines are fetched only when T has sub-table maps and at least
        /// one header row came back. The where condition is appended verbatim after FROM, so it
        /// must carry its own WHERE keyword. The list is built from Dictionary values, whose order
        /// isn't part of the Dictionary contract.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<T> ObjectGeneratorGetRecords<T>(string whereCondition) where T : IB1Object, new()
        {
            var results = new Dictionary<string, T>();
            var tInstance = new T();
            if (tInstance == null)
            {
                throw new Exception("T does not have the correct interface implementation");
            }
            // The class attribute gives the table Uid that BuildHeaderHanaSql uses both as the
            // FROM table and as the prefix of every column.
            var headerInfo = ObjectGeneratorHelper.GetInformationFromClassAttribute(tInstance.GetType(), B1ClassIdentifierType.Table);
            List<ObjectGeneratorHelper.PropertyMap> headerFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(tInstance.GetType(), B1PropertyIdentifierType.Field);
            List<ObjectGeneratorHelper.SubTablePropertyMap> headerSubTablePropertyMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(tInstance.GetType());
            List<ObjectGeneratorHelper.SubObjectMap> headerSubObjectMaps = ObjectGeneratorHelper.GetB1PropertySubObjectMap(tInstance.GetType());
            // A type with neither mapped fields nor sub-objects runs no query at all, so results
            // stay empty and no lines are fetched.
            if (headerFieldPropertyMap.Count > 0 || headerSubObjectMaps.Count > 0)
            {
                StringBuilder headerQuery = this.BuildHeaderHanaSql(whereCondition, headerFieldPropertyMap, headerInfo, headerSubObjectMaps);
                MapHeaderIntoRecords(headerQuery.ToString(), headerFieldPropertyMap, headerSubTablePropertyMap, results, headerSubObjectMaps);
            }
            if (headerSubTablePropertyMap.Count > 0)
            {
                //means there is a need to go and grab lines that has an map to the header record fetched just now.
                if (results.Count > 0)
                {
                    // Runs one lines query per sub-table over all header keys collected above,
                    // rather than one query per header.
                    CollectSubTableData(headerSubTablePropertyMap, results);
                }
            }
            return results.Values.ToList();
        }

        /// <summary>
        /// Same as the overload above, but the where condition may name parameters. Each value is
        /// unboxed to its declared type and added to a B1RecordsetCommand, and the text from its
        /// GetSqlToExecute is what runs. A value boxed as a different type than its ParameterType
        /// throws InvalidCastException, and an unknown type throws ArgumentOutOfRangeException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<T> ObjectGeneratorGetRecords<T>(string whereCondition, List<IDataLayerCommandParameter> parameters) where T : IB1Object, new()
        {
            var results = new Dictionary<string, T>();
            var tInstance = new T();
            if (tInstance == null)
            {
                throw new Exception("T does not have the correct interface implementation");
            }
            var headerInfo = ObjectGeneratorHelper.GetInformationFromClassAttribute(tInstance.GetType(), B1ClassIdentifierType.Table);
            List<ObjectGeneratorHelper.PropertyMap> headerFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(tInstance.GetType(), B1PropertyIdentifierType.Field);
            List<ObjectGeneratorHelper.SubTablePropertyMap> headerSubTablePropertyMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(tInstance.GetType());
            List<ObjectGeneratorHelper.SubObjectMap> headerSubObjectMaps = ObjectGeneratorHelper.GetB1PropertySubObjectMap(tInstance.GetType());
            if (headerFieldPropertyMap.Count > 0 || headerSubObjectMaps.Count > 0)
            {
                StringBuilder headerQuery = this.BuildHeaderHanaSql(whereCondition, headerFieldPropertyMap, headerInfo, headerSubObjectMaps);
                var cmd = new B1RecordsetCommand(headerQuery, QueryParsingOptions.Default);
                foreach (var parameter in parameters)
                {
                    switch (parameter.ParameterType)
                    {
                        case DataLayerCommandParameterType.String:
                            cmd.AddParameter(parameter.Name, (string)parameter.Value);
                            break;
                        case DataLayerCommandParameterType.Integer:
                            cmd.AddParameter(parameter.Name, (int)parameter.Value);
                            break;
                        case DataLayerCommandParameterType.Double:
                            cmd.AddParameter(parameter.Name, (double)parameter.Value);
                            break;
                        case DataLayerCommandParameterType.Decimal:
                            cmd.AddParameter(parameter.Name, (decimal)parameter.Value);
                            break;
                        case DataLayerCommandParameterType.DateTime:
                            cmd.AddParameter(parameter.Name, (DateTime)parameter.Value);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                // The finished text goes to MapHeaderIntoRecords, which runs it as given with no
                // further bracket conversion.
                MapHeaderIntoRecords(cmd.GetSqlToExecute().ToString(), headerFieldPropertyMap, headerSubTablePropertyMap, results, headerSubObjectMaps);
            }
            if (headerSubTablePropertyMap.Count > 0)
            {
                //means there is a need to go and grab lines that has an map to the header record fetched just now.
                if (results.Count > 0)
                {
                    CollectSubTableData(headerSubTablePropertyMap, results);
                }
            }
            return results.Values.ToList();
        }

        /// <summary>
        /// Maps the rows of a query the caller writes instead of a generated one, so its result
        /// columns must carry the Uids the property maps read from. No bracket conversion is
        /// applied on this path, so the text must already be HANA syntax. Sub-table lines are still
        /// fetched with generated queries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<T> ObjectGeneratorGetRecordsFromQuery<T>(string commandText) where T : IB1Object, new()
        {
            var results = new Dictionary<string, T>();
            var tInstance = new T();
            if (tInstance == null)
            {
                throw new Exception("T does not have the correct interface implementation");
            }
            List<ObjectGeneratorHelper.PropertyMap> headerFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(tInstance.GetType(), B1PropertyIdentifierType.Field);
            List<ObjectGeneratorHelper.SubTablePropertyMap> headerSubTablePropertyMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(tInstance.GetType());
            List<ObjectGeneratorHelper.SubObjectMap> headerSubObjectMaps = ObjectGeneratorHelper.GetB1PropertySubObjectMap(tInstance.GetType());
            if (headerFieldPropertyMap.Count > 0 || headerSubObjectMaps.Count > 0)
            {
                MapHeaderIntoRecords(commandText, headerFieldPropertyMap, headerSubTablePropertyMap, results, headerSubObjectMaps);
            }
            if (headerSubTablePropertyMap.Count > 0)
            {
                //means there is a need to go and grab lines that has an map to the header record fetched just now.
                if (results.Count > 0)
                {
                    CollectSubTableData(headerSubTablePropertyMap, results);
                }
            }
            return results.Values.ToList();
        }

        /// <summary>
        /// Returns a record wrapping a reader positioned on the first row. SingleRow lets the
        /// driver stop after one row. With no rows, Read isn't called and the reader stays before
        /// any row. Outside a transaction, the reader owns the new connection through
        /// CloseConnection, as in GetRecords.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDataLayerRecord GetRecord(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var conn = this._transaction != null ? this._transaction.Connection : new OdbcConnection(this._connectionString);
            if (this._convertCommandTextToHanaQuery)
            {
                // A hack but it will work
                commandText = ConvertSqlToHaveQuery(commandText);
            }
            var behavior = CommandBehavior.CloseConnection;
            var command = new OdbcCommand(commandText, conn) { CommandTimeout = CommandTimeout };
            if (this._transaction != null)
            {
                command.Transaction = this._transaction;
                behavior = CommandBehavior.Default;
            }
            else
            {
                conn.Open();
            }

            try
            {
                //As far as I can see CloseConnection will be preferbale to open a new connection. We also need a dispose call after to take into consideration the transaction possibilities
                SetSchema(conn);
                // OR-ing the flags keeps CloseConnection outside a transaction while also asking
                // for only one row.
                var reader = command.ExecuteReader(behavior | CommandBehavior.SingleRow);
                if (reader.HasRows)
                    reader.Read();
                return new HanaDataLayerRecord(reader);
            }
            catch (Exception)
            {
                try
                {
                    if (this._transaction == null)
                    {
                        conn.Close();
                    }
                }
                catch
                {
                    // Swallow
                }
                throw;
            }
        }

        /// <summary>
        /// Same as the text overload, with parameters spliced in as literals before the new
        /// connection is opened.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDataLayerRecord GetRecord(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            var conn = this._transaction != null ? this._transaction.Connection : new OdbcConnection(this._connectionString);
            if (this._convertCommandTextToHanaQuery)
            {
                // A hack but it will work
                command.CommandText = ConvertSqlToHaveQuery(command.CommandText);
            }
            var behavior = CommandBehavior.CloseConnection;
            var dbCommand = ConvertDataLayerCommandToCommandText(command, conn);
            dbCommand.CommandTimeout = CommandTimeout;
            if (this._transaction != null)
            {
                dbCommand.Transaction = this._transaction;
                behavior = CommandBehavior.Default;
            }
            else
            {
                conn.Open();
            }

            try
            {
                //As far as I can see CloseConnection will be preferbale to open a new connection. We also need a dispose call after to take into consideration the transaction possibilities
                SetSchema(conn);
                var reader = dbCommand.ExecuteReader(behavior | CommandBehavior.SingleRow);
                if (reader.HasRows)
                    reader.Read();
                return new HanaDataLayerRecord(reader);
            }
            catch (Exception)
            {
                try
                {
                    if (this._transaction == null)
                    {
                        conn.Close();
                    }
                }
                catch
                {
                    // Swallow
                }
                throw;
            }
        }

        /// <summary>
        /// Runs the header SQL as given and hands the open reader to MapHeaderIntoRecordsRead. The
        /// reader is closed in finally, so the transaction connection has no open reader when the
        /// lines query later runs on it. Outside a transaction, the using block also closes the
        /// temporary connection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MapHeaderIntoRecords<T>(string sql, List<ObjectGeneratorHelper.PropertyMap> fieldPropertyMap, List<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap, Dictionary<string, T> results, List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps) where T : IB1Object, new()
        {
            var behavior = CommandBehavior.CloseConnection;
            if (this._transaction != null)
            {
                behavior = CommandBehavior.Default;
                var command = new OdbcCommand(sql, this._transaction.Connection, this._transaction);
                command.CommandTimeout = CommandTimeout;
                SetSchema(this._transaction.Connection);
                var reader = command.ExecuteReader(behavior);
                try
                {
                    MapHeaderIntoRecordsRead(fieldPropertyMap, subTablePropertyMap, results, reader, subObjectMaps);
                }
                finally
                {
                    reader.Close();
                }
            }
            else
            {
                using (var connection = new OdbcConnection(this._connectionString))
                {
                    var command = new OdbcCommand(sql, connection);
                    command.CommandTimeout = CommandTimeout;
                    connection.Open();
                    SetSchema(connection);
                    var reader = command.ExecuteReader(behavior);
                    try
                    {
                        MapHeaderIntoRecordsRead(fieldPropertyMap, subTablePropertyMap, results, reader, subObjectMaps);
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// For each row, creates a T, fills its mapped fields and each sub-object from the same
        /// row, gives it empty line lists, and stores it under the upper-cased key. The key column
        /// is the first sub-table map's HeaderPropertyUidToMatch, and every sub-table is matched
        /// against that one column. With no sub-table maps, GetValues returns a new GUID for each
        /// row, so keys never collide. With a key column, two rows whose keys are equal ignoring
        /// case make Dictionary.Add throw ArgumentException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MapHeaderIntoRecordsRead<T>(List<ObjectGeneratorHelper.PropertyMap> fieldPropertyMap, List<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap, Dictionary<string, T> results, OdbcDataReader reader, List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps) where T : IB1Object, new()
        {
            while (reader.Read())
            {
                var tInstance = new T();

                //Figure out the value of the HeaderPropertyUidToMatch if provided
                var headerPropertyMap = GetValues(reader, tInstance, fieldPropertyMap, subTablePropertyMap.Count > 0 ? subTablePropertyMap[0].HeaderPropertyUidToMatch : null);

                foreach (var subObjectMap in subObjectMaps)
                {
                    var subV = Activator.CreateInstance(subObjectMap.PropertyInfo.PropertyType);
                    subObjectMap.PropertyInfo.SetValue(tInstance, subV, null);
                    var subObjFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subV.GetType(), B1PropertyIdentifierType.Field);
                    // The sub-object's columns are in this same row because BuildHeaderHanaSql
                    // added them to the header SELECT. The key this call returns is discarded, so
                    // the header key comes only from T's own fields.
                    GetValues(reader, subV, subObjFieldPropertyMap, subTablePropertyMap.Count > 0 ? subTablePropertyMap[0].HeaderPropertyUidToMatch : null);
                }

                // Each list property gets a fresh empty instance, so MapLinesIntoRecordsRead can
                // call Add on it, and headers that get no lines keep an empty list rather than
                // null.
                InstantiateSubLinesProperties(tInstance, subTablePropertyMap);
                // Upper-casing lets line keys be found regardless of case; a header key "ab1" is
                // stored as "AB1".
                results.Add(headerPropertyMap.ToUpperInvariant(), tInstance);
            }
        }

        /// <summary>
        /// Each list property type must have a parameterless constructor, or
        /// Activator.CreateInstance throws MissingMethodException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InstantiateSubLinesProperties<T>(T objectToApplyDataTo, ICollection<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap)
        {
            if (subTablePropertyMap.Count == 0)
                return;
            foreach (var map in subTablePropertyMap)
            {
                map.PropertyInfo.SetValue(objectToApplyDataTo, Activator.CreateInstance(map.PropertyInfo.PropertyType), null);
            }
        }

        /// <summary>
        /// Sets each mapped property from the reader's current row, read by the mapped Uid, and
        /// returns the key: the value of the field whose Uid equals headerPropertyUid, compared
        /// case-insensitively. If headerPropertyUid is null or no field matches, a new GUID string
        /// is returned instead. Only string, object, integer and enum fields can be the key; a
        /// match on any other type throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetValues(OdbcDataReader reader, object @object, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap, string headerPropertyUid)
        {
            string headerPropertyValue = Guid.NewGuid().ToString();
            foreach (var headerProperty in propertyMap)
            {
                switch (headerProperty.ValueType)
                {
                    case B1ValueType.String:
                    case B1ValueType.Object:
                        {
                            var value = (new HanaDataLayerReaderRow(reader)).GetValueAsString(headerProperty.PropertyIdentifier.Uid);
                            headerProperty.PropertyInfo.SetValue(@object, value, null);
                            // Both sides are upper-cased, so a match Uid of "Code" selects a field
                            // mapped as "CODE".
                            if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
                                headerPropertyValue = value;
                            break;
                        }
                    case B1ValueType.Integer:
                    case B1ValueType.Enum:
                        {
                            var value = (new HanaDataLayerReaderRow(reader)).GetValueAsInteger(headerProperty.PropertyIdentifier.Uid);
                            headerProperty.PropertyInfo.SetValue(@object, value, null);
                            if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
                                headerPropertyValue = value.ToString(CultureInfo.InvariantCulture);
                            break;
                        }
                    case B1ValueType.Double:
                        {
                            var value = (new HanaDataLayerReaderRow(reader)).GetValueAsDouble(headerProperty.PropertyIdentifier.Uid);
                            headerProperty.PropertyInfo.SetValue(@object, value, null);
                            if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
                                throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
                            break;
                        }
                    case B1ValueType.Decimal:
                        {
                            var value = (new HanaDataLayerReaderRow(reader)).GetValueAsDecimal(headerProperty.PropertyIdentifier.Uid);
                            headerProperty.PropertyInfo.SetValue(@object, value, null);
                            if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
                                throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
                            break;
                        }
                    case B1ValueType.DateTime:
                        {
                            var value = (new HanaDataLayerReaderRow(reader)).GetValueAsDateTime(headerProperty.PropertyIdentifier.Uid);
                            headerProperty.PropertyInfo.SetValue(@object, value, null);
                            if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
                                throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
                            break;
                        }
                    case B1ValueType.Boolean:
                        {
                            var value = (new HanaDataLayerReaderRow(reader)).GetValueAsBoolean(headerProperty.PropertyIdentifier.Uid);
                            headerProperty.PropertyInfo.SetValue(@object, value, null);
                            if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
                                throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
                            break;
                        }
                    default:
                        // A property mapped with any other value type stops the whole mapping.
                        throw new ArgumentOutOfRangeException();
                }
            }
            return headerPropertyValue;
        }

        /// <summary>
        /// Each sub-table list property takes its element type from the property type's first
        /// generic argument, so it must be a generic type such as List&lt;X&gt;; a non-generic type
        /// throws IndexOutOfRangeException. Element types with no mapped fields or sub-objects are
        /// skipped and keep their empty lists.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CollectSubTableData<T>(IEnumerable<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap, Dictionary<string, T> results)
        {
            foreach (var subTableMap in subTablePropertyMap)
            {
                var tTypeGenericArgumentType = subTableMap.PropertyInfo.PropertyType.GetGenericArguments()[0];

                var fieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(tTypeGenericArgumentType, B1PropertyIdentifierType.Field);

                var subObjectMaps = ObjectGeneratorHelper.GetB1PropertySubObjectMap(tTypeGenericArgumentType);

                if (fieldPropertyMap.Count > 0 || subObjectMaps.Count > 0)
                {
                    // Builds the lines SELECT for this sub-table, filtered to the keys of the
                    // headers already loaded in results.
                    StringBuilder linesQuery = this.BuildLineHanaSql(results, fieldPropertyMap, subTableMap, subObjectMaps);
                    MapLinesIntoRecords(results, linesQuery, tTypeGenericArgumentType, fieldPropertyMap, subTableMap, subObjectMaps);
                }
            }
        }

        /// <summary>
        /// Runs the lines query enlisted in the transaction when there is one. Otherwise it runs on
        /// its own connection, which both the reader's CloseConnection and the using block close.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MapLinesIntoRecords<T>(Dictionary<string, T> results, StringBuilder sqlLines, Type genericArgumentType, List<ObjectGeneratorHelper.PropertyMap> linesFieldPropertyMap, ObjectGeneratorHelper.SubTablePropertyMap subTableMap, List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps)
        {
            if (this._transaction != null)
            {
                var command = new OdbcCommand(sqlLines.ToString(), this._transaction.Connection, this._transaction);
                command.CommandTimeout = CommandTimeout;
                SetSchema(this._transaction.Connection);
                var reader = command.ExecuteReader(CommandBehavior.Default);
                try
                {
                    MapLinesIntoRecordsRead(results, genericArgumentType, linesFieldPropertyMap, subTableMap, reader, subObjectMaps);
                }
                finally
                {
                    reader.Close();
                }
            }
            else
            {
                using (var con = new OdbcConnection(this._connectionString))
                {
                    var command = new OdbcCommand(sqlLines.ToString(), con);
                    command.CommandTimeout = CommandTimeout;
                    con.Open();
                    SetSchema(con);
                    var reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    try
                    {
                        MapLinesIntoRecordsRead(results, genericArgumentType, linesFieldPropertyMap, subTableMap, reader, subObjectMaps);
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// For each line row, builds an element, reads its key from the column named by
        /// LinesPropertyUidToMatch, and appends the element to the list of the header with that
        /// key. If LinesPropertyUidToMatch isn't among the line type's mapped fields, GetValues
        /// returns a GUID, no header matches it, and the method throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MapLinesIntoRecordsRead<T>(Dictionary<string, T> results, Type genericArgumentType, List<ObjectGeneratorHelper.PropertyMap> linesFieldPropertyMap, ObjectGeneratorHelper.SubTablePropertyMap subTableMap, OdbcDataReader reader, List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps)
        {
            while (reader.Read())
            {
                var tInstance = Activator.CreateInstance(genericArgumentType);
                var headerPropertyValue = GetValues(reader, tInstance, linesFieldPropertyMap, subTableMap.LinesPropertyUidToMatch);
                foreach (var subObjectMap in subObjectMaps)
                {
                    var subV = Activator.CreateInstance(subObjectMap.PropertyInfo.PropertyType);
                    subObjectMap.PropertyInfo.SetValue(tInstance, subV, null);
                    var subObjFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subV.GetType(), B1PropertyIdentifierType.Field);
                    GetValues(reader, subV, subObjFieldPropertyMap, subTableMap.LinesPropertyUidToMatch);
                }
                // Upper-cased to match how headers were stored: a line value "Ab1" finds the
                // header stored as "AB1".
                var headerValue = headerPropertyValue.ToUpperInvariant();
                if (!results.ContainsKey(headerValue))
                {
                    throw new Exception("Could not map lines data as header result did not contain key: " + headerPropertyValue);
                }
                // Gets the list that InstantiateSubLinesProperties created on that header. Add is
                // then looked up by reflection on the property's declared type, so that type must
                // have exactly one public method named Add, or GetMethod throws
                // AmbiguousMatchException.
                var objectOfListOnHeaderWeCanExtendWithLines = subTableMap.PropertyInfo.GetValue(results[headerValue], null);

                //I know this is not the best way of doing it but we need to callout to the list<T>.add method from result inside this function, which we has dynamic types from RecordsTypes list. If you know a better way, please refactor this.
                subTableMap.PropertyInfo.PropertyType.GetMethod("Add").Invoke(objectOfListOnHeaderWeCanExtendWithLines, new[] { tInstance });
            }
        }

        /// <summary>
        /// Builds SELECT "Table"."Field", ... FROM "Table", followed by the raw where condition.
        /// The table comes from the class attribute and the fields from T's maps and its
        /// sub-objects. Example: fields Code and Name on table Items give SELECT "Items"."Code",
        /// "Items"."Name"  FROM "Items".
        /// </summary>
        internal StringBuilder BuildHeaderHanaSql(string whereCondition, IEnumerable<ObjectGeneratorHelper.PropertyMap> fieldPropertyMap, ObjectGeneratorHelper.B1ClassIdentiferInformation b1ClassIdentiferInformation, List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps)
        {
            var headerSb = new StringBuilder();
            headerSb.AppendFormat("SELECT ");
            foreach (var mappedProperty in fieldPropertyMap)
            {
                headerSb.AppendFormat("\"{0}\".", b1ClassIdentiferInformation.Uid);
                headerSb.AppendFormat("\"{0}\", ", mappedProperty.PropertyIdentifier.Uid);
            }

            //Build selectors based on subObjects
            foreach (var subObjectMap in subObjectMaps)
            {
                object subO;
                try
                {
                    // Sub-object types are instantiated only to read their class attribute and
                    // field map. A missing parameterless constructor is rethrown with the property
                    // named.
                    subO = Activator.CreateInstance(subObjectMap.PropertyInfo.PropertyType);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Could create instance of subObject {0} as it is missing a parameterless constructor", subObjectMap.PropertyInfo), e);
                }
                var info = ObjectGeneratorHelper.GetInformationFromClassAttribute(subO.GetType(), B1ClassIdentifierType.Table);
                // Sub-objects must map to the header's table, because their columns are selected
                // from that table and read from the same row.
                if (b1ClassIdentiferInformation.Uid != info.Uid)
                {
                    throw new Exception(string.Format("Found subObject: {0} but it's table identified '{1}' is not the same as the header table identifier '{2}'. This is a requirment of sub-objects", subObjectMap.PropertyInfo, info.Uid, b1ClassIdentiferInformation.Uid));
                }
                var subObjFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subO.GetType(), B1PropertyIdentifierType.Field);
                foreach (var mappedProperty in subObjFieldPropertyMap)
                {
                    headerSb.AppendFormat("\"{0}\".", b1ClassIdentiferInformation.Uid);
                    headerSb.AppendFormat("\"{0}\", ", mappedProperty.PropertyIdentifier.Uid);
                }
            }

            // Removes only the comma of the trailing ", ", leaving a space before FROM. This
            // requires at least one column to have been appended.
            headerSb.Remove(headerSb.Length - 2, 1);
            headerSb.AppendFormat(" FROM \"{0}\" ", b1ClassIdentiferInformation.Uid);
            if (!string.IsNullOrEmpty(whereCondition))
            {
                // Only the where condition is converted here. MapHeaderIntoRecords runs the
                // finished text unchanged, so on this path this is the only bracket conversion.
                if (_convertCommandTextToHanaQuery)
                {
                    whereCondition = ConvertSqlToHaveQuery(whereCondition);
                }
                headerSb.AppendFormat(whereCondition);
            }
            return headerSb;
        }

        /// <summary>
        /// Builds the lines query for one sub-table: the column list comes from the line type's
        /// maps, the table from subTableMap.Uid, and the filter keeps rows whose match column
        /// equals a header key. All header keys go into a single IN list, so the query text grows
        /// with the number of headers loaded.
        /// </summary>
        internal StringBuilder BuildLineHanaSql<T>(Dictionary<string, T> results, IEnumerable<ObjectGeneratorHelper.PropertyMap> linesFieldPropertyMap, ObjectGeneratorHelper.SubTablePropertyMap subTableMap, List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps)
        {
            var linesSb = new StringBuilder();
            linesSb.AppendFormat("SELECT ");
            foreach (var mappedProperty in linesFieldPropertyMap)
            {
                linesSb.AppendFormat("\"{0}\".", subTableMap.Uid);
                linesSb.AppendFormat("\"{0}\", ", mappedProperty.PropertyIdentifier.Uid);
            }

            //Build selectors based on subObjects
            foreach (var subObjectMap in subObjectMaps)
            {
                object subO;
                try
                {
                    subO = Activator.CreateInstance(subObjectMap.PropertyInfo.PropertyType);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Could create instance of subObject {0} as it is missing a parameterless constructor", subObjectMap.PropertyInfo), e);
                }

                var info = ObjectGeneratorHelper.GetInformationFromClassAttribute(subO.GetType(), B1ClassIdentifierType.Table);
                // Line sub-objects must map to the sub-table itself, since their columns are
                // selected from it and read from the same line row.
                if (subTableMap.Uid != info.Uid)
                {
                    throw new Exception(string.Format("Found subObject: {0} but it's table identified '{1}' is not the same as the header table identifier '{2}'. This is a requirment of sub-objects", subObjectMap.PropertyInfo, info.Uid, subTableMap.Uid));
                }
                var subFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subO.GetType(), B1PropertyIdentifierType.Field);
                foreach (var mappedProperty in subFieldPropertyMap)
                {
                    linesSb.AppendFormat("\"{0}\".", subTableMap.Uid);
                    linesSb.AppendFormat("\"{0}\", ", mappedProperty.PropertyIdentifier.Uid);
                }
            }
            linesSb.Remove(linesSb.Length - 2, 1);
            linesSb.AppendFormat(" FROM \"{0}\" ", subTableMap.Uid);

            // Each key becomes a Unicode string literal with its quotes doubled, so keys A1 and
            // B'2 give N'A1',N'B''2'.
            string headerKeys = string.Join(",", results.Keys.Select(x => string.Format("N'{0}'", x.Replace("'", "''"))).ToArray());
            // The line column named by LinesPropertyUidToMatch must hold the same value as the
            // header column, because the lines are filtered by it. The header keys are
            // upper-cased, so the line value is upper-cased as text before the IN comparison.
            linesSb.AppendFormat(" WHERE UPPER(TO_NVARCHAR(\"{0}\".\"{1}\")) IN ({2})", subTableMap.Uid, subTableMap.LinesPropertyUidToMatch, headerKeys);
            return linesSb;
        }

        /// <summary>
        /// Gets an object which contains information detailing which type of SAP Business One database (HANA or SQL) this is.
        /// </summary>
        /// <returns>DatabaseInformation.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DatabaseVersionInformation GetDatabaseVersionInformation()
        {
            // Always reports HANA, regardless of the connection string.
            return new DatabaseVersionInformation(DatabaseVersion.Hana);
        }

        /// <summary>
        /// Check to see if this is a HANA database connection
        /// </summary>
        /// <value>true if this instance is hana connection; otherwise, false.</value>
        public bool IsHanaConnection
        {
            // Always true for this provider.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return true; }
        }
    }
}
