using System.Drawing.Printing;
using CrystalDecisions.CrystalReports.Engine;

namespace B1Print.Control.Functions
{
    /// <summary>
    /// Prints a report.
    /// </summary>
    public static class CrystalReportPrinter
    {
        /// <summary>
        /// Prints the copies on the printer chosen in a dialog, else on the named printer, else on
        /// the default printer.
        /// </summary>
        public static void Print(ReportDocument reportDocument, string printerName, int copies, PrinterSettings printerSettings)
        {
            if (printerSettings != null)
            {
                reportDocument.PrintOptions.PrinterName = printerSettings.PrinterName;
                copies = printerSettings.Copies;
            }
            else if (!string.IsNullOrEmpty(printerName))
            {
                reportDocument.PrintOptions.PrinterName = printerName;
            }

            reportDocument.PrintToPrinter(copies, true, 0, 0);
        }
    }
}
