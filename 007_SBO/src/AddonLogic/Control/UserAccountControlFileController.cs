/*
 * Creates or removes a file by starting UacFileWriter.exe from the add-on resource folder, passing
 * an action number and quoted arguments on its command line, and waits for it to exit. A failure
 * to start is shown as a status bar warning rather than thrown. The helper's exit code is not
 * read, so its result is not reported.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using SBO.UI;

namespace SBO.AddonLogic.Control
{
    public class UserAccountControlFileController
    {
        private readonly FolderController _folderController;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserAccountControlFileController()
        {
            _folderController = new FolderController(Addon.AddonData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateFile(string path, string content = null)
        {
            try
            {
                var writerFilePath = GetWriterPath();

                var runnerProcess = Process.Start(new ProcessStartInfo
                {
                    Arguments = string.Format("{0} {1} {2}", Convert.ToInt32(UacFileWriterAction.CreateFile), QuoteArgument(path), QuoteArgument(content)),
                    FileName = writerFilePath,
                    WindowStyle = ProcessWindowStyle.Hidden
                });

                if (runnerProcess != null)
                {
                    // Blocks until the helper exits, so the caller continues only after the helper
                    // has ended.
                    runnerProcess.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Notification.StatusbarWarning("User Account Control elevated process could not start: " + ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetWriterPath()
        {
            var adonResourceFolder = _folderController.GetAddonResourceFolder();
            return adonResourceFolder + "\\UacFileWriter.exe";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveFile(string path)
        {
            try
            {
                var writerFilePath = GetWriterPath();

                var runnerProcess = Process.Start(new ProcessStartInfo
                {
                    Arguments = string.Format("{0} {1}", Convert.ToInt32(UacFileWriterAction.RemoveFile), QuoteArgument(path)),
                    FileName = writerFilePath,
                    WindowStyle = ProcessWindowStyle.Hidden
                });

                if (runnerProcess != null)
                {
                    runnerProcess.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Notification.StatusbarWarning("User Account Control elevated process could not start: " + ex.Message);
            }
        }

        /// <summary>
        /// Quotes a value by the Windows command-line rule that backslashes are literal unless they
        /// precede a quote. Before an embedded quote they are doubled plus one escape; before the
        /// closing quote they are doubled. Example: a\"b becomes "a\\\"b", and C:\dir\ becomes
        /// "C:\dir\\".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // Null becomes an empty quoted argument, so the position of later arguments is kept.
            if (value == null)
            {
                value = string.Empty;
            }

            var sb = new StringBuilder("\"");
            var backslashes = 0;
            foreach (var ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }

                sb.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(ch);
            }

            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
    }
}
