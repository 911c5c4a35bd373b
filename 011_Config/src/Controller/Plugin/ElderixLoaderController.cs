/*
 * Turns the plugins stored in the plugin database into running code for the current company and
 * user. Both public methods walk every stored plugin and skip those not listed in the company's
 * plugin records. They also skip plugins that fail the user filter or the type check, which needs
 * the Elderix flag and the plugin's files on disk. Plugins that pass the version check are loaded
 * in-process: each DLL named for the plugin is loaded from its folder, and a matching type is
 * instantiated into an activated SubModule. Plugins that fail the version check are instead
 * started as separate processes from the first executable in their folder.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SBO.AddonLogic;
using SBO.Enviroment;
using Config.Model;
using SBO.UI;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Config.LRF;
using Shared.Control;

namespace Config.Controller.Plugin
{
    public class ElderixLoaderController
    {
        public static List<SubModule> InitializeElderixPlugins(AddonData addonData,List<CompanyPlugin> companyPlugins)
        {
            var plugins = new List<SubModule>();

            foreach(var plugin in VelreVikDatabaseController.GetAllPlugins())
            {
                // Matched by identifier; if the company list holds duplicates, only the first
                // matching record is used for the user filter.
                var companyPlugin = companyPlugins.FirstOrDefault(x => x.PluginIdentifier == plugin.Identifier);

                if (companyPlugin == null )
                    continue;

                // The three checks mirror those in StartUnsupportedElderixPlugins except
                // compatibility, so each plugin is either loaded here or launched there, never
                // both.
                if( PluginHelperController.IsPluginCompatiable(plugin) == false || 
                    ShouldRunForThisUser(companyPlugin) == false || 
                    ShouldRunPlugin(plugin) == false)
                    continue;

                // Every listed DLL is loaded before any instance is created, so all of a plugin's
                // assemblies are in memory when the module types are searched.
                var dllsPath = LoaderHelperController.GetPluginsToLoad(plugin);
                var assemblies = new List<Assembly>();

                foreach (var dllPath in dllsPath)
                {
                    var currentPath = PluginHelperController.GetDllPath(plugin, dllPath);

                    assemblies.Add(Assembly.LoadFrom(currentPath));
                }

                foreach (var assembly in assemblies)
                {
                    // Each assembly gives at most one module, and assemblies without a matching
                    // type are skipped. A plugin with several qualifying DLLs therefore adds
                    // several SubModules under the same identifier.
                    var instance = GetElderixPluginInstance(addonData, assembly);

                    if (instance == null)
                        continue;

                    var subModule = new SubModule(plugin.Identifier, instance);
                    // Flags the module as a plugin and as already activated before it is handed
                    // back to the caller.
                    subModule.IsPlugin = true;
                    subModule.Activated = true;

                    plugins.Add(subModule);
                }

            }

            return plugins;
        }

        public static List<Process> StartUnsupportedElderixPlugins(AddonData addonData, List<CompanyPlugin> companyPlugins)
        {
            var startedPlugins = new List<Process>();

            foreach (var plugin in VelreVikDatabaseController.GetAllPlugins())
            {
                var companyPlugin = companyPlugins.FirstOrDefault(x => x.PluginIdentifier == plugin.Identifier);

                if (companyPlugin == null)
                    continue;

                var compatiable = PluginHelperController.IsPluginCompatiable(plugin);
                var userFilter = ShouldRunForThisUser(companyPlugin);
                var typeFilter = ShouldRunPlugin(plugin);

                // Only incompatible plugins that pass both filters get here; a compatible plugin
                // is left to InitializeElderixPlugins.
                if (compatiable || !userFilter || !typeFilter)
                    continue;

                // LaunchElderixPlugin returns null when no executable is found, and that null is
                // added too, so the returned list can hold null entries.
                startedPlugins.Add(LaunchElderixPlugin(plugin));
            }

            return startedPlugins;
        }

        private static bool ShouldRunPlugin(DatabasePlugin plugin)
        {
            // Both conditions are needed: the plugin must carry the Elderix flag and
            // LoaderHelperController must find its files.
            return plugin.IsElderixPlugin && LoaderHelperController.CheckPluginExist(plugin);
        }

        private static bool ShouldRunForThisUser(CompanyPlugin plugin)
        {
            // Decided from the current user's name together with the users and user settings
            // stored on the company record.
            return UserController.IsRelevantForUser(UserInformation.CurrentUser.Username, plugin.Users, plugin.UserSettings);
        }

        /// <summary>
        /// Starts the first exe file found in the plugin folder
        /// </summary>
        /// <param name="plugin"></param>
        /// <returns></returns>
        private static Process LaunchElderixPlugin(DatabasePlugin plugin)
        {
            // Only the plugin folder itself is searched; executables in subfolders are not found.
            var exeFiles =  Directory.GetFiles(PluginHelperController.GetPluginFolder(plugin), "*.exe", SearchOption.TopDirectoryOnly);

            //We have no exe files
            if (exeFiles.Count() == 0)
            {
                // Shows the translated error with the plugin name in the status bar instead of
                // throwing.
                Notification.StatusbarError(Translation.CouldNotStartExeFileForIncompatiblePluginAsNoExFileWhereFound, plugin.Name);

                return null;
            }

            // Starts the first path in the order GetFiles returned it, passing the fixed argument
            // string with the running application's AppId appended.
            return Process.Start(exeFiles[0], "0030002C0030002C00530041005000420044005F00440061007400650076002C0050004 AppID:" + Connection.SboApplication.AppId);
        }

        /// <summary>
        /// Gets the correct inherited instance using Reflections
        /// </summary>
        /// <param name="addonData"></param>
        /// <param name="assembly"></param>
        /// <returns></returns>
        private static IModule GetElderixPluginInstance(AddonData addonData, Assembly assembly)
        {
            try
            {
                // Types are checked in the order GetTypes returns them, and the first match wins.
                foreach (var classType in assembly.GetTypes())
                {
                    // Direct subclasses of the adapter are created only when they are not
                    // abstract.
                    if (!classType.IsAbstract && classType.BaseType != null && classType.BaseType.FullName == "SBO.AddonLogic.ModuleAdapter")
                        return (IModule)Activator.CreateInstance(classType, addonData);

                    if (classType.IsAbstract)
                        continue;

                    // The interface is matched by its full name string. The type needs a
                    // constructor that takes AddonData; otherwise CreateInstance throws and the
                    // catch below returns null.
                    if (classType.GetInterfaces().Any(@interface => @interface.FullName == "SBO.AddonLogic.IModule"))
                        return (IModule)Activator.CreateInstance(classType, addonData);
                }
            }
            catch
            {
                //There was no assembly in the selected file
            }
  
            // Reached when no type matched or when loading types or creating the instance threw.
            return null;
        }
    }
}
