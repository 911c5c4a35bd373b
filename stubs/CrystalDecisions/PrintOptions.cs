// Stand-in for the report engine's print settings of a report
// (CrystalDecisions.CrystalReports.Engine.PrintOptions): only the printer's name.
namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// How a report is printed.
    /// </summary>
    public class PrintOptions
    {
        internal PrintOptions()
        {
            PrinterName = string.Empty;
        }

        /// <summary>
        /// The printer; empty for the default printer.
        /// </summary>
        public string PrinterName { get; set; }
    }
}
