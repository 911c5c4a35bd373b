/*
 * Exposes a process-wide static facade over data access. Every query, command, list, transaction
 * and object-mapping call is forwarded to one lazily created DataLayerInstance, built from the
 * provider handed to Initialize. Initialize must run first: until a provider is set, GetInstance
 * and every wrapper that goes through it throw. A separate read-only path picks an instance whose
 * provider depends on an add-on-folder option file, the shared instance's transaction state, the
 * connection type and a connection test, and caches some of those outcomes.
 * RefreshConfiguredReadOnlyInstance clears that cached choice, while Initialize clears only the
 * shared instance.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.Model;
using SBO.DataAccess.AdoNet;
using SBO.DataAccess.DI;

namespace SBO.DataAccess
{
    public static class DataLayer
    {
        /// <summary>
        /// Shared instance, created on the first GetInstance call and dropped by Initialize, so the
        /// next call rebuilds it from the current provider.
        /// </summary>
        private static DataLayerInstance? _instance = null;
        /// <summary>
        /// Cached read-only instance chosen by the connection test. It is set only when the option
        /// file exists, the shared instance has no open transaction and the connection is not HANA.
        /// </summary>
        private static DataLayerInstance? _instanceRecommended = null;
        /// <summary>
        /// Provider used to build the shared instance. It stays null until Initialize is called
        /// with a non-null value.
        /// </summary>
        private static IDataLayerProvider? _provider = null;
        /// <summary>
        /// Tri-state cache of the option-file check. Null means not yet checked, so the file system
        /// is probed at most once until RefreshConfiguredReadOnlyInstance resets it.
        /// </summary>
        private static bool? _doesOverrideFileExist = null;

        /// <summary>
        /// Throws ApplicationException for a null provider, which turns a missing Initialize call
        /// into an explicit error before any instance is built.
        /// </summary>
        internal static void ProviderGuard(IDataLayerProvider? provider)
        {
            if (provider == null)
            { throw new ApplicationException(@"Data provider is not initialized"); }
        }

        public static DataLayerInstance GetInstance()
        {
            ProviderGuard(_provider);

            // Creates the instance on first use and reuses it afterwards. The null-forgiving
            // operator only silences nullable analysis, since ProviderGuard has already rejected a
            // null provider.
            return (_instance ?? (_instance = new DataLayerInstance(_provider)))!;
        }

        #region Singleton Managmenet
        /// <summary>
        /// Replaces the provider and drops the shared instance, so the next GetInstance builds one
        /// around the new provider. Passing null makes later calls fail in ProviderGuard. The
        /// read-only caches are left as they are.
        /// </summary>
        public static void Initialize(IDataLayerProvider? provider)
        {
            _provider = provider;
            _instance = null;
        }

        #endregion

        #region Query Support

        #region Scalar Methods

        /// <summary>
        /// Each scalar, command and record wrapper resolves the shared instance at call time, so it
        /// uses the provider from the most recent Initialize and passes the options through
        /// unchanged.
        /// </summary>
        public static int GetValueAsInteger(string commandText, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsInteger(commandText, options);

        public static int GetValueAsInteger(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsInteger(command, options);

        public static double GetValueAsDouble(string commandText, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsDouble(commandText, options);

        public static decimal GetValueAsDecimal(string commandText, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsDecimal(commandText, options);

        public static double GetValueAsDouble(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsDouble(command, options);

        public static decimal GetValueAsDecimal(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsDecimal(command, options);

        public static string GetValueAsString(string commandText, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsString(commandText, options);

        public static string GetValueAsString(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsString(command, options);

        public static DateTime GetValueAsDateTime(string commandText, QueryParsingOptions options = QueryParsingOptions.Default) =>
            GetInstance().GetValueAsDateTime(commandText, options);

        public static DateTime GetValueAsDateTime(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsDateTime(command, options);

        public static bool GetValueAsBoolean(string commandText, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsBoolean(commandText, options);

        public static bool GetValueAsBoolean(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetValueAsBoolean(command, options);

        #endregion

        #region Command Methods

        public static void ExecuteCommand(string commandText, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().ExecuteCommand(commandText, options);

        public static void ExecuteCommand(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().ExecuteCommand(command, options);

        #endregion

        #region Generic Record Methods

        public static IDataLayerReader GetRecords(string commandText, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetRecords(commandText, options);

        public static IDataLayerReader GetRecords(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetRecords(command, options);


        public static IDataLayerRecord GetRecord(string commandText, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetRecord(commandText, options);

        public static IDataLayerRecord GetRecord(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default) => GetInstance().GetRecord(command, options);

        #endregion

        #region List Methods

        /// <summary>
        /// The list wrappers take no options argument and always pass QueryParsingOptions.Default
        /// to the instance.
        /// </summary>
        public static List<int> GetListOfIntegers(IDataLayerCommand command) => GetInstance().GetListOfIntegers(command, QueryParsingOptions.Default);

        public static List<int> GetListOfIntegers(string commandText) => GetInstance().GetListOfIntegers(commandText, QueryParsingOptions.Default);

        public static List<decimal> GetListOfDecimals(IDataLayerCommand command) => GetInstance().GetListOfDecimals(command, QueryParsingOptions.Default);

        public static List<decimal> GetListOfDecimals(string commandText) => GetInstance().GetListOfDecimals(commandText, QueryParsingOptions.Default);

        /// <summary>
        /// The attribute points callers to GetListOfDecimals; the call itself still forwards like
        /// the other list wrappers.
        /// </summary>
        [Obsolete("ABC20150425: Candidate for deletion. Use GetListOfDecimals instead")]
        public static List<double> GetListOfDoubles(IDataLayerCommand command) => GetInstance().GetListOfDoubles(command, QueryParsingOptions.Default);

        [Obsolete("ABC20150425: Candidate for deletion. Use GetListOfDecimals instead")]
        public static List<double> GetListOfDoubles(string commandText) => GetInstance().GetListOfDoubles(commandText, QueryParsingOptions.Default);

        public static List<string> GetListOfStrings(IDataLayerCommand command) => GetInstance().GetListOfStrings(command, QueryParsingOptions.Default);

        public static List<string> GetListOfStrings(string commandText) => GetInstance().GetListOfStrings(commandText, QueryParsingOptions.Default);

        #endregion

        #endregion

        #region Configured Read-Only Datalayer Support

        /// <summary>
        /// Chooses the provider for read-only queries. Without the option file it returns a fresh
        /// B1 recordset instance on every call and never touches the shared instance, so that path
        /// works even before Initialize. With the file present it needs an initialized provider,
        /// because it inspects the shared instance first.
        /// </summary>
        public static DataLayerInstance GetConfiguredReadOnlyInstance()
        {
            // if the override file exists, we need to get the specific record set 
            // that way we can consistently send commands to the various data access
            // instances to accomplish reporting in different ways based on the deployment
            if (!_doesOverrideFileExist.HasValue)
            {
                // The option-file result is stored in _doesOverrideFileExist, so this check does
                // not repeat on later calls.
                var fileController = new FileOptionController(FileType.UseAdoNet);
                _doesOverrideFileExist = fileController.IsFilePresent(FileLocation.AddOnFolder);
            }

            if (_doesOverrideFileExist == false)
            {
                // the default now is to create a new instance of the record set data layer
                // this way read-only instances are completely not part of the 
                // transaction that is initiated on the standard transactional instance
                return new DataLayerInstance(new B1RecordsetDataLayerProvider());
            }

            // While the shared instance has an open transaction, reads go through that same
            // instance rather than a separate provider.
            var advancedInstance = GetInstance();
            if (advancedInstance.Provider.InTransaction)
            {
                return advancedInstance;
            }

            // HANA connections get a new, uncached B1 recordset instance on each call, so the
            // connection test below is reached only for non-HANA connections.
            if (Addon.IsHanaConnection)
            {
                return new DataLayerInstance(new B1RecordsetDataLayerProvider());
            }

            // The tested choice is reused until RefreshConfiguredReadOnlyInstance clears it, so
            // the connection test runs at most once between refreshes.
            if (_instanceRecommended != null)
            {
                return _instanceRecommended;
            }

            // Gathers connection details and tries them. On success, the ADO.NET provider is built
            // from the connection string of those same details.
            var advancedInformation = DatabaseInformationController.GetDatabaseInformation();
            var testDbResponse = DatabaseInformationController.CanConnect(advancedInformation);
            // if we cannot, switch to b1 record sets
            if (testDbResponse.CanConnect)
            {
                _instanceRecommended = new DataLayerInstance(new AdoNetDataLayerProvider(advancedInformation.GetConnectionString()));
                return _instanceRecommended;
            }

            // A failed test is cached as well, so later calls keep using recordsets without
            // retrying the connection until a refresh.
            _instanceRecommended = new DataLayerInstance(new B1RecordsetDataLayerProvider());

            return _instanceRecommended;
        }

        /// <summary>
        /// Clearing both fields makes the next GetConfiguredReadOnlyInstance re-probe the option
        /// file and, when that path is reached, rerun the connection test.
        /// </summary>
        public static void RefreshConfiguredReadOnlyInstance()
        {
            _doesOverrideFileExist = null;
            _instanceRecommended = null;
        }

        #endregion

        #region Support Methods

        public static bool HasRows(string table) => GetInstance().HasRows(table);

        /// <summary>
        /// Reads and writes the timeout on the shared instance's provider. It therefore does not
        /// reach instances from GetConfiguredReadOnlyInstance that wrap their own new providers,
        /// except when that method returns the shared instance during a transaction.
        /// </summary>
        public static int CommandTimeout
        {
            get => GetInstance().Provider.CommandTimeout;
            set => GetInstance().Provider.CommandTimeout = value;
        }

        #endregion

        #region Transaction Methods

        /// <summary>
        /// Transaction calls act on the shared instance, the same one GetConfiguredReadOnlyInstance
        /// checks for an open transaction.
        /// </summary>
        public static bool InTransaction => GetInstance().InTransaction;

        public static void BeginTransaction() => GetInstance().BeginTransaction();

        public static void CommitTransaction() => GetInstance().CommitTransaction();

        public static void RollbackTransaction() => GetInstance().RollbackTransaction();

        #endregion

        #region Object Generation

        /// <summary>
        /// Static generic mirror of the instance's object generator. T must be a class implementing
        /// IB1Object with a parameterless constructor, and each call asks the shared instance for a
        /// generator.
        /// </summary>
        public static class ObjectGenerator<T>
            where T : class, IB1Object, new()
        {
            public static List<T> GetRecords() => GetInstance().ObjectGenerator<T>().GetRecords();

            public static List<T> GetRecords(string whereCondition) => GetInstance().ObjectGenerator<T>().GetRecords(whereCondition);

            public static List<T> GetRecords(string whereCondition, List<IDataLayerCommandParameter> parameters) => GetInstance().ObjectGenerator<T>().GetRecords(whereCondition, parameters);

            public static List<T> GetRecordsFromQuery(string commandText) => GetInstance().ObjectGenerator<T>().GetRecordsFromQuery(commandText);

            public static T GetRecordByKey(string primaryKeyAlias, string primaryKeyValue) => GetInstance().ObjectGenerator<T>().GetRecordByKey(primaryKeyAlias, primaryKeyValue);

            public static T GetRecordByKey(string primaryKeyAlias, int primaryKeyValue) => GetInstance().ObjectGenerator<T>().GetRecordByKey(primaryKeyAlias, primaryKeyValue);
        }

        #endregion

        #region Versioning


        /// <summary>
        /// Forwards to the shared instance, so version information is read through the provider
        /// given to Initialize.
        /// </summary>
        public static DatabaseVersionInformation GetDatabaseVersionInformation()
        {
            return GetInstance().GetDatabaseVersionInformation();
        }

        #endregion

        #region User Table

        /// <summary>
        /// Struct with only static members, used to group user-table operations that forward to the
        /// shared instance's UserTable.
        /// </summary>
        public struct UserTable
        {
            /// <summary>
            /// Returns the string produced by the instance's AddRecord; the option defaults to
            /// ManualCodeAndName.
            /// </summary>
            public static string AddRecord(IB1Object @object, UserTableAddOption option = UserTableAddOption.ManualCodeAndName) => GetInstance().UserTable.AddRecord(@object, option);

            public static void AddRecordIfItDoesNotExist(IB1Object @object) => GetInstance().UserTable.AddRecordIfItDoesNotExist(@object);

            public static void UpdateRecord(IB1Object @object) => GetInstance().UserTable.UpdateRecord(@object);

            public static void RemoveRecord(IB1Object @object) => GetInstance().UserTable.RemoveRecord(@object);
        }
        #endregion
    }
}
