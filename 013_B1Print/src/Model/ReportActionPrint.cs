/*
 * Holds the printer name, copy count and whether to show the printer dialog; the copy count is
 * kept as a string, so parsing it is up to the reader.
 */
namespace B1Print.Model
{
    public class ReportActionPrint
    {
        public string PrinterName { get; private set; }
        public string NumberOfCopies { get; private set; }
        public bool UsePrinterDialog { get; private set; }

        public ReportActionPrint(string printerName, string numberOfCopies, bool usePrinterDialog)
        {
            PrinterName = printerName;
            NumberOfCopies = numberOfCopies;
            UsePrinterDialog = usePrinterDialog;
        }
    }
}
