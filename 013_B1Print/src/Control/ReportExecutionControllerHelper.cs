using System.IO;
using B1Print.Model;

namespace B1Print.Control
{
    /// <summary>
    /// Helpers shared by the report runs with and without a window.
    /// </summary>
    public static class ReportExecutionControllerHelper
    {
        /// <summary>
        /// The action a configuration line runs for a button (null: none).
        /// </summary>
        public static ReportAction GetActionToPerform(ReportEvent reportEvent, ReportConfigurationLine configurationLine)
        {
            return configurationLine.GetAction(reportEvent);
        }

        /// <summary>
        /// A report path stored relative to the shared folder of the base configuration is made
        /// absolute; an absolute path or an empty one is returned as it is.
        /// </summary>
        public static string ReplaceSharedFolder(string path)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path))
                return path;

            string sharedFolder = BaseConfigurationController.GetBaseConfiguration().SharedFolder;
            return string.IsNullOrEmpty(sharedFolder) ? path : Path.Combine(sharedFolder, path);
        }
    }
}
