using B1Print.Model;
using SBO.DataAccess;
using SBO.DI;

namespace B1Print.Control
{
    /// <summary>
    /// Reads and writes the base configuration, the row "Setup" of @BOY_85_BASECONFIG.
    /// </summary>
    public static class BaseConfigurationController
    {
        public const string SetupCode = "Setup";

        /// <summary>
        /// The base configuration; the first call makes its row with the fields' defaults.
        /// </summary>
        public static BaseConfiguration GetBaseConfiguration()
        {
            var configuration = DataLayer.ObjectGenerator<BaseConfiguration>.GetRecordByKey("\"Code\"", SetupCode);
            if (configuration != null)
                return configuration;

            var cmd = new B1RecordsetCommand("INSERT INTO \"@" + Tables.BaseConfiguration + "\" (\"Code\", \"Name\") VALUES (@Code, @Code)", SBO.QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Code", SetupCode);
            cmd.Execute();
            return DataLayer.ObjectGenerator<BaseConfiguration>.GetRecordByKey("\"Code\"", SetupCode);
        }

        public static void UpdateBaseConfiguration(BaseConfiguration configuration)
        {
            DataLayer.UserTable.UpdateRecord(configuration);
        }
    }
}
