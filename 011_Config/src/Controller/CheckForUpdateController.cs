/*
 * Checks whether a newer add-on version than the running assembly exists and reacts. Depending on
 * the version reported by Addon.License, it creates an UpdateForm, shows a message that the latest
 * version is running, or opens the license system URL through ExternalLauncher.
 */
using System;
using Config.LRF;
using Config.View;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.UI;

namespace Config.Controller
{
    public abstract class CheckForUpdateController
    {
        private const String UrlToLicenseSystem = "http://license.example";

        public static void CheckForUpdates(AddonData addonData)
        {
            var assemblyVersion = addonData.AssemblyVersion;

            var highestVersion = Addon.License.HighestVersionNotInBeta;
            // A null version means none is known, so the license system page is opened instead of
            // comparing.
            if (highestVersion != null)
            {
                if (highestVersion > assemblyVersion)
                {
                    // The update form is created only when the active form is not modal; otherwise
                    // nothing is shown and no message appears.
                    if (!(B1Form.ActiveForm.Modal))
                    {
                        new UpdateForm();
                    }
                }
                else
                {
                    Notification.MessageBox(
                        String.Format(Translation.CheckForUpdateRunningLatest, addonData.AddonHumanName));
                }
            }
            else
            {
                ExternalLauncher.Run(UrlToLicenseSystem);
            }
        }
    }
}
