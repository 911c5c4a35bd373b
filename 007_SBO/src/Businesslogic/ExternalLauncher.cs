using System;
using System.Diagnostics;
using SBO.Logging;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Starts a program, opens a file with its associated program or a URL in the browser. A
    /// start that fails is logged and shown in the status bar; it does not stop the add-on.
    /// </summary>
    public static class ExternalLauncher
    {
        /// <summary>
        /// Opens a file or URL (or starts a program); false when it could not be started.
        /// </summary>
        public static bool Run(string fileNameOrUrl)
        {
            return Run(fileNameOrUrl, null);
        }

        /// <summary>
        /// Starts a program (or opens a file) with arguments; false when it could not be started.
        /// </summary>
        public static bool Run(string fileName, string arguments)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;
            try
            {
                var startInfo = new ProcessStartInfo(fileName) { UseShellExecute = true };
                if (!string.IsNullOrEmpty(arguments))
                    startInfo.Arguments = arguments;
                using (Process.Start(startInfo))
                {
                }
                return true;
            }
            catch (Exception e)
            {
                Log.WriteDefaultLogEntry("Could not start " + fileName + " " + arguments + ": " + e.Message, LogEntryType.Warning);
                try
                {
                    UI.Notification.StatusbarError("Could not open {0}: {1}", fileName, e.Message);
                }
                catch (Exception)
                {
                    // Before the client is connected there is no status bar; the log has it.
                }
                return false;
            }
        }
    }
}
