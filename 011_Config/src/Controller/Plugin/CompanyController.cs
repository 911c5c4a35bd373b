/*
 * Caches the company's plugin records in a static list that is loaded on the first request and
 * written back by replacing the whole table. UpdatePlugins deletes every row, re-adds each given
 * plugin and clears the cache, so the next GetPlugins call reads fresh rows.
 */
using System.Collections.Generic;
using SBO.DataAccess;
using SBO.DI;
using Config.Model;

namespace Config.Controller.Plugin
{
    public class CompanyController
    {
        /// <summary>
        /// The cache is initially empty
        /// and will be set on first time asked.
        /// </summary>
        private static List<CompanyPlugin> _companyPlugins;

        public static List<CompanyPlugin> GetPlugins()
        {
            // Only the first call, or the first one after ResetCache, queries the database; later
            // calls return the same list instance.
            return _companyPlugins ?? (_companyPlugins = GetFromDatabase());
        }

        private static List<CompanyPlugin> GetFromDatabase()
        {
            return DataLayer.GetConfiguredReadOnlyInstance().ObjectGenerator<CompanyPlugin>().GetRecords();
        }

        public static void UpdatePlugins(List<CompanyPlugin> plugins)
        {
            // The delete runs first, so an empty list leaves the table empty.
            DataLayer.ExecuteCommand(string.Format("DELETE FROM [@{0}]", "BOY_PLUGINS"));

            foreach(var companyPlugin in plugins)
            {
                B1UserTable.AddOrUpdateRecord(companyPlugin);
            }

            //We need to reset the cache
            ResetCache();
        }

        public static void ResetCache()
        {
            _companyPlugins = null;
        }
    }
}
