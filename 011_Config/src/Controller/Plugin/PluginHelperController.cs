/*
 * Builds the file-system locations of installed plugins and checks a plugin against the running
 * configuration's version. Every path is the user folder, then "\Plugins\", then the plugin
 * identifier. For example, identifier "P1" and DLL "A.dll" give "<user folder>\Plugins\P1\A.dll",
 * and the registration file sits in that same folder.
 */
using System.Collections.Generic;
using System.Linq;
using SBO.AddonLogic;
using Config.Model;

namespace Config.Controller.Plugin
{
    public class PluginHelperController
    {
        #region Methods

        public static string GetDllPath(DatabasePlugin databasePlugin, string dllName)
        {
            return string.Format("{0}\\Plugins\\{1}\\{2}",
                        Addon.AddonData.GetUserFolder(),
                        databasePlugin.Identifier,
                        dllName);
        }

        public static List<string> GetDllsPath(DatabasePlugin databasePlugin)
        {
            // Splits on ';' and drops empty entries, so "A.dll;;B.dll;" gives two full paths.
            return databasePlugin.Dlls.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).Select(dllName => GetDllPath(databasePlugin, dllName)).ToList();
        }

        public static string GetPluginFolder(DatabasePlugin databasePlugin)
        {
            return string.Format("{0}\\Plugins\\{1}",
                        Addon.AddonData.GetUserFolder(),
                        databasePlugin.Identifier);
        }

        public static string GetPluginFolder(string pluginIdentifier)
        {
            return string.Format("{0}\\Plugins\\{1}",
                        Addon.AddonData.GetUserFolder(),
                        pluginIdentifier);
        }

        public static string GetRegistrationXmlPath(DatabasePlugin databasePlugin)
        {
            return string.Format("{0}\\{1}",
                        GetPluginFolder(databasePlugin),
                        "Reg.xml");
        }

        public static PluginRegistrationXml GetRegistrationXml(DatabasePlugin databasePlugin)
        {
            var regXmlPath = GetRegistrationXmlPath(databasePlugin);

            return RegistrationAndUploadController.GetRegistrationXml(regXmlPath);
        }

        /// <summary>
        /// Determines whether the specified plugin is compatiable.
        /// </summary>
        /// <param name="databasePlugin">The plugin.</param>
        /// <returns>
        ///   <c>true</c> if the specified plugin is compatiable; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPluginCompatiable(DatabasePlugin databasePlugin)
        {
            var parentMinVersion = databasePlugin.ParentMinVersion;

            var version = ConfigurationController.GetConfiguration().Version;

            // The Version constructor throws if the configured string is not a valid version.
            var parsedVersion = new System.Version(version);

            // Compares component by component, with missing parts counting as -1. So 2.1 passes
            // against a minimum of 2.0.5, but 2.1 fails against 2.1.0.
            return parsedVersion >= parentMinVersion;
        }

        #endregion
    }
}
