using System.Threading;
using System.Windows.Forms;

namespace SBO.UI.Dialogs
{
    /// <summary>
    /// The folder choice: a WinForms folder dialog shown on an STA thread of its own.
    /// </summary>
    public static class FolderBrowserDialog
    {
        /// <summary>
        /// The folder the user chose, or null when the dialog was cancelled.
        /// </summary>
        public static string ChooseFolder(string description = "")
        {
            string folder = null;
            var thread = new Thread(() =>
            {
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = description, ShowNewFolderButton = true })
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        folder = dialog.SelectedPath;
                    }
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            return folder;
        }
    }
}
