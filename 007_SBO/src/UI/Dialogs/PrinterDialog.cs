using System.Drawing.Printing;
using System.Windows.Forms;

namespace SBO.UI.Dialogs
{
    /// <summary>
    /// Lets the user pick a printer.
    /// </summary>
    public static class PrinterDialog
    {
        /// <summary>
        /// The printer settings the user chose, or null when the dialog was cancelled.
        /// </summary>
        public static PrinterSettings ChoosePrinter(PrintDialog printDialog)
        {
            return printDialog.ShowDialog() == DialogResult.OK ? printDialog.PrinterSettings : null;
        }

        public static PrinterSettings ChoosePrinter()
        {
            using (var printDialog = new PrintDialog())
            {
                return ChoosePrinter(printDialog);
            }
        }
    }
}
