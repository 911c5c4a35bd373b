namespace QuickCreate.Model
{
    /// <summary>
    /// A business partner group (OCRG) with the values a new partner takes from it.
    /// </summary>
    public class BpGroup
    {
        public int GroupCode { get; set; }
        public int PriceList { get; set; }
        public string EffectiveDiscount { get; set; }
    }
}
