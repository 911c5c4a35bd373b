/*
 * Builds the item manager's option tabs and turns what the user entered into the settings objects
 * the item controller takes. A shared generic base supplies enum-backed combo lists and a helper
 * that falls back to a given text for untouched inputs. Each tab adds its inputs in AddOptions and
 * keeps the returned data source names in fields. GetOptions later reads those names back as
 * integers, text or numbers, mostly paired with a flag that tells whether the user changed the
 * value. AddOptions must have run before GetOptions, because until then the fields are null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MasterDataManager.BusinessPartnerMasterDataManager.View;
using MasterDataManager.ItemMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SBO.Businesslogic;
using SBO.UI;

namespace MasterDataManager.ItemMasterDataManager.View
{
    /// <summary>
    /// The item manager's option tabs: each reads one settings object of the item controller.
    /// </summary>
    internal abstract class ItemOptionsTab<T> : OptionsTabUserControl
    {
        /// <summary>
        /// The prefix goes to the base unchanged, and each tab below passes its own.
        /// </summary>
        protected ItemOptionsTab(B1Form form, string prefix) : base(form, prefix) { }

        public abstract T GetOptions();

        /// <summary>The values of an enum, keyed by their numbers.</summary>
        protected static Dictionary<string, string> EnumValues<TEnum>()
        {
            // Keys are the numeric values as invariant-culture text, so a member Foo = 3 gives the
            // pair "3" → "Foo", and a negative value keeps a plain minus sign in every culture. An
            // enum with two members sharing one value makes ToDictionary throw.
            return Enum.GetValues(typeof(TEnum)).Cast<object>().ToDictionary(x => Convert.ToInt32(x).ToString(CultureInfo.InvariantCulture), x => x.ToString());
        }

        /// <summary>A changed value as text, else the "do not change" text given.</summary>
        protected string ChangedText(string dataSource, string unchanged)
        {
            // The planning tab passes Module.IgnoreValueString here, and the Intrastat tab passes
            // an empty string for the two region countries.
            return Changed(dataSource) ? Text(dataSource) : unchanged;
        }
    }

    internal class ItemHeaderTab : ItemOptionsTab<ItemManagerSettingsHeader>
    {
        /// <summary>
        /// Data source names returned by the Add calls and read back in GetOptions.
        /// </summary>
        private string _inventory, _sales, _purchase, _asset, _type, _group;

        public ItemHeaderTab(B1Form form) : base(form, "BOY_IH") { }

        protected override void AddOptions(int paneLevel)
        {
            _inventory = AddYesNo(paneLevel, Translation.InventoryItem);
            _sales = AddYesNo(paneLevel, Translation.SalesItem);
            _purchase = AddYesNo(paneLevel, Translation.PurchaseItem);
            _asset = AddYesNo(paneLevel, Translation.FixedAsset);
            // Item types come from the enum. The group list comes from ValidValuesHelper when the
            // delegate is invoked.
            _type = AddCombo(paneLevel, Translation.ItemType, EnumValues<ItemTypeEnum>, true);
            _group = AddCombo(paneLevel, Translation.ItemGroup, () => ValidValuesHelper.Common.ItemGroups, true);
        }

        public override ItemManagerSettingsHeader GetOptions()
        {
            // All six values are read with Integer in the order the inputs were added, and the
            // constructor's parameter order must match.
            return new ItemManagerSettingsHeader(Integer(_inventory), Integer(_sales), Integer(_purchase), Integer(_asset), Integer(_type), Integer(_group));
        }
    }

    internal class ItemGeneralTab : ItemOptionsTab<ItemManagerSettingsGeneral>
    {
        private string _manufacturer, _shipping, _phantom, _issue, _active;

        public ItemGeneralTab(B1Form form) : base(form, "BOY_IG") { }

        protected override void AddOptions(int paneLevel)
        {
            _manufacturer = AddCombo(paneLevel, Translation.Manufacturer, () => ValidValuesHelper.Common.Manufacturers, true);
            _shipping = AddCombo(paneLevel, Translation.ShippingType, () => ValidValuesHelper.Common.ShippingTypes, true);
            _phantom = AddYesNo(paneLevel, Translation.PhantomItem);
            _issue = AddCombo(paneLevel, Translation.IssueMethod, EnumValues<BoIssueMethod>, true);
            // A fixed two-entry list whose keys "1" and "2" are cast to ActiveInactive in
            // GetOptions.
            _active = AddCombo(paneLevel, Translation.ActiveInactive, () => new Dictionary<string, string> { { "1", Translation.Active }, { "2", Translation.Inactive } }, true);
        }

        public override ItemManagerSettingsGeneral GetOptions()
        {
            // Only the active value is cast to an enum. The other values stay integers for the
            // settings class.
            return new ItemManagerSettingsGeneral(Integer(_manufacturer), Integer(_shipping), Integer(_phantom), Integer(_issue), (ActiveInactive)Integer(_active));
        }
    }

    internal class ItemPurchaseTab : ItemOptionsTab<ItemManagerSettingsPurchase>
    {
        private string _vendor, _uom, _packing, _customs, _tax, _f1, _f2, _f3, _f4;

        public ItemPurchaseTab(B1Form form) : base(form, "BOY_IP") { }

        protected override void AddOptions(int paneLevel)
        {
            _vendor = AddValue(paneLevel, Translation.PreferredVendor);
            _uom = AddValue(paneLevel, Translation.UoM);
            _packing = AddValue(paneLevel, Translation.PackingUoM);
            _customs = AddCombo(paneLevel, Translation.CustomsGroup, () => ValidValuesHelper.Common.CustomsGroups, true);
            // Both tax group combos pass false where every other combo passes true, and the tax
            // code is read as text rather than as an integer.
            _tax = AddCombo(paneLevel, Translation.TaxGroup, () => ValidValuesHelper.Common.TaxGroupsPurchase, false);
            _f1 = AddValue(paneLevel, Translation.Factor1);
            _f2 = AddValue(paneLevel, Translation.Factor2);
            _f3 = AddValue(paneLevel, Translation.Factor3);
            _f4 = AddValue(paneLevel, Translation.Factor4);
        }

        public override ItemManagerSettingsPurchase GetOptions()
        {
            // Free-text and numeric inputs travel with their Changed flag, so the settings can
            // tell an entered value from an untouched one, while combos are passed alone. The
            // customs group goes as an integer and the tax group as text.
            return new ItemManagerSettingsPurchase(Text(_vendor), Changed(_vendor), Text(_uom), Changed(_uom), Text(_packing), Changed(_packing), Integer(_customs), Text(_tax),
                Number(_f1), Changed(_f1), Number(_f2), Changed(_f2), Number(_f3), Changed(_f3), Number(_f4), Changed(_f4));
        }
    }

    internal class ItemSalesTab : ItemOptionsTab<ItemManagerSettingsSales>
    {
        private string _uom, _packing, _tax, _f1, _f2, _f3, _f4;

        public ItemSalesTab(B1Form form) : base(form, "BOY_IS") { }

        protected override void AddOptions(int paneLevel)
        {
            _uom = AddValue(paneLevel, Translation.UoM);
            _packing = AddValue(paneLevel, Translation.PackingUoM);
            _tax = AddCombo(paneLevel, Translation.TaxGroup, () => ValidValuesHelper.Common.TaxGroupsSales, false);
            _f1 = AddValue(paneLevel, Translation.Factor1);
            _f2 = AddValue(paneLevel, Translation.Factor2);
            _f3 = AddValue(paneLevel, Translation.Factor3);
            _f4 = AddValue(paneLevel, Translation.Factor4);
        }

        public override ItemManagerSettingsSales GetOptions()
        {
            // Same layout as purchasing, without the vendor and customs group.
            return new ItemManagerSettingsSales(Text(_uom), Changed(_uom), Text(_packing), Changed(_packing), Text(_tax),
                Number(_f1), Changed(_f1), Number(_f2), Changed(_f2), Number(_f3), Changed(_f3), Number(_f4), Changed(_f4));
        }
    }

    internal class ItemInventoryTab : ItemOptionsTab<ItemManagerSettingsInventory>
    {
        private string _glBy, _uom, _valuation, _byWh, _required, _minimum, _maximum, _warehouse;

        public ItemInventoryTab(B1Form form) : base(form, "BOY_II") { }

        protected override void AddOptions(int paneLevel)
        {
            _glBy = AddCombo(paneLevel, Translation.SetGlAccountBy, EnumValues<BoGLMethods>, true);
            _uom = AddValue(paneLevel, Translation.UoM);
            _valuation = AddCombo(paneLevel, Translation.ValuationMethod, EnumValues<BoInventorySystem>, true);
            _byWh = AddYesNo(paneLevel, Translation.ManageInventoryByWh);
            _required = AddValue(paneLevel, Translation.Required);
            _minimum = AddValue(paneLevel, Translation.Minimum);
            _maximum = AddValue(paneLevel, Translation.Maximum);
            _warehouse = AddValue(paneLevel, Translation.DefaultWarehouse);
        }

        public override ItemManagerSettingsInventory GetOptions()
        {
            // The text and number inputs pair their value with a Changed flag. The GL method,
            // valuation and warehouse-management choices go alone as integers.
            return new ItemManagerSettingsInventory(Integer(_glBy), Text(_uom), Changed(_uom), Integer(_valuation), Integer(_byWh), Number(_required), Changed(_required),
                Number(_minimum), Changed(_minimum), Number(_maximum), Changed(_maximum), Text(_warehouse), Changed(_warehouse));
        }
    }

    internal class ItemPlanningTab : ItemOptionsTab<ItemManagerSettingsPlanning>
    {
        private string _method, _procurement, _interval, _multiple, _minimum, _leadTime;

        public ItemPlanningTab(B1Form form) : base(form, "BOY_IL") { }

        protected override void AddOptions(int paneLevel)
        {
            _method = AddCombo(paneLevel, Translation.PlanningMethod, EnumValues<BoPlanningSystem>, true);
            _procurement = AddCombo(paneLevel, Translation.ProcurementMethod, EnumValues<BoProcurementMethod>, true);
            _interval = AddValue(paneLevel, Translation.OrderInterval);
            _multiple = AddValue(paneLevel, Translation.OrderMultiple);
            _minimum = AddValue(paneLevel, Translation.MinimumOrderQty);
            _leadTime = AddValue(paneLevel, Translation.LeadTime);
        }

        public override ItemManagerSettingsPlanning GetOptions()
        {
            // Lead time is cast to int, which drops any fraction toward zero, so 2.9 becomes 2.
            // The order interval is passed as text or the ignore marker instead of with a flag.
            return new ItemManagerSettingsPlanning(Integer(_method), Integer(_procurement), ChangedText(_interval, Module.IgnoreValueString),
                Number(_multiple), Changed(_multiple), Number(_minimum), Changed(_minimum), (int)Number(_leadTime), Changed(_leadTime));
        }
    }

    internal class ItemIntrastatTab : ItemOptionsTab<ItemManagerSettingsIntrastat>
    {
        private string _relevant, _commodity, _suppUnit, _factor, _weight, _impCountry, _impState, _impNature, _impProcedure, _expCountry, _expState, _expNature, _expProcedure, _origin;

        public ItemIntrastatTab(B1Form form) : base(form, "BOY_IT") { }

        protected override void AddOptions(int paneLevel)
        {
            _relevant = AddYesNo(paneLevel, Translation.IntrastatRelevant);
            _commodity = AddValue(paneLevel, Translation.CommodityCode);
            _suppUnit = AddValue(paneLevel, Translation.SupplementaryUnit);
            _factor = AddValue(paneLevel, Translation.FactorOfSupplementaryUnit);
            _weight = AddYesNo(paneLevel, Translation.UseWeightInCalculation);
            _impCountry = AddValue(paneLevel, Translation.ImportRegionCountry);
            _impState = AddValue(paneLevel, Translation.ImportRegionState);
            _impNature = AddValue(paneLevel, Translation.ImportNatureOfTransactions);
            _impProcedure = AddValue(paneLevel, Translation.ImportStatisticalProcedure);
            _expCountry = AddValue(paneLevel, Translation.ExportRegionCountry);
            _expState = AddValue(paneLevel, Translation.ExportRegionState);
            _expNature = AddValue(paneLevel, Translation.ExportNatureOfTransactions);
            _expProcedure = AddValue(paneLevel, Translation.ExportStatisticalProcedure);
            _origin = AddValue(paneLevel, Translation.CountryOfOrigin);
        }

        public override ItemManagerSettingsIntrastat GetOptions()
        {
            // Codes and procedures go through ChangedInteger. The two region countries fall back
            // to an empty string and the country of origin to Module.IgnoreValueString. The
            // factor's Changed flag comes before its number, the reverse of the other tabs.
            return new ItemManagerSettingsIntrastat(Integer(_relevant), ChangedInteger(_commodity), ChangedInteger(_suppUnit), Changed(_factor), Number(_factor), Integer(_weight),
                ChangedText(_impCountry, string.Empty), ChangedInteger(_impState), ChangedInteger(_impNature), ChangedInteger(_impProcedure),
                ChangedText(_expCountry, string.Empty), ChangedInteger(_expState), ChangedInteger(_expNature), ChangedInteger(_expProcedure),
                ChangedText(_origin, Module.IgnoreValueString));
        }
    }
}
