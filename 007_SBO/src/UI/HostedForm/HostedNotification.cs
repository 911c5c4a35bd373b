/*
 * Shows modal WinForms message boxes owned by the host window of a hoster form. Each call wraps
 * owner.ParentFormIntPtr in a small IWin32Window so that MessageBox.Show can take a raw handle as
 * its owner, and the caption is always empty.
 */
using System;
using System.Windows.Forms;
using SBO.UI.HostedForm.View;

namespace SBO.UI.HostedForm
{
    public class HostedNotification
    {
        private class DummyWindowFormWinforms : IWin32Window
        {
            public DummyWindowFormWinforms(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }

        public static void MessageBox(AbstractHosterForm owner, string message)
        {
            System.Windows.Forms.MessageBox.Show(new DummyWindowFormWinforms(owner.ParentFormIntPtr), message, String.Empty);
        }

        public static bool Prompt(AbstractHosterForm owner, string question)
        {
            var result = System.Windows.Forms.MessageBox.Show(new DummyWindowFormWinforms(owner.ParentFormIntPtr), question, String.Empty, MessageBoxButtons.YesNo);
            // Only an explicit Yes gives true; No or any other DialogResult gives false.
            return result != DialogResult.Yes ? false : true;
        }
    }
}
