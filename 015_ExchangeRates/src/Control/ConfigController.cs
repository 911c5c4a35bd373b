using SBO;
using SBO.DataAccess;
using SBO.DI;

namespace ExchangeRates.Control
{
    using Model;

    public static class ConfigController
    {
        public const string SetupCode = "Setup";

        /// <summary>
        /// The configuration (Code "Setup"). The first call makes the row with the fields'
        /// defaults, so the localization's default source applies.
        /// </summary>
        public static Config GetConfiguration()
        {
            var config = DataLayer.ObjectGenerator<Config>.GetRecordByKey("\"Code\"", SetupCode);
            if (config != null)
                return config;

            var cmd = new B1RecordsetCommand("INSERT INTO \"@" + Constants.ConfigurationTableName + "\" (\"Code\", \"Name\") VALUES (@Code, @Code)", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Code", SetupCode);
            cmd.Execute();
            return DataLayer.ObjectGenerator<Config>.GetRecordByKey("\"Code\"", SetupCode);
        }

        public static void UpdateConfiguration(Config config)
        {
            DataLayer.UserTable.UpdateRecord(config);
        }
    }
}
