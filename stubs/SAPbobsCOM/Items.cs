// Stand-in for the client's DI API (SAPbobsCOM): an item (OITM) added, read by its code, updated
// (header, general, purchase, sales, inventory, planning, properties, Intrastat, user fields) or
// removed.
using System;

namespace SAPbobsCOM
{
    /// <summary>
    /// Exposes an item record whose properties read and write named columns of one OITM row held by
    /// RowObject. Setters only store the value and mark the column changed, and Update later writes
    /// just the changed columns after checking that a set item group, warehouse or vendor exists.
    /// Enum properties kept as one letter map to that letter's position in a fixed letter string,
    /// and an empty or unknown value reads as the first. Add checks the code, the name and
    /// uniqueness before inserting, and Remove refuses an item with stock or with rows in any of
    /// twelve document line tables. ItemProperties and ItemIntrastatExtension are new views over
    /// the same row on each access.
    /// </summary>
    public interface IItems
    {
        string ItemCode { get; set; }
        string ItemName { get; set; }
        BoYesNoEnum AssetItem { get; set; }
        BoYesNoEnum InventoryItem { get; set; }
        BoYesNoEnum SalesItem { get; set; }
        BoYesNoEnum PurchaseItem { get; set; }
        int ItemsGroupCode { get; set; }
        ItemTypeEnum ItemType { get; set; }
        BoYesNoEnum IsPhantom { get; set; }
        BoIssueMethod IssueMethod { get; set; }
        int Manufacturer { get; set; }
        int ShipType { get; set; }
        BoYesNoEnum Valid { get; set; }
        BoYesNoEnum Frozen { get; set; }
        BoGLMethods GLMethod { get; set; }
        BoInventorySystem CostAccountingMethod { get; set; }
        BoYesNoEnum ManageStockByWarehouse { get; set; }
        string DefaultWarehouse { get; set; }
        string InventoryUOM { get; set; }
        double DesiredInventory { get; set; }
        double MaxInventory { get; set; }
        double MinInventory { get; set; }
        double OrderMultiple { get; set; }
        double MinOrderQuantity { get; set; }
        int LeadTime { get; set; }
        string OrderIntervals { get; set; }
        BoPlanningSystem PlanningSystem { get; set; }
        BoProcurementMethod ProcurementMethod { get; set; }
        int CustomsGroupCode { get; set; }
        string PurchaseVATGroup { get; set; }
        string PurchasePackagingUnit { get; set; }
        string PurchaseUnit { get; set; }
        string Mainsupplier { get; set; }
        double PurchaseFactor1 { get; set; }
        double PurchaseFactor2 { get; set; }
        double PurchaseFactor3 { get; set; }
        double PurchaseFactor4 { get; set; }
        string SalesUnit { get; set; }
        string SalesPackagingUnit { get; set; }
        string SalesVATGroup { get; set; }
        double SalesFactor1 { get; set; }
        double SalesFactor2 { get; set; }
        double SalesFactor3 { get; set; }
        double SalesFactor4 { get; set; }
        ItemIntrastatExtension IntrastatExtension { get; }
        ItemProperties Properties { get; }
        UserFields UserFields { get; }
        int Update();
    }

    public class Items : RowObject, IItems
    {
        internal Items(Company company) : base(company, "OITM", "ItemCode") { }

        public string ItemCode { get => Text("ItemCode"); set => Set("ItemCode", value); }
        public string ItemName { get => Text("ItemName"); set => Set("ItemName", value); }
        public BoYesNoEnum AssetItem { get => YesNo("AssetItem"); set => SetYesNo("AssetItem", value); }
        public BoYesNoEnum InventoryItem { get => YesNo("InvntItem"); set => SetYesNo("InvntItem", value); }
        public BoYesNoEnum SalesItem { get => YesNo("SellItem"); set => SetYesNo("SellItem", value); }
        public BoYesNoEnum PurchaseItem { get => YesNo("PrchseItem"); set => SetYesNo("PrchseItem", value); }
        public int ItemsGroupCode { get => Number("ItmsGrpCod"); set => Set("ItmsGrpCod", value); }
        public ItemTypeEnum ItemType { get => (ItemTypeEnum)Letter("ItemType", "ILTF"); set => SetLetter("ItemType", "ILTF", (int)value); }
        public BoYesNoEnum IsPhantom { get => YesNo("Phantom"); set => SetYesNo("Phantom", value); }
        public BoIssueMethod IssueMethod { get => (BoIssueMethod)Letter("IssueMthd", "BM"); set => SetLetter("IssueMthd", "BM", (int)value); }
        public int Manufacturer { get => Number("FirmCode"); set => Set("FirmCode", value); }
        public int ShipType { get => Number("ShipType"); set => Set("ShipType", value); }
        public BoYesNoEnum Valid { get => YesNo("validFor"); set => SetYesNo("validFor", value); }
        public BoYesNoEnum Frozen { get => YesNo("frozenFor"); set => SetYesNo("frozenFor", value); }
        public BoGLMethods GLMethod { get => (BoGLMethods)Letter("GLMethod", "WCL"); set => SetLetter("GLMethod", "WCL", (int)value); }
        public BoInventorySystem CostAccountingMethod { get => (BoInventorySystem)Letter("EvalSystem", "SAF"); set => SetLetter("EvalSystem", "SAF", (int)value); }
        public BoYesNoEnum ManageStockByWarehouse { get => YesNo("ByWh"); set => SetYesNo("ByWh", value); }
        public string DefaultWarehouse { get => Text("DfltWH"); set => Set("DfltWH", value); }
        public string InventoryUOM { get => Text("InvntryUom"); set => Set("InvntryUom", value); }
        public double DesiredInventory { get => Decimal("ReorderQty"); set => Set("ReorderQty", value); }
        public double MaxInventory { get => Decimal("MaxLevel"); set => Set("MaxLevel", value); }
        public double MinInventory { get => Decimal("MinLevel"); set => Set("MinLevel", value); }
        public double OrderMultiple { get => Decimal("OrdrMulti"); set => Set("OrdrMulti", value); }
        public double MinOrderQuantity { get => Decimal("MinOrdrQty"); set => Set("MinOrdrQty", value); }
        public int LeadTime { get => Number("LeadTime"); set => Set("LeadTime", value); }
        public string OrderIntervals { get => Text("OrdrIntrvl"); set => Set("OrdrIntrvl", value); }
        public BoPlanningSystem PlanningSystem { get => (BoPlanningSystem)Letter("PlaningSys", "MN"); set => SetLetter("PlaningSys", "MN", (int)value); }
        public BoProcurementMethod ProcurementMethod { get => (BoProcurementMethod)Letter("PrcrmntMtd", "BM"); set => SetLetter("PrcrmntMtd", "BM", (int)value); }
        public int CustomsGroupCode { get => Number("CstGrpCode"); set => Set("CstGrpCode", value); }
        public string PurchaseVATGroup { get => Text("VatGroupPu"); set => Set("VatGroupPu", value); }
        public string PurchasePackagingUnit { get => Text("PurPackMsr"); set => Set("PurPackMsr", value); }
        public string PurchaseUnit { get => Text("BuyUnitMsr"); set => Set("BuyUnitMsr", value); }
        public string Mainsupplier { get => Text("CardCode"); set => Set("CardCode", value); }
        public double PurchaseFactor1 { get => Decimal("PurFactor1"); set => Set("PurFactor1", value); }
        public double PurchaseFactor2 { get => Decimal("PurFactor2"); set => Set("PurFactor2", value); }
        public double PurchaseFactor3 { get => Decimal("PurFactor3"); set => Set("PurFactor3", value); }
        public double PurchaseFactor4 { get => Decimal("PurFactor4"); set => Set("PurFactor4", value); }
        public string SalesUnit { get => Text("SalUnitMsr"); set => Set("SalUnitMsr", value); }
        public string SalesPackagingUnit { get => Text("SalPackMsr"); set => Set("SalPackMsr", value); }
        public string SalesVATGroup { get => Text("VatGourpSa"); set => Set("VatGourpSa", value); }
        public double SalesFactor1 { get => Decimal("SalFactor1"); set => Set("SalFactor1", value); }
        public double SalesFactor2 { get => Decimal("SalFactor2"); set => Set("SalFactor2", value); }
        public double SalesFactor3 { get => Decimal("SalFactor3"); set => Set("SalFactor3", value); }
        public double SalesFactor4 { get => Decimal("SalFactor4"); set => Set("SalFactor4", value); }

        public ItemIntrastatExtension IntrastatExtension => new ItemIntrastatExtension(this);
        public ItemProperties Properties => new ItemProperties(this);

        /// <summary>Adds the item; a code and a name are required.</summary>
        public int Add()
        {
            Company.ClearError();
            if (string.IsNullOrWhiteSpace(ItemCode)) return Company.Fail(-10, "Enter an item number");
            if (string.IsNullOrWhiteSpace(ItemName)) return Company.Fail(-10, "Enter an item description");
            if (Company.Scalar("SELECT 1 FROM \"OITM\" WHERE \"ItemCode\" = @p0", ItemCode) != null) return Company.Fail(-10, "Item number '" + ItemCode + "' already exists");
            try
            {
                // Only the code, name, user signature and date are inserted, so other properties
                // set before Add are not stored in this stub, unlike the DI API's Items.Add, which
                // saves every field that was set.
                Company.Exec("INSERT INTO \"OITM\" (\"ItemCode\", \"ItemName\", \"UserSign\", \"CreateDate\") VALUES (@p0, @p1, @p2, @p3)", ItemCode, ItemName, Company.UserSignature, DateTime.Today);
                Company.SetNewObject(ItemCode, "4");
                return 0;
            }
            catch (Exception e)
            {
                return Company.Fail(e);
            }
        }

        /// <summary>Saves the loaded item; an unknown group, warehouse or preferred vendor is refused.</summary>
        public int Update() => Save(Missing("ItmsGrpCod", "OITB", "ItmsGrpCod", "Item group") ?? Missing("DfltWH", "OWHS", "WhsCode", "Warehouse")
            ?? Missing("CardCode", "OCRD", "CardCode", "Business partner"));

        /// <summary>Deletes the loaded item; an item in stock or on a document line is refused.</summary>
        public int Remove()
        {
            Company.ClearError();
            if (Key == null) return Company.Fail(-2028, "No matching records found");
            if (Decimal("OnHand") != 0) return Company.Fail(-5002, "Item '" + ItemCode + "' has stock and cannot be removed");
            foreach (var lines in new[] { "QUT1", "RDR1", "DLN1", "RDN1", "INV1", "RIN1", "PQT1", "POR1", "PDN1", "RPD1", "PCH1", "RPC1" })
            {
                if (Company.Scalar("SELECT 1 FROM " + Company.Q(lines) + " WHERE \"ItemCode\" = @p0", ItemCode) != null)
                    return Company.Fail(-5002, "Item '" + ItemCode + "' is used in documents and cannot be removed");
            }
            try
            {
                Company.Exec("DELETE FROM \"OITM\" WHERE \"ItemCode\" = @p0", ItemCode);
                return 0;
            }
            catch (Exception e)
            {
                return Company.Fail(e);
            }
        }
    }

    /// <summary>The item's properties 1-64 (OITM.QryGroupN).</summary>
    public class ItemProperties
    {
        private readonly Items _item;

        internal ItemProperties(Items item)
        {
            _item = item;
        }

        public BoYesNoEnum this[int index] { get => _item.YesNo("QryGroup" + index); set => _item.SetYesNo("QryGroup" + index, value); }
    }

    /// <summary>The item's Intrastat data, kept in its OITM row.</summary>
    public class ItemIntrastatExtension
    {
        private readonly Items _item;

        internal ItemIntrastatExtension(Items item)
        {
            _item = item;
        }

        public BoYesNoEnum IntrastatRelevant { get => _item.YesNo("IntrRelvnt"); set => _item.SetYesNo("IntrRelvnt", value); }
        public int CommodityCode { get => _item.Number("ISCommCode"); set => _item.Set("ISCommCode", value); }
        public int SupplementaryUnit { get => _item.Number("SuppUnit"); set => _item.Set("SuppUnit", value); }
        public double FactorOfSupplementaryUnit { get => _item.Decimal("SuppFactor"); set => _item.Set("SuppFactor", value); }
        public BoYesNoEnum UseWeightInCalculation { get => _item.YesNo("UseWeight"); set => _item.SetYesNo("UseWeight", value); }
        public string ImportRegionCountry { get => _item.Text("ImpRegCtr"); set => _item.Set("ImpRegCtr", value); }
        public int ImportRegionState { get => _item.Number("ImpRegSt"); set => _item.Set("ImpRegSt", value); }
        public int ImportNatureOfTransaction { get => _item.Number("ImpNatTrn"); set => _item.Set("ImpNatTrn", value); }
        public int ImportStatisticalProcedure { get => _item.Number("ImpStatPr"); set => _item.Set("ImpStatPr", value); }
        public string ExportRegionCountry { get => _item.Text("ExpRegCtr"); set => _item.Set("ExpRegCtr", value); }
        public int ExportRegionState { get => _item.Number("ExpRegSt"); set => _item.Set("ExpRegSt", value); }
        public int ExportNatureOfTransaction { get => _item.Number("ExpNatTrn"); set => _item.Set("ExpNatTrn", value); }
        public int ExportStatisticalProcedure { get => _item.Number("ExpStatPr"); set => _item.Set("ExpStatPr", value); }
        public string CountryOfOrigin { get => _item.Text("CountryOrg"); set => _item.Set("CountryOrg", value); }
    }
}
