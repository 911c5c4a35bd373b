using System.Threading;
using UniversalFunctions.Functions.Macro.Scripter.View;

namespace UniversalFunctions.Functions.Macro.Scripter.Control
{
    /// <summary>
    /// Opens the macro editor window.
    /// </summary>
    public static class OpenEditor
    {
        /// <summary>
        /// Shows the editor of the text of the item of the form on a thread of its own (Windows
        /// Forms needs a single-threaded apartment), so the client's events carry on meanwhile; the
        /// thread ends when the editor closes and never keeps the process alive.
        /// </summary>
        public static void OpenEditorInThread(string text, string formUniqueId, string item, int left, int top, int width, int height)
        {
            var thread = new Thread(() => System.Windows.Forms.Application.Run(new EditorForm(text, formUniqueId, item, left, top, width, height)));
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
