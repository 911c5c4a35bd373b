/*
 * Wraps one IDataLayerProvider and exposes its queries, commands, transactions and user-table
 * operations as instance methods. Most methods run DataLayer.ProviderGuard on the provider and
 * then forward the call and its QueryParsingOptions unchanged, so results, errors and transaction
 * state all come from the provider. Each query comes in two overloads, one taking raw command text
 * and one taking an IDataLayerCommand. The constructor sets the command timeout to 300 and builds
 * the user-table wrapper on the same provider. The decimal getters are the only methods that
 * change a value, converting the provider's double.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SBO.DataAccess
{
    public class DataLayerInstance
    {
        /// <summary>
        /// Backing field of Provider; the constructor sets it, and the public setter can replace it
        /// later.
        /// </summary>
        private IDataLayerProvider adi;
        /// <summary>
        /// Backing field of UserTable, set once in the constructor through the private setter.
        /// </summary>
        private IDataLayerUserTable adj;

        public IDataLayerProvider Provider
        {
            get { return adi; }
            set { adi = value; }
        }


        /// <summary>
        /// Reads and writes go straight to the provider, so anything else using the same provider
        /// sees the value; no guard runs here.
        /// </summary>
        public int CommandTimeout
        {
            get { return Provider.CommandTimeout; }
            set { Provider.CommandTimeout = value; }
        }
        /// <summary>
        /// Reports the provider's own transaction state, without a guard call.
        /// </summary>
        public bool InTransaction { get { return Provider.InTransaction; } }

        /// <summary>
        /// The provider must be non-null here: the timeout is set on it directly before any guard
        /// call, so null fails with NullReferenceException.
        /// </summary>
        public DataLayerInstance(IDataLayerProvider provider)
        {
            Provider = provider;
            // 300 replaces whatever timeout the provider started with; set CommandTimeout
            // afterwards to change it.
            Provider.CommandTimeout = 300;
            // The user-table wrapper captures this provider. Assigning Provider later does not
            // rebuild it, so UserTable keeps working on the provider given here.
            UserTable = new DataLayerInstanceUserTable(Provider);
        }


        public int GetValueAsInteger(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            // The guard runs before the call is forwarded; the query, command, transaction and
            // metadata methods below follow the same pattern.
            DataLayer.ProviderGuard(Provider);
            return Provider.GetValueAsInteger(commandText, options);
        }
        public int GetValueAsInteger(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetValueAsInteger(command, options);
        }

        public double GetValueAsDouble(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetValueAsDouble(commandText, options);
        }
        public decimal GetValueAsDecimal(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            // There is no guard call here because GetValueAsDouble runs it.
            // Convert.ToDecimal(double) keeps at most 15 significant digits and throws
            // OverflowException for NaN, infinity or values outside the decimal range, so a double
            // of 0.1 comes back as 0.1m.
            return Convert.ToDecimal(GetValueAsDouble(commandText, options), CultureInfo.InvariantCulture);
        }

        public double GetValueAsDouble(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetValueAsDouble(command, options);
        }
        public decimal GetValueAsDecimal(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            // Uses the same double-to-decimal path as the text overload, so the value is limited
            // to double precision before conversion.
            return Convert.ToDecimal(GetValueAsDouble(command, options), CultureInfo.InvariantCulture);
        }

        public string GetValueAsString(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetValueAsString(commandText, options);
        }
        public string GetValueAsString(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetValueAsString(command, options);
        }

        public DateTime GetValueAsDateTime(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetValueAsDateTime(commandText, options);
        }
        public DateTime GetValueAsDateTime(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetValueAsDateTime(command, options);
        }

        public bool GetValueAsBoolean(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetValueAsBoolean(commandText, options);
        }
        public bool GetValueAsBoolean(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetValueAsBoolean(command, options);
        }


        public void ExecuteCommand(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            Provider.ExecuteCommand(commandText, options);
        }
        public void ExecuteCommand(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            Provider.ExecuteCommand(command, options);
        }
        
        /// <summary>
        /// The returned reader comes from the provider, and this class keeps no reference to it.
        /// </summary>
        public IDataLayerReader GetRecords(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetRecords(commandText, options);
        }
        public IDataLayerReader GetRecords(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetRecords(command, options);
        }
        public IDataLayerRecord GetRecord(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetRecord(commandText, options);
        }
        public IDataLayerRecord GetRecord(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetRecord(command, options);
        }

        /// <summary>
        /// Creates a new generator on each call, bound to the current Provider. Unlike the query
        /// methods, it runs no guard, so the provider is passed on unchecked.
        /// </summary>
        public DataLayerInstanceObjectGenerator<T> ObjectGenerator<T>()
            where T : class, IB1Object, new()
        {
            return new DataLayerInstanceObjectGenerator<T>(Provider);
        }


        public List<int> GetListOfIntegers(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetListOfIntegers(command, options);
        }
        public List<int> GetListOfIntegers(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetListOfIntegers(commandText, options);
        }

        /// <summary>
        /// The attribute points callers to GetListOfDecimals, which returns decimals instead of
        /// doubles.
        /// </summary>
        [Obsolete("XYZ20150425: Candidate for deletion. Use GetListOfDecimals instead")]
        public List<double> GetListOfDoubles(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetListOfDoubles(command, options);
        }
        [Obsolete("XYZ20150425: Candidate for deletion. Use GetListOfDecimals instead")]
        public List<double> GetListOfDoubles(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetListOfDoubles(commandText, options);
        }

        public List<decimal> GetListOfDecimals(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetListOfDecimals(command, options);
        }
        public List<decimal> GetListOfDecimals(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetListOfDecimals(commandText, options);
        }

        public List<string> GetListOfStrings(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetListOfStrings(command, options);
        }
        public List<string> GetListOfStrings(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetListOfStrings(commandText, options);
        }



        /// <summary>
        /// Transaction calls are forwarded one for one. Pairing Begin with Commit or Rollback is
        /// left to the caller and the provider, and InTransaction reports the resulting state.
        /// </summary>
        public void BeginTransaction()
        {
            DataLayer.ProviderGuard(Provider);
            Provider.BeginTransaction();
        }
        public void CommitTransaction()
        {
            DataLayer.ProviderGuard(Provider);
            Provider.CommitTransaction();
        }
        public void RollbackTransaction()
        {
            DataLayer.ProviderGuard(Provider);
            Provider.RollbackTransaction();
        }

        /// <summary>
        /// The table name is passed to the provider exactly as given.
        /// </summary>
        public bool HasRows(string table)
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.HasRows(table);
        }

        public DatabaseVersionInformation GetDatabaseVersionInformation()
        {
            DataLayer.ProviderGuard(Provider);
            return Provider.GetDatabaseVersionInformation();
        }


        #region User Tables
        /// <summary>
        /// Exposes the wrapper built in the constructor; outside code cannot replace it.
        /// </summary>
        public IDataLayerUserTable UserTable
        {
            get { return adj; }
            private set { adj = value; }
        }
        #endregion
    }
}
