using System.Diagnostics;
using SBO.Businesslogic;
using UniversalFunctions.Model;

namespace UniversalFunctions
{
    /// <summary>
    /// External launcher: starts a program, document or link with arguments taken from the form.
    /// </summary>
    public partial class Function
    {
        /// <summary>
        /// Starts the file through the shell, with the arguments' dynamic keywords filled from the
        /// current form (a matrix cell from the event's row) and their special keywords from the
        /// session, in the window style and working folder set.
        /// </summary>
        partial void ActivateExternalLauncher(IFunctionActivationArguments arguments, Configuration configuration)
        {
            ConfigurationExternalLauncher launcher = configuration.ExternalLauncher;
            string launchArguments = DynamicItemData.ReplaceDynamicKeywordsWithData(arguments.CommonEvent.Row, arguments.CurrentForm, launcher.Arguments ?? string.Empty, string.Empty);
            launchArguments = Module.ReplaceSpecialKeywords(launchArguments, true);

            var startInfo = new ProcessStartInfo(launcher.File, launchArguments)
            {
                UseShellExecute = true,
                WindowStyle = GetWindowStyle(launcher.WindowStyle)
            };
            if (!string.IsNullOrEmpty(launcher.WorkingDirectory))
            {
                startInfo.WorkingDirectory = launcher.WorkingDirectory;
            }

            Process.Start(startInfo);
        }

        /// <summary>
        /// The window style of a stored style: MIN, MAX, HID, else (NOR or empty) normal.
        /// </summary>
        private static ProcessWindowStyle GetWindowStyle(string style)
        {
            switch (style)
            {
                case "MIN":
                    return ProcessWindowStyle.Minimized;
                case "MAX":
                    return ProcessWindowStyle.Maximized;
                case "HID":
                    return ProcessWindowStyle.Hidden;
                default:
                    return ProcessWindowStyle.Normal;
            }
        }
    }
}
