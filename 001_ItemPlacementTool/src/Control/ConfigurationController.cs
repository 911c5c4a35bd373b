/*
 * Keeps the configurations read from the database in a static cache that GetConfigurations fills
 * on first use and Refresh reloads, so code that changes stored configurations has to call Refresh
 * before the cache shows the change. GetNumberOfTheSameConfigurations reads fresh records on each
 * call instead of the cache.
 */
using System.Linq;
using ItemPlacementTool.Model;
using SBO.DataAccess;
using Shared.Control;

namespace ItemPlacementTool.Control
{
    public static class ConfigurationController
    {
        private static IptConfigurationCollection _cachedConfigurations;

        public static IptConfigurationCollection GetConfigurations()
        {
            // The load runs only while the field is null; an empty collection, once loaded, stays
            // cached.
            return _cachedConfigurations ?? (_cachedConfigurations = GetDataFromDatabase());
        }

        public static void Refresh()
        {
            _cachedConfigurations = GetDataFromDatabase();
        }

        public static string GetNextCode()
        {
            return SuggestNewMasterDataUdoController.GetNextCode("BOY_IPT", "IPT-", null);
        }

        /// <summary>
        /// How many stored configurations of the form type are for all users (no user list).
        /// </summary>
        public static int GetNumberOfTheSameConfigurations(string formType)
        {
            return GetDataFromDatabase().Count(c => c.FormType == formType && string.IsNullOrEmpty(c.Users));
        }

        private static IptConfigurationCollection GetDataFromDatabase()
        {
            return new IptConfigurationCollection(DataLayer.GetConfiguredReadOnlyInstance().ObjectGenerator<IptConfiguration>().GetRecords());
        }
    }
}
