/*
 * Holds the English labels and messages of the default data feature as public static string
 * fields, so the rest of the code refers to each text by name.
 */
namespace DefaultData.LRF
{
    /// <summary>
    /// The default data's user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        /// <summary>
        /// These are static fields, not constants or readonly, so any code can assign a different
        /// text at run time and every later reader sees the new value.
        /// </summary>
        public static string AreaOnlyCustomers = "Territory (customers only)";
        /// <summary>
        /// The wording for the option that Config stores as ItemGroupAutoPress lives here. Only the
        /// text is kept in this class.
        /// </summary>
        public static string AutoPressPopup = "Answer the item group question automatically";
        public static string Backflush = "Backflush";
        public static string BankAccount = "Bank account";
        public static string BankCode = "Bank code";
        public static string BankCountryCode = "Bank country";
        public static string CustomsGroup = "Customs group";
        public static string DefaultData = "Default data";
        /// <summary>
        /// Module reads this field in two places: as the user table's description and as the menu
        /// label of the configuration form.
        /// </summary>
        public static string DefaultDataConfiguration = "Default data configuration";
        public static string DefaultVendor = "Preferred vendor";
        public static string Exempt = "Exempt";
        public static string FixedAsset = "Fixed asset";
        public static string Holidays = "Holidays";
        public static string InterestOnArrearsPercentage = "Interest on arrears %";
        public static string InventoryUom = "Inventory UoM";
        public static string IssueMethod = "Issue method";
        public static string Labor = "Labor";
        public static string LastEvaluatedPrice = "Last evaluated price";
        public static string LastPurchasedPrice = "Last purchase price";
        public static string Liable = "Liable";
        public static string ManageInventoryByWarehouse = "Manage inventory by warehouse";
        public static string Manual = "Manual";
        public static string Manufacturer = "Manufacturer";
        public static string Maximum = "Maximum inventory";
        public static string Minimum = "Minimum inventory";
        public static string PackagingUomPurchasing = "Packaging UoM (purchasing)";
        public static string PackagingUomSales = "Packaging UoM (sales)";
        public static string PhantomItem = "Phantom item";
        public static string PurchasingUom = "Purchasing UoM";
        public static string QuantityPerPackagingUom = "Quantity per packaging UoM";
        public static string Regular = "Regular";
        public static string RequiredPurchasingUom = "Required (purchasing UoM)";
        public static string SalesUnit = "Sales UoM";
        public static string TaxGroupCustomer = "Tax group (customers)";
        public static string TaxGroupPurchasing = "Tax group (purchasing)";
        public static string TaxGroupSales = "Tax group (sales)";
        public static string TaxGroupVendor = "Tax group (vendors)";
        public static string TaxTypeCustomer = "Tax status (customers)";
        public static string TaxTypeVendor = "Tax status (vendors)";
        /// <summary>
        /// The message for a total discount above 100%. Only its wording is kept here; this class
        /// checks no limit.
        /// </summary>
        public static string TotalDiscountCanNotBeHigherThan100Procentage = "The total discount cannot be higher than 100%";
        public static string TotalDiscountPercentage = "Total discount %";
        public static string Travel = "Travel";
    }
}
