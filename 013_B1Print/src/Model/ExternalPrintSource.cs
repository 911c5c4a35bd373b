namespace B1Print.Model
{
    /// <summary>
    /// Where the data of a run without a form comes from. InternalTablePrinting is the name the mass delivery uses for InternalPrinting.
    /// </summary>
    public enum ExternalPrintSource
    {
        DocumentPrinting,
        AccountBalancePrinting,
        DunningWizard,
        CustomPrinting,
        InternalPrinting,
        InternalTablePrinting = InternalPrinting
    }
}
