using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;

namespace Tests
{
    /// <summary>
    /// Starts the add-on once per test run, with no module, so that the framework's connections
    /// and data layer are up for tests that use them directly.
    /// </summary>
    public static class Host
    {
        private static bool _started;

        public static void Connect()
        {
            if (_started)
                return;
            Start.Run(addonData => new AddonModules(), "quit");
            _started = true;
        }

        /// <summary>
        /// The first value the SQL selects, as stored.
        /// </summary>
        public static string Value(string sql)
        {
            Connect();
            return DataLayer.GetValueAsString(sql, QueryParsingOptions.NoConversion);
        }
    }
}
