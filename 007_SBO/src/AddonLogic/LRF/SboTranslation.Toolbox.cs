namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// Framework texts used by the toolbox and the default data.
    /// </summary>
    public static partial class SboTranslation
    {
        public static string BankTransfer = "Bank transfer";
        public static string BillOfExchange = "Bill of exchange";
        public static string BusinessPartners = "Business partners";
        public static string Cash = "Cash";
        public static string Check = "Check";
        public static string CreditCard = "Credit card";
        public static string Items = "Items";
        public static string Search = "Search";
    }
}
