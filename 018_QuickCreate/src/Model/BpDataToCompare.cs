namespace QuickCreate.Model
{
    /// <summary>
    /// The link of a business partner to its id at a provider (a row of @BOY_23_QCPI).
    /// </summary>
    public class BpDataToCompare
    {
        public string BpCode { get; set; }
        public string BpName { get; set; }
        public string ProviderCode { get; set; }
        public string BpProviderUid { get; set; }
        public string NewLastUpdated { get; set; }
    }
}
