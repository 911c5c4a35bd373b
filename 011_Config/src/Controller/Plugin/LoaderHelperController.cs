/*
 * Prepares plugin folders before loading and checks that their files exist.
 * PreparePluginLoadingAndDoCleanup first deletes user-folder plugin directories whose name matches
 * no database identifier. It then runs ExtractionController.CheckPlugin for each database plugin
 * that the company list names and whose bitness matches the running process. CheckPluginExist and
 * GetPluginsToLoad both split the Dlls field on semicolons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config.Model;
using SBO.Enviroment;
using SBO.Logging;
using SBO.UI;

namespace Config.Controller.Plugin
{
    public class LoaderHelperController
    {
        public static void PreparePluginLoadingAndDoCleanup(List<CompanyPlugin> companyPlugins)
        {
            var databasePlugins = VelreVikDatabaseController.GetAllPlugins();
            // Cleanup keys on the database list, not the company list, so a folder for a plugin
            // still in the database but not assigned to this company is kept.
            CleanupDeativatedPluginFolders(databasePlugins);
            foreach (var plugin in databasePlugins)
            {
                if (companyPlugins.Any(x => x.PluginIdentifier == plugin.Identifier))
                {
                    // Bitness must match in both directions; a mismatched plugin is only logged,
                    // never extracted.
                    if (AddonProcess.Is64BitProcess && !plugin.Is64BitPlugin)
                    {
                        Log.WriteDefaultLogEntry("Not extracting: " + plugin.Identifier + " as it is a 32bit plugin and we are running in 64bit");
                        continue;
                    }

                    if (!AddonProcess.Is64BitProcess && plugin.Is64BitPlugin)
                    {
                        Log.WriteDefaultLogEntry("Not extracting: " + plugin.Identifier + " as it is a 64bit plugin and we are running in 32bit");
                        continue;
                    }

                    ExtractionController.CheckPlugin(plugin);
                }
            }
        }

        public static IEnumerable<string> GetPluginsToLoad(DatabasePlugin plugin)
        {
            // Empty entries are dropped, so "A.dll;;B.dll;" yields A.dll and B.dll.
            return plugin.Dlls.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static bool CheckPluginExist(DatabasePlugin plugin)
        {
            // An empty Dlls value gives no entries and the method returns true.
            foreach (var dll in plugin.Dlls.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The first missing dll re-extracts the whole plugin, and the remaining dlls are
                // then checked against that fresh copy.
                if (!System.IO.File.Exists(PluginHelperController.GetDllPath(plugin, dll)))
                {
                    // Fix the plugin, maybe it doesnt exist, maybe its corrupted, who cares, replace it!
                    ExtractionController.FixCorruptPlugin(plugin);

                    // We are still in a bad state, plugin will not load..
                    if (!System.IO.File.Exists(PluginHelperController.GetDllPath(plugin, dll)))
                    {
                        Notification.MessageBox(string.Format(LRF.Translation.CouldNotFindCannotStartPlugin, dll, plugin.Name));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>   Removes the plugins that are not activated anymore.. </summary>
        /// <param name="databasePlugins">  The database plugins. </param>
        public static void CleanupDeativatedPluginFolders(List<DatabasePlugin> databasePlugins)
        {
            var pluginPath = string.Format(@"{0}{1}", SBO.AddonLogic.Addon.AddonData.GetUserFolder(), @"\Plugins\");

            if (System.IO.Directory.Exists(pluginPath))
            {
                // Only top-level folders are inspected, and names are compared to identifiers with
                // case-sensitive string equality, so a folder differing only in case is deleted.
                foreach (var directory in System.IO.Directory.GetDirectories(pluginPath, "*", System.IO.SearchOption.TopDirectoryOnly))
                {
                    var directoryName = System.IO.Path.GetFileName(directory);

                    if (databasePlugins.Any(x => x.Identifier == directoryName) == false)
                    {
                        try
                        {
                            // A folder that cannot be deleted, for example with files in use, is
                            // left for a later run.
                            System.IO.Directory.Delete(directory, true);
                        }
                        catch
                        {
                            //we do not care
                        }
                    }
                }
            }
        }
    }
}
