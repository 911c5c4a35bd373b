/*
 * Turns one ItemManagerSettings into field writes on a loaded Items object. The constructor splits
 * the settings into ten section setters, each holding only its own section. SetData then runs them
 * in a fixed order: header, general, purchase, sales, inventory, planning, Intrastat, properties,
 * advanced and user-defined fields. SetData only changes the object in memory and never saves it,
 * so the caller must call Update afterwards. The controller reuses one instance across all items
 * of a run.
 */
using SBO.UI;
using SBO.DI;
using MasterDataManager.LRF;
using SBO.Functions;
using MasterDataManager.ItemMasterDataManager.Model;
using SAPbobsCOM;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.Control;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public class ItemOptionSetter
    {
        private readonly ItemOptionSetterGeneral _general;
        private readonly ItemOptionSetterHeader _header;
        private readonly ItemOptionSetterPurchase _purchase;
        private readonly ItemOptionSetterSales _sales;
        private readonly ItemOptionSetterInventory _inventory;
        private readonly ItemOptionSetterPlanning _planning;
        private readonly ItemOptionSetterProperties _properties;
        private readonly ItemOptionSetterIntrastat _intrastat;
        private readonly ItemOptionSetterUdf _udf;
        /// <summary>
        /// SetterAdvanced comes from the shared namespace, unlike the item-specific setters, so it
        /// receives the target interface type and key at call time.
        /// </summary>
        private readonly SetterAdvanced _advanced;

        /// <summary>
        /// Each section setter receives only the matching part of the settings, passed on as is.
        /// </summary>
        public ItemOptionSetter(ItemManagerSettings settings)
        {
            _general = new ItemOptionSetterGeneral(settings.General);
            _header = new ItemOptionSetterHeader(settings.Header);
            _purchase = new ItemOptionSetterPurchase(settings.Purchase);
            _sales = new ItemOptionSetterSales(settings.Sales);
            _inventory = new ItemOptionSetterInventory(settings.Inventory);
            _planning = new ItemOptionSetterPlanning(settings.Planning);
            _properties = new ItemOptionSetterProperties(settings.Properties);
            _intrastat = new ItemOptionSetterIntrastat(settings.Intrastat);
            _udf = new ItemOptionSetterUdf(settings.Udfs);
            _advanced = new SetterAdvanced(settings.Advanced);
        }
        /// <summary>
        /// If two setters write the same field, the later call overwrites the earlier one, so
        /// reordering these lines can change what is saved.
        /// </summary>
        public void SetData(Items item)
        {

            _header.SetFixedAsset(item);
            _header.SetInventoryItem(item);
            _header.SetItemGroup(item);
            _header.SetItemType(item);
            _header.SetPurchaseItem(item);
            _header.SetSalesItem(item);

            _general.SetIssueMethod(item);
            _general.SetManufacturer(item);
            _general.SetPhantomItem(item);
            _general.SetShippingType(item);
            _general.SetActiveInactive(item);

            _purchase.SetCustomsGroup(item);
            _purchase.SetPackingUoM(item);
            _purchase.SetPreferredVendor(item);
            _purchase.SetTaxGroup(item);
            _purchase.SetUoM(item);
            _purchase.SetFactor1(item);
            _purchase.SetFactor2(item);
            _purchase.SetFactor3(item);
            _purchase.SetFactor4(item);

            _sales.SetPackingUoM(item);
            _sales.SetTaxGroup(item);
            _sales.SetUoM(item);
            _sales.SetFactor1(item);
            _sales.SetFactor2(item);
            _sales.SetFactor3(item);
            _sales.SetFactor4(item);

            _inventory.SetDefaultWhChange(item);
            _inventory.SetGlAccountBy(item);
            _inventory.SetManageInventoryByWh(item);
            _inventory.SetMaximum(item);
            _inventory.SetMinimum(item);
            _inventory.SetRequired(item);
            _inventory.SetUoM(item);
            _inventory.SetValuationMethod(item);

            _planning.SetLeadTime(item);
            _planning.SetMinimumOrderQty(item);
            _planning.SetOrderInterval(item);
            _planning.SetOrderMultiple(item);
            _planning.SetPlanningMethod(item);
            _planning.SetProcurementMethod(item);

            _intrastat.SetIntrastatRelevant(item);
            _intrastat.SetCommodityCode(item);
            _intrastat.SetSupplementaryUnit(item);
            _intrastat.SetFactorOfSupplementaryUnit(item);
            _intrastat.SetUseWeightInCalculation(item);
            _intrastat.SetImportRegionCountry(item);
            _intrastat.SetImportRegionState(item);
            _intrastat.SetImportNatureOfTransactions(item);
            _intrastat.SetImportStatisticalProcedure(item);
            _intrastat.SetExportRegionCountry(item);
            _intrastat.SetExportRegionState(item);
            _intrastat.SetExportNatureOfTransactions(item);
            _intrastat.SetExportStatisticalProcedure(item);
            _intrastat.SetCountryOfOrigin(item);

            _properties.SetProperties(item);
            // Passes the item together with the IItems interface type and its ItemCode to the
            // shared SetterAdvanced.
            _advanced.SetAdvanced(item, typeof(IItems), item.ItemCode);
            // User-defined fields are written last, after every standard field.
            _udf.SetUdfs(item);
        }

    }
}
