using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SBO.UI.Dialogs
{
    /// <summary>
    /// The colour choice: a WinForms colour dialog shown on an STA thread of its own.
    /// </summary>
    public static class ColorDialog
    {
        /// <summary>
        /// The colour the user chose, starting from the given one; Color.Empty when the dialog
        /// was cancelled (the callers leave the colour unchanged then).
        /// </summary>
        public static Color ChooseColor(Color color)
        {
            var chosenColor = Color.Empty;
            var thread = new Thread(() =>
            {
                using (var dialog = new System.Windows.Forms.ColorDialog { Color = color, FullOpen = true })
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        chosenColor = dialog.Color;
                    }
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            return chosenColor;
        }
    }
}
