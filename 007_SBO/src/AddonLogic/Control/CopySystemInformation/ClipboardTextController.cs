/*
 * Puts text on the Windows clipboard by running Clipboard.SetText on a new thread in a
 * single-threaded apartment, which the clipboard needs. The method returns without waiting for
 * that thread to finish.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace SBO.AddonLogic.Control.CopySystemInformation
{
    public class ClipboardTextController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetClipboardText(string @string)
        {
            var thread = new Thread(() => Clipboard.SetText(@string));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
    }
}
