/*
 * Builds the list of partner plugin instances to run, each paired with its database identifier. A
 * database plugin qualifies only when it matches the process bitness, has a company entry and is
 * relevant for the current user. Its dlls must also be present, and
 * LoaderHelperController.CheckPluginExist may re-extract them to make it so. Finally it must pass
 * PluginHelperController.IsPluginCompatiable, and an incompatible one only produces a message box.
 * All dlls of a plugin are loaded first, then GetPartnerPluginInstance yields at most one instance
 * per assembly, which receives the plugin folder and the current UI and DI connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Elderix.Plugin;
using Config.LRF;
using Config.Model;
using SBO.Enviroment;
using SBO.Logging;
using SBO.UI;

namespace Config.Controller.Plugin
{
    /// <summary>
    /// Loads partner plugins only. Plugins flagged as Elderix plugins are never instantiated here.
    /// </summary>
    public class PartnerLoaderController
    {
        public static List<KeyValuePair<string, IPlugin>> InitializePartnerPlugins(List<CompanyPlugin> companyPlugins)
        {
            List<KeyValuePair<string, IPlugin>> result = new List<KeyValuePair<string, IPlugin>>();

            var databasePlugins = VelreVikDatabaseController.GetAllPlugins();

            foreach (var plugin in databasePlugins)
            {
                if (AddonProcess.Is64BitProcess && !plugin.Is64BitPlugin)
                {
                    Log.WriteDefaultLogEntry("Not starting: " + plugin.Identifier + " as it is a 32bit plugin and we are running in 64bit");
                    continue;
                }

                if (!AddonProcess.Is64BitProcess && plugin.Is64BitPlugin)
                {
                    Log.WriteDefaultLogEntry("Not starting: " + plugin.Identifier + " as it is a 64bit plugin and we are running in 32bit");
                    continue;
                }

                // The lambda below runs at once inside FirstOrDefault, so this copy and the loop
                // variable give the same match.
                var plu = plugin;
                // With duplicate company entries for one identifier, the first one decides.
                var companyPlugin = companyPlugins.FirstOrDefault(x => x.PluginIdentifier == plu.Identifier);

                if (companyPlugin != null)
                {
                    if (ShouldRunForThisUser(companyPlugin))
                    {
                        // Short-circuit order matters: Elderix plugins never reach
                        // CheckPluginExist, so they are neither re-extracted nor reported missing
                        // from here.
                        if (!plugin.IsElderixPlugin && companyPlugin != null && LoaderHelperController.CheckPluginExist(plugin))
                        {
                            // Ok, we have a partnerplugin and it should be started. But first check if it is compatable
                            if (PluginHelperController.IsPluginCompatiable(plugin))
                            {
                                // It is compatable! Lets load the plugin..
                                var plugins = LoaderHelperController.GetPluginsToLoad(plugin);

                                // Every dll is loaded before any instance is created; a failing
                                // Assembly.LoadFrom is not caught and ends the whole method with
                                // an exception.
                                var assemblies = new List<Assembly>();

                                // Build an assembly for each dll in this plugin
                                foreach (var dll in plugins)
                                {
                                    var dllPath = PluginHelperController.GetDllPath(plugin, dll);

                                    assemblies.Add(Assembly.LoadFrom(dllPath));
                                }

                                // Try creating plugin instances
                                foreach (var assembly in assemblies)
                                {
                                    IPlugin pluginInterface = GetPartnerPluginInstance(assembly);

                                    if (pluginInterface != null)
                                    {
                                        // IT IS A PLUGIN
                                        pluginInterface.PluginPath = PluginHelperController.GetPluginFolder(plugin);
                                        // These properties are assigned after construction, so
                                        // they are not yet set while the plugin's constructor
                                        // runs.
                                        pluginInterface.SboApplication = SBO.UI.Connection.SboApplication;
                                        pluginInterface.SboCompany = SBO.DI.Connection.SboCompany;
                                        // A plugin whose several dlls each hold a qualifying type
                                        // adds several entries under the same identifier.
                                        result.Add(new KeyValuePair<string, IPlugin>(plugin.Identifier, pluginInterface));
                                    }
                                }
                            }
                            else
                            {
                                Notification.MessageBox(string.Format(Translation.CouldNotStartAsItIsNotCompatiableWitThisVersionOfVersionRequiredVersion, plugin.Name, plugin.ParentMinVersion, ConfigurationController.GetConfiguration().Version, SBO.AddonLogic.Addon.AddonData.AddonHumanName));
                            }
                        }
                    }
                }
            }

            return result;
        }

        private static bool ShouldRunForThisUser(CompanyPlugin plugin)
        {
            // Relevance comes from the current username checked against the entry's Users and
            // UserSettings values.
            return Shared.Control.UserController.IsRelevantForUser(UserInformation.CurrentUser.Username, plugin.Users, plugin.UserSettings);
        }

        private static IPlugin GetPartnerPluginInstance(Assembly assembly)
        {
            // Types are examined in the order GetTypes returns them, and the first match wins.
            // GetTypes throws when some types of the assembly cannot be loaded.
            foreach (var type in assembly.GetTypes())
            {
                // Only the direct base type is compared, by full name; any other class falls
                // through to the interface test.
                if (!type.IsAbstract && type.BaseType != null && type.BaseType.FullName == "Elderix.Plugin.PluginAdapter" && typeof(IPlugin).IsAssignableFrom(type))
                {
                    // Creating by type name needs a public parameterless constructor.
                    return (IPlugin)assembly.CreateInstance(type.FullName);
                }
                
                if (type.IsAbstract == false)
                {
                    // Interfaces are compared by full name and the type must also be assignable to
                    // IPlugin. A plugin built against a separately loaded copy of the plugin assembly
                    // cannot be cast and is skipped.
                    if (type.GetInterfaces().Any(@interface => @interface.FullName == typeof(IPlugin).FullName) && typeof(IPlugin).IsAssignableFrom(type))
                    {
                        return (IPlugin)assembly.CreateInstance(type.FullName);
                    }
                }
            }

            // Null when no type qualifies; the caller then adds nothing for this assembly.
            return null;
        }
    }
}
