namespace B1Print.Model
{
    /// <summary>
    /// Where the data of a run without a form comes from. InternalTablePrinting is the name the
    /// mass delivery preview gives its bill-of-materials rows (OITT): runs read them as document
    /// printing, keyed by the item code (InternalPrinting has no record).
    /// </summary>
    public enum ExternalPrintSource
    {
        DocumentPrinting,
        AccountBalancePrinting,
        DunningWizard,
        CustomPrinting,
        InternalPrinting,
        InternalTablePrinting = DocumentPrinting
    }
}
