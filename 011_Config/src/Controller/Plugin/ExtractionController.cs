/*
 * Keeps each plugin's extracted folder in the user folder matched to the package stored in the
 * database. CheckPlugin extracts when the folder is missing. It repairs through FixCorruptPlugin
 * when the registration xml cannot be read. It re-extracts when the local registration version
 * differs from the database version, but only after CheckForFileLockAndUnlock frees the first dll.
 * That check probes through GetProcessesLockingDll, waits for other processes whose main module is
 * named after the addon's ProductIdentifier, and offers to end them. Every extraction path then
 * calls ResetXmlController.ResetXml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config.LRF;
using System.Threading;
using System.Diagnostics;
using SBO.UI;

namespace Config.Controller.Plugin
{
    public class ExtractionController
    {
        public static void CheckPlugin(Model.DatabasePlugin dbPlugin)
        {
            if (System.IO.Directory.Exists(PluginHelperController.GetPluginFolder(dbPlugin)) == false)
            {
                //plugin doesnt exist. Extract it!
                SBO.UI.Notification.StatusbarWarning(Translation.ExtractingToUserFolder, dbPlugin.Name);

                PluginZipController.ExtractPluginToUserFolder(dbPlugin.Identifier, VelreVikDatabaseController.GetBinaryFromPluginIdentifier(dbPlugin.Identifier));

                // Set the xml to default again!
                ResetXmlController.ResetXml();
            }
            else
            {
                var registrationXml = PluginHelperController.GetRegistrationXml(dbPlugin);

                if (registrationXml != null)
                {
                    if (dbPlugin.Version != new Version(registrationXml.PluginVersion))
                    {
                        // False only when the user declines to close a locking process, so the old
                        // files stay and nothing is extracted.
                        var result = CheckForFileLockAndUnlock(dbPlugin);

                        if (result)
                        {
                            SBO.UI.Notification.StatusbarWarning(Translation.ANewerVersionOfIsInTheDatabaseUpdatingLocalVersionToMatchDatabaseVersion, dbPlugin.Name);
                            PluginZipController.ExtractPluginToUserFolder(dbPlugin.Identifier, VelreVikDatabaseController.GetBinaryFromPluginIdentifier(dbPlugin.Identifier));

                            // Set the xml to default again!
                            ResetXmlController.ResetXml();
                        }
                    }
                }
                else
                {
                    FixCorruptPlugin(dbPlugin);
                }
            }
        }

        public static void FixCorruptPlugin(Model.DatabasePlugin dbPlugin)
        {
            SBO.UI.Notification.StatusbarWarning(Translation.APluginIsCorruptExtractingANewVersion, dbPlugin.Name);
            PluginZipController.ExtractPluginToUserFolder(dbPlugin.Identifier, VelreVikDatabaseController.GetBinaryFromPluginIdentifier(dbPlugin.Identifier));

            // Set the xml to default again!
            ResetXmlController.ResetXml();
        }

        private static bool CheckForFileLockAndUnlock(Model.DatabasePlugin dbPlugin)
        {
            // Only the first dll path is probed; with no dlls the method returns true without
            // checking anything.
            string dllPath = PluginHelperController.GetDllsPath(dbPlugin).FirstOrDefault();

            if (dllPath != null)
            {
                string cancelMessage = string.Format(Translation.CannotUpgradeThisMayCauseCorruptedDataAsYouAreNotRunningTheNewestVersionOfThePlugin, dbPlugin.Name);

                // Each probe is itself a delete attempt, so this allows up to ten one-second
                // pauses and stops early once a delete succeeds.
                if (GetProcessesLockingDll(dllPath).Count != 0)
                {
                    // Give it 10 seconds, if it is a restart in progress..
                    for (int i = 0; GetProcessesLockingDll(dllPath).Count != 0 && i != 10; i++)
                    {
                        Thread.Sleep(1000);
                    }
                }

                foreach (Process proc in GetProcessesLockingDll(dllPath))
                {
                    if (Notification.Prompt(string.Format(Translation.ExeIsLockingCannotUpgradeWhileFilesAreLockedCloseTheProcessAndContinueUpgrading, proc.ProcessName, dbPlugin.Dlls, dbPlugin.Name)))
                    {
                        try
                        {
                            // Kill, the five-second pause and the delete share one catch, so a
                            // process that cannot be ended or a dll still locked passes on
                            // silently.
                            proc.Kill();
                            Thread.Sleep(5000);
                            System.IO.File.Delete(dllPath);
                        }
                        catch
                        {
                            //do nothing here, we try all sortsa stuff
                        }
                    }
                    else
                    {
                        Notification.MessageBox(cancelMessage);
                        // Declining for any one process cancels the whole upgrade, even after
                        // earlier processes were already ended.
                        return false;
                    }
                }

                // A dll that survived is reported, yet the method still returns true, so
                // CheckPlugin goes on to extract.
                if (System.IO.File.Exists(dllPath))
                {
                    Notification.MessageBox(Translation.CouldNotUnlockTheFiles, cancelMessage);
                }
            }

            return true;
        }

        /// <summary>
        /// Detects a lock by trying to delete the dll: a successful delete returns an empty list
        /// with the file already removed, and any exception leads to a scan of all running
        /// processes.
        /// </summary>
        private static List<Process> GetProcessesLockingDll(string dllPath)
        {
            List<Process> result = new List<Process>();

            try
            {
                System.IO.File.Delete(dllPath);
            }
            catch
            {
                Process[] processes = Process.GetProcesses();
                int ourId = Process.GetCurrentProcess().Id;

                foreach (Process process in processes)
                {
                    // Reading MainModule throws for processes that cannot be inspected; the empty
                    // catch skips those.
                    try
                    {
                        //try and find our process
                        if (process.MainModule.ModuleName == SBO.AddonLogic.Addon.AddonData.ProductIdentifier + ".exe" && process.Id != ourId) //filter our selfs
                        {
                            result.Add(process);
                        }
                    }
                    catch
                    {

                    }
                }
            }

            return result;
        }
    }
}
