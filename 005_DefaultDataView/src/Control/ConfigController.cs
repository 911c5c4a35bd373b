using SBO.DataAccess;

namespace DefaultData.Control
{
    using DefaultData.Model;

    /// <summary>
    /// Reads and writes the default data row "Setup".
    /// </summary>
    public static class ConfigController
    {
        /// <summary>
        /// The stored defaults; the row is made (empty) when it is missing.
        /// </summary>
        public static Config GetConfiguration()
        {
            DataLayer.UserTable.AddRecordIfItDoesNotExist(new Config());
            return DataLayer.ObjectGenerator<Config>.GetRecordByKey("Code", Config.SetupCode) ?? new Config();
        }

        /// <summary>
        /// Saves the defaults as the "Setup" row.
        /// </summary>
        public static void UpdateConfiguration(Config config)
        {
            config.Code = Config.SetupCode;
            config.Name = Config.SetupCode;
            DataLayer.UserTable.UpdateRecord(config);
        }
    }
}
