/*
 * Deletes each file directly inside the user's cached data folder, leaving subfolders untouched,
 * and then logs that the reset ran.
 */
using System.IO;
using SBO.AddonLogic;
using SBO.Logging;

namespace Config.Controller
{
    public static class ResetXmlController
    {
        public static void ResetXml()
        {
            foreach (var file in Directory.GetFiles(Addon.AddonData.GetUserCachedDataFolder()))
            {
                File.Delete(file);
            }
            Log.WriteDefaultLogEntry("XML reset executed by user", LogEntryType.Message);
        }
    }
}
