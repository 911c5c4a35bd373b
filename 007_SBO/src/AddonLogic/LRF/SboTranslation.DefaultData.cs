/*
 * Adds the English labels used for default data, mostly business partner and item attributes, to
 * the partial translation class. Each is a writable static field set by the type initializer,
 * which RunClassConstructor on the LRF types forces.
 */
namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// Framework texts used by the default data.
    /// </summary>
    public static partial class SboTranslation
    {
        public static string BpType = "Business partner type";
        public static string CommitmentLimit = "Commitment limit";
        public static string CreditLimit = "Credit limit";
        public static string Currency = "Currency";
        /// <summary>
        /// Customer and Supplier are singular; Customers and Suppliers in the account balance part
        /// are separate fields, so each wording is translated on its own.
        /// </summary>
        public static string Customer = "Customer";
        public static string CustomerGroup = "Customer group";
        public static string Eu = "EU";
        public static string InventoryItem = "Inventory item";
        public static string ItemGroup = "Item group";
        public static string ItemType = "Item type";
        public static string Language = "Language";
        public static string Lead = "Lead";
        public static string PriceList = "Price list";
        public static string Project = "Project";
        public static string PurchaseItem = "Purchase item";
        public static string SalesItem = "Sales item";
        public static string ShippingType = "Shipping type";
        public static string Supplier = "Supplier";
        public static string SupplierGroup = "Supplier group";
    }
}
