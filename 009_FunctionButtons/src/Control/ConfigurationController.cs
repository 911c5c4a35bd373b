/*
 * Keeps an in-memory list of function button configurations and answers lookups against it for a
 * given form type and user. The list is loaded from the database on first use and replaced only by
 * Refresh. Lookups consider only active configurations that UserController deems relevant to the
 * user, and the first match in load order wins. The duplicate count goes to the database directly
 * instead of the cache.
 */
using System.Collections.Generic;
using FunctionButtons.Model;
using SBO.DataAccess;
using SBO.DI;
using SBO.Businesslogic;
using FunctionButtons.LRF;
using Shared.Control;
using System.Linq;

namespace FunctionButtons.Control
{
    public static class ConfigurationController
    {
        /// <summary>
        /// Null until the first GetConfigurations or Refresh call; every lookup in this class reads
        /// this shared list.
        /// </summary>
        private static List<Configuration> _cachedConfigurations;

        public static List<Configuration> GetConfigurations()
        {
            // The null-coalescing assignment loads the data once, and later calls return the same
            // list, so database changes stay unseen until Refresh.
            return _cachedConfigurations ?? (_cachedConfigurations = GetDataFromDatabase());
        }

        private static List<Configuration> GetDataFromDatabase()
        {
            return DataLayer.GetConfiguredReadOnlyInstance().ObjectGenerator<Configuration>().GetRecords();
        }


        public static List<string> GetUsedFormTypes(string user)
        {
            var configurations = GetConfigurations();
            var toReturn = new List<string>();
            // Where runs lazily inside the foreach, so the Contains check sees form types already
            // added; two relevant active configurations for form type X give X once.
            foreach (Configuration configuration in configurations.Where(configuration => configuration.Active && !toReturn.Contains(configuration.FormType) && UserController.IsRelevantForUser(user, configuration.Users, configuration.UserSettings)))
            {
                toReturn.Add(configuration.FormType);
            }
            return toReturn;
        }


        public static Configuration GetConfigByFromType(string formType, string user)
        {
            // Several configurations may match; only the first in cache order is used.
            return GetConfigurations().FirstOrDefault(configuration => configuration.Active && configuration.FormType == formType && UserController.IsRelevantForUser(user, configuration.Users, configuration.UserSettings));
        }


        public static ConfigurationButton GetButton(string uid, string formTypeEx, string user)
        {
            Configuration config = GetConfigByFromType(formTypeEx, user);
            if (config == null) return null;

            for (int i = 0; i < config.Buttons.Count; i++)
            {
                if (config.Buttons[i].ButtonUid == uid)
                {
                    return config.Buttons[i];
                }
            }
            return null;
        }

        public static ValidationResult ValidateConfiguration(Configuration configuration)
        {
            var toReturn = new ValidationResult();

            if (configuration.FormType == string.Empty)
            {
                toReturn.Add(new ValidationResultEntry(Translation.NoFormtypeWasProvidedInTheConfiguration));
            }
            if (configuration.Buttons.Any(x => string.IsNullOrEmpty(x.ButtonUid)))
            {
                toReturn.Add(new ValidationResultEntry(Translation.OneOrMoreLinesIsMissingAnItemUid));
            }
            // Lines with function code "036" must carry a universal function code, and lines with
            // "042" a multi button code.
            if (configuration.Buttons.Any(x => x.Function == "036" && string.IsNullOrEmpty(x.UniversalFunction)))
            {
                toReturn.Add(new ValidationResultEntry(Translation.MissingUfCode));
            }
            if (configuration.Buttons.Any(x => x.Function == "042" && string.IsNullOrEmpty(x.MultiButton)))
            {
                toReturn.Add(new ValidationResultEntry("One or more lines marked as Multi Button but is missing a Multi Button Code"));
            }
            return toReturn;
        }

        public static void Refresh()
        {
            _cachedConfigurations = GetDataFromDatabase();
        }

        public static string GetNextCode()
        {
            return SuggestNewMasterDataUdoController.GetNextCode("BOY_BUTTONS_EX", "FB-", null);
        }

        /// <summary>
        /// Counts the rows for the same form type whose user field is empty or null, read straight
        /// from the table instead of the cache.
        /// </summary>
        public static int GetNumberOfTheSameConfigurations(Configuration configuration)
        {
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(string.Format("SELECT COUNT(*) FROM [@{0}] WHERE U_{1}='{2}' AND (U_{3} LIKE '' OR U_{4} IS NULL)", "BOY_BUTTONS_EX", "BOY_FTEX", EscapeSql(configuration.FormType), "BOY_USR", "BOY_USR"));
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside its SQL string literal: O'Neil becomes
        /// O''Neil, and null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

}
