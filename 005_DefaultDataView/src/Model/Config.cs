/*
 * Maps the single default data row to a plain object. The class-level B1Table attribute names the
 * table, and each property's B1Field attribute names the column it is read from and written to.
 * ConfigController reads the row by Code and saves it back. ImportExportController moves it
 * through XmlSerializer, which needs the public parameterless constructor and public get/set
 * properties. Module reads it to fill new item and partner records. The properties come in three
 * kinds that match Module's field setup: booleans over one-character fields that default to N,
 * strings over alphanumeric codes, and doubles over quantity fields.
 */
using SBO;

namespace DefaultData.Model
{
    /// <summary>
    /// The default data of new items and business partners: the single row "Setup" of
    /// @BOY_DEFAULT_CONFIG. Item fields first, then business partner fields.
    /// </summary>
    [B1Table("@BOY_DEFAULT_CONFIG")]
    public class Config : IB1Object
    {
        public const string SetupCode = "Setup";

        /// <summary>
        /// Both key columns start as Setup, so a fresh instance already addresses the one row. The
        /// controllers still set them again before saving or importing, in case the values changed
        /// or came from a file.
        /// </summary>
        public Config()
        {
            Code = SetupCode;
            Name = SetupCode;
        }

        /// <summary>
        /// GetRecordByKey looks up this key. A row with any Code other than SetupCode is never read
        /// by the module.
        /// </summary>
        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Column names carry the U_ prefix that the platform adds to user fields. Module creates
        /// them without it, for example as BOY_FIX.
        /// </summary>
        [B1Field("U_BOY_FIX")]
        public bool FixedAssetItem { get; set; }

        [B1Field("U_BOY_MBWH")]
        public bool ManageByWarehouse { get; set; }

        [B1Field("U_BOY_PUR")]
        public bool PurchaseItem { get; set; }

        [B1Field("U_BOY_INV")]
        public bool InventoryItem { get; set; }

        [B1Field("U_BOY_PHA")]
        public bool PhantomItem { get; set; }

        [B1Field("U_BOY_SAL")]
        public bool SalesItem { get; set; }

        [B1Field("U_BOY_IGAP")]
        public bool ItemGroupAutoPress { get; set; }

        /// <summary>
        /// Read in Module.EventItem. When true, changing the partner type on a new partner applies
        /// the partner defaults again and keeps the type the user chose.
        /// </summary>
        [B1Field("U_BOY_BPACT")]
        public bool ReapplyOnTypeSwitch { get; set; }

        [B1Field("U_BOY_ART")]
        public string ItemType { get; set; }

        [B1Field("U_BOY_SHP")]
        public string ShippingType { get; set; }

        [B1Field("U_BOY_MAN")]
        public string Manufacturer { get; set; }

        [B1Field("U_BOY_VEN")]
        public string DefaultVendor { get; set; }

        [B1Field("U_BOY_ISM")]
        public string IssueMethod { get; set; }

        [B1Field("U_BOY_PU")]
        public string PurchaseUnit { get; set; }

        [B1Field("U_BOY_PPU")]
        public string PurchasePackagingUnit { get; set; }

        [B1Field("U_BOY_SU")]
        public string SalesUnit { get; set; }

        [B1Field("U_BOY_PSU")]
        public string SalesPackagingUnit { get; set; }

        [B1Field("U_BOY_WHU")]
        public string InventoryUnit { get; set; }

        [B1Field("U_BOY_PTAX")]
        public string PurchaseTaxGroup { get; set; }

        [B1Field("U_BOY_STAX")]
        public string SalesTaxGroup { get; set; }

        [B1Field("U_BOY_CUST")]
        public string CustomsGroup { get; set; }

        [B1Field("U_BOY_GROUP")]
        public string ItemGroup { get; set; }

        /// <summary>
        /// When not empty, this is written as a new partner's type. Module then uses the supplier
        /// defaults only if the form's type reads S.
        /// </summary>
        [B1Field("U_BOY_FPT")]
        public string CardType { get; set; }

        [B1Field("U_BOY_FPGC")]
        public string CustomerGroup { get; set; }

        [B1Field("U_BOY_FPSC")]
        public string SupplierGroup { get; set; }

        [B1Field("U_BOY_FPV")]
        public string Currency { get; set; }

        /// <summary>
        /// This is separate from ShippingType above: this one goes to the partner's ShipType, the
        /// other to the item's.
        /// </summary>
        [B1Field("U_BOY_FPFA")]
        public string BpShippingType { get; set; }

        [B1Field("U_BOY_FPOM")]
        public string Territory { get; set; }

        [B1Field("U_BOY_FPPR")]
        public string Project { get; set; }

        [B1Field("U_BOY_FPHE")]
        public string Holidays { get; set; }

        [B1Field("U_BOY_FPMT")]
        public string CustomerTaxType { get; set; }

        [B1Field("U_BOY_FPMG")]
        public string CustomerTaxGroup { get; set; }

        [B1Field("U_BOY_FPMTL")]
        public string SupplierTaxType { get; set; }

        [B1Field("U_BOY_FPMGL")]
        public string SupplierTaxGroup { get; set; }

        [B1Field("U_BOY_FPPL")]
        public string CustomerPriceList { get; set; }

        [B1Field("U_BOY_FPPLS")]
        public string SupplierPriceList { get; set; }

        [B1Field("U_BOY_BPLANG")]
        public string Language { get; set; }

        [B1Field("U_BOY_FPBL")]
        public string BankCountry { get; set; }

        [B1Field("U_BOY_FPBB")]
        public string BankCode { get; set; }

        [B1Field("U_BOY_FPBK")]
        public string BankAccount { get; set; }

        /// <summary>
        /// Zero means no default. Module skips zero doubles, so a stored 0 never overwrites a value
        /// already on the client's form.
        /// </summary>
        [B1Field("U_BOY_PPQ")]
        public double PurchasePackagingQuantity { get; set; }

        [B1Field("U_BOY_PSQ")]
        public double SalesPackagingQuantity { get; set; }

        [B1Field("U_BOY_REQ")]
        public double RequiredPurchaseQuantity { get; set; }

        [B1Field("U_BOY_MIN")]
        public double MinimumInventory { get; set; }

        [B1Field("U_BOY_MAX")]
        public double MaximumInventory { get; set; }

        [B1Field("U_BOY_FPRG")]
        public double InterestOnArrears { get; set; }

        [B1Field("U_BOY_FPSR")]
        public double Discount { get; set; }

        [B1Field("U_BOY_FPKM")]
        public double CreditLimit { get; set; }

        [B1Field("U_BOY_FPFM")]
        public double CommitmentLimit { get; set; }
    }
}
