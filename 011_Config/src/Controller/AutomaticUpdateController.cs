/*
 * Decides whether to show the current user an update notice, and records a user's choice to skip a
 * version. CheckForUpdates compares the running assembly version with the license's highest
 * non-beta version. ShowForVersion then drops versions this user has excluded and users who are
 * not selected in the configuration. Only when every check passes and the active form is not modal
 * is an UpdateForm constructed. AddExcludedVersion writes the (user, version) pair that
 * ShowForVersion later matches. Both sides use Version.ToString() text, so they must keep the same
 * format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using SBO.DI;
using SBO.Enviroment;
using SBO.Logging;
using SBOLicense;
using SBO.UI;
using Config.Model;
using Config.View;
using Shared.Control;

namespace Config.Controller
{
    internal static class AutomaticUpdateController
    {
        public static void CheckForUpdates(AddonData addonData)
        {
            // Any exception is logged and swallowed, so a failed update check never reaches the
            // caller. This covers the license, the configuration lookup and form creation.
            try
            {
                Version currentVersion = addonData.AssemblyVersion;
                if (Addon.License != null)
                {
                    Version highestVersionNotInBeta = Addon.License.HighestVersionNotInBeta;
                    if (highestVersionNotInBeta != null && highestVersionNotInBeta > currentVersion && ShowForVersion(highestVersionNotInBeta) && !SBO.UI.B1Form.ActiveForm.Modal)
                    {
                        // Constructing the form is the whole action; the instance is not kept.
                        new UpdateForm();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry("Could not show Updatenotification window: " + ex, LogEntryType.Error);
            }
        }

        public static void AddExcludedVersion()
        {
            string currentUser = UserInformation.CurrentUser.Username;
            // The version is stored as its ToString text so that it can match the string
            // comparison in ShowForVersion.
            string highestVersionAsString = Addon.License.HighestVersionNotInBeta.ToString();

            B1UserTable.AddRecordWithGuidAsCode(new ExcludedVersion(currentUser, highestVersionAsString), true);
        }

        private static bool ShowForVersion(Version version)
        {
            string user = UserInformation.CurrentUser.Username;
            if (GetAllExcludedVersions().Any(excludedVersion => excludedVersion.Username == user && excludedVersion.Version == version.ToString()))
            {
                return false;
            }

            Configuration configuration = ConfigurationController.GetConfiguration();
            // An empty user list means nobody is notified. Otherwise UserController decides from
            // the list and the stored settings.
            if (string.IsNullOrEmpty(configuration.AutomaticUpdateUsers) ||
                UserController.IsRelevantForUser(user, configuration.AutomaticUpdateUsers, configuration.AutomaticUpdateUserSettings) == false)
            {
                return false;
            }

            return true;
        }

        private static IEnumerable<ExcludedVersion> GetAllExcludedVersions()
        {
            // Loads every excluded-version record for all users; filtering happens in memory in
            // ShowForVersion.
            return DataLayer.GetConfiguredReadOnlyInstance().ObjectGenerator<ExcludedVersion>().GetRecords();
        }
    }
}
