using SBO.DataAccess;
using Toolbox.Model;

namespace Toolbox.Control
{
    /// <summary>
    /// Reads and writes the toolbox configuration row.
    /// </summary>
    public static class ConfigController
    {
        /// <summary>
        /// The stored configuration; every function off when the row is missing.
        /// </summary>
        public static Config GetConfiguration()
        {
            return DataLayer.ObjectGenerator<Config>.GetRecordByKey("Code", Config.SetupCode) ?? new Config();
        }

        /// <summary>
        /// Adds the configuration row (all functions off) when it is missing.
        /// </summary>
        public static void CreateDefaultConfiguration()
        {
            DataLayer.UserTable.AddRecordIfItDoesNotExist(new Config());
        }

        /// <summary>
        /// Saves the configuration as the "Setup" row.
        /// </summary>
        public static void UpdateConfiguration(Config config)
        {
            config.Code = Config.SetupCode;
            config.Name = Config.SetupCode;
            DataLayer.UserTable.UpdateRecord(config);
        }
    }
}
