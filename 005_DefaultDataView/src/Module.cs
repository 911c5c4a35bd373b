/*
 * Creates the default data table and its fields, registers the configuration menu item, and fills
 * new item and business partner records on the client's forms with the stored defaults. Control
 * enters through EventItem and EventMenu, and both lead into the apply methods. ApplyDefaults
 * reads the configuration again and hands the form to ApplyItemDefaults or
 * ApplyBusinessPartnerDefaults. Those methods write through the nested Record class, which only
 * touches fields that the form's data source has and leaves a field alone where its default is
 * unset. SetupFields adds its columns to the table that SetupTables creates, and SetupData makes
 * sure the Setup row exists before anything reads it.
 */
using System.Globalization;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.DI.Metadata;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace DefaultData
{
    using DefaultData.Control;
    using DefaultData.LRF;
    using DefaultData.Model;
    using DefaultData.View;

    /// <summary>
    /// Default data: the values a new item (form 150) or business partner (form 134) starts with,
    /// kept in @BOY_DEFAULT_CONFIG and set on the client's form whenever it starts a new record.
    /// </summary>
    public class Module : ModuleAdapter
    {
        /// <summary>
        /// The metadata calls take the name without the @ prefix. Config's B1Table names the same
        /// table with @, the form used for the data source.
        /// </summary>
        private const string Table = "BOY_DEFAULT_CONFIG";
        /// <summary>
        /// These form type strings are compared against FormTypeEx and TypeEx. The event filter
        /// also limits which forms send events here.
        /// </summary>
        private const string ItemForm = "150";
        private const string BusinessPartnerForm = "134";

        public Module(AddonData addonData)
            : base(addonData)
        {
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);
            // bott_NoObject makes a plain table with Code and Name that is not tied to a
            // registered object, which is enough for the single Setup row.
            UserDefinedTables.Add(Table, Translation.DefaultDataConfiguration, BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);
            // Flags are one-character fields that default to N and back Config's bool properties.
            // The description argument is the Config property name.
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FIX", "FixedAssetItem", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_MBWH", "ManageByWarehouse", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_PUR", "PurchaseItem", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_INV", "InventoryItem", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_PHA", "PhantomItem", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_SAL", "SalesItem", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_IGAP", "ItemGroupAutoPress", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_BPACT", "ReapplyOnTypeSwitch", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_ART", "ItemType", 1, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_SHP", "ShippingType", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_MAN", "Manufacturer", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_VEN", "DefaultVendor", 15, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_ISM", "IssueMethod", 1, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_PU", "PurchaseUnit", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_PPU", "PurchasePackagingUnit", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_SU", "SalesUnit", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_PSU", "SalesPackagingUnit", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_WHU", "InventoryUnit", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_PTAX", "PurchaseTaxGroup", 8, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_STAX", "SalesTaxGroup", 8, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_CUST", "CustomsGroup", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_GROUP", "ItemGroup", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPT", "CardType", 1, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPGC", "CustomerGroup", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPSC", "SupplierGroup", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPV", "Currency", 3, ref metadataChanges);
            // The description repeats ShippingType from BOY_SHP, but this column holds the
            // partner's shipping type (Config.BpShippingType).
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPFA", "ShippingType", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPOM", "Territory", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPPR", "Project", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPHE", "Holidays", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPMT", "CustomerTaxType", 1, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPMG", "CustomerTaxGroup", 8, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPMTL", "SupplierTaxType", 1, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPMGL", "SupplierTaxGroup", 8, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPPL", "CustomerPriceList", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPPLS", "SupplierPriceList", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_BPLANG", "Language", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPBL", "BankCountry", 3, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPBB", "BankCode", 30, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_FPBK", "BankAccount", 50, ref metadataChanges);
            // Quantity fields back Config's double properties. Record treats zero in any of them
            // as no default.
            UserDefinedFields.AddQuantity(Table, "BOY_PPQ", "PurchasePackagingQuantity", ref metadataChanges);
            UserDefinedFields.AddQuantity(Table, "BOY_PSQ", "SalesPackagingQuantity", ref metadataChanges);
            UserDefinedFields.AddQuantity(Table, "BOY_REQ", "RequiredPurchaseQuantity", ref metadataChanges);
            UserDefinedFields.AddQuantity(Table, "BOY_MIN", "MinimumInventory", ref metadataChanges);
            UserDefinedFields.AddQuantity(Table, "BOY_MAX", "MaximumInventory", ref metadataChanges);
            UserDefinedFields.AddQuantity(Table, "BOY_FPRG", "InterestOnArrears", ref metadataChanges);
            UserDefinedFields.AddQuantity(Table, "BOY_FPSR", "Discount", ref metadataChanges);
            UserDefinedFields.AddQuantity(Table, "BOY_FPKM", "CreditLimit", ref metadataChanges);
            UserDefinedFields.AddQuantity(Table, "BOY_FPFM", "CommitmentLimit", ref metadataChanges);
        }

        public override void SetupData()
        {
            base.SetupData();
            // Called only for its side effect: GetConfiguration adds the Setup row when it is
            // missing. The returned object is discarded.
            ConfigController.GetConfiguration();
        }

        public override void SetupMenuItems()
        {
            base.SetupMenuItems();
            AddonData.AddonMenuItemHeader.AddMenuItem(ConfigurationForm.FormType, Translation.DefaultDataConfiguration);
        }

        public override AddonEventFilter SetupEventFilter()
        {
            // Menu clicks are taken from every form, because EventMenu checks the menu and the
            // form type itself.
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_MENU_CLICK);
            // On forms 150 and 134, item presses are needed to catch the OK button pressed in add
            // mode.
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, ConfigurationForm.FormType, ItemForm, BusinessPartnerForm);
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_VALIDATE, ConfigurationForm.FormType);
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_CHOOSE_FROM_LIST, ConfigurationForm.FormType);
            // Form load on the item and partner forms is the first point at which a new record can
            // be filled.
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_LOAD, ItemForm, BusinessPartnerForm);
            // Combo selections matter only on the partner form, for the partner type change
            // handled in EventItem.
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_COMBO_SELECT, BusinessPartnerForm);
            return EventFilter;
        }

        /// <summary>
        /// A new record starts when the form opens in add mode and again after each record added;
        /// on the partner form, a changed partner type applies its defaults again when the
        /// configuration asks for it.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Events from the configuration form also reach EventItem through the filter entries,
            // so they are dropped here.
            if (eventForm == null || (pVal.FormTypeEx != ItemForm && pVal.FormTypeEx != BusinessPartnerForm))
                return;
            // Example: the user presses OK on an item form in add mode. newRecord becomes true,
            // and the mode check below then decides whether defaults go into the next blank
            // record.
            var newRecord = pVal.IsFormLoading() || pVal.IsItemPressed(ButtonID.OK, SAPbouiCOM.BoFormMode.fm_ADD_MODE);
            // The mode check leaves alone any form that loaded to show an existing record.
            // Otherwise, on a new partner with ReapplyOnTypeSwitch on, a changed selection in
            // combo 40 reapplies the partner defaults with setType false, so the type just chosen
            // stays. The configuration is read twice on that path, and each read goes to the
            // table.
            if (newRecord && eventForm.Mode == SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                ApplyDefaults(eventForm);
            else if (pVal.FormTypeEx == BusinessPartnerForm && pVal.IsComboSelect("40") && pVal.ItemChanged && eventForm.Mode == SAPbouiCOM.BoFormMode.fm_ADD_MODE
                     && ConfigController.GetConfiguration().ReapplyOnTypeSwitch)
                ApplyBusinessPartnerDefaults(eventForm, ConfigController.GetConfiguration(), false);
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // Acts only after the client has handled menu 1282, and only on item or partner forms.
            // Unlike EventItem, it does not check the form's mode.
            if (pVal.MenuUID == "1282" && !pVal.BeforeAction && eventForm != null && (eventForm.TypeEx == ItemForm || eventForm.TypeEx == BusinessPartnerForm))
                ApplyDefaults(eventForm);
        }

        private static void ApplyDefaults(B1Form eventForm)
        {
            // The configuration is read on every call rather than cached, so defaults saved on the
            // configuration form take effect on the next new record.
            var config = ConfigController.GetConfiguration();
            if (eventForm.TypeEx == ItemForm)
                ApplyItemDefaults(eventForm, config);
            else
                ApplyBusinessPartnerDefaults(eventForm, config, true);
        }

        /// <summary>
        /// Writes the item defaults into the item form's record (OITM).
        /// </summary>
        private static void ApplyItemDefaults(B1Form eventForm, Config config)
        {
            // Takes the form's OITM data source. Record skips any field that this source lacks.
            var record = new Record(eventForm, "OITM");
            record.Set("ItemType", config.ItemType);
            // Flags are always written as Y or N, so a default of N overwrites a Y that the form
            // started with.
            record.Set("AssetItem", config.FixedAssetItem);
            record.Set("ByWh", config.ManageByWarehouse);
            record.Set("PrchseItem", config.PurchaseItem);
            record.Set("InvntItem", config.InventoryItem);
            record.Set("SellItem", config.SalesItem);
            record.Set("Phantom", config.PhantomItem);
            // A value of -1 counts as no group and is not written; any other code is.
            record.Set("ItmsGrpCod", config.ItemGroup, "-1");
            // int.MinValue formatted with the invariant culture gives -2147483648, which is taken
            // as no shipping type. The invariant culture keeps this string independent of the
            // user's number format.
            record.Set("ShipType", config.ShippingType, int.MinValue.ToString(CultureInfo.InvariantCulture));
            record.Set("FirmCode", config.Manufacturer);
            record.Set("CardCode", config.DefaultVendor);
            record.Set("IssueMthd", config.IssueMethod);
            record.Set("BuyUnitMsr", config.PurchaseUnit);
            record.Set("PurPackMsr", config.PurchasePackagingUnit);
            // Doubles are skipped when zero and otherwise written in invariant format. For
            // example, 12.5 becomes "12.5" even under a culture that uses a decimal comma.
            record.Set("PurPackUn", config.PurchasePackagingQuantity);
            record.Set("SalUnitMsr", config.SalesUnit);
            record.Set("SalPackMsr", config.SalesPackagingUnit);
            record.Set("SalPackUn", config.SalesPackagingQuantity);
            record.Set("InvntryUom", config.InventoryUnit);
            record.Set("ReorderQty", config.RequiredPurchaseQuantity);
            record.Set("MinLevel", config.MinimumInventory);
            record.Set("MaxLevel", config.MaximumInventory);
            record.Set("VatGroupPu", config.PurchaseTaxGroup);
            record.Set("VatGourpSa", config.SalesTaxGroup);
            record.Set("CstGrpCode", config.CustomsGroup);
        }

        /// <summary>
        /// Writes the partner defaults into the partner form's record (OCRD); the group, tax and
        /// price list defaults follow the partner's type (supplier or customer/lead).
        /// </summary>
        private static void ApplyBusinessPartnerDefaults(B1Form eventForm, Config config, bool setType)
        {
            // setType is true for a fresh record. It is false when the user has just picked the
            // type, so that choice stands.
            var record = new Record(eventForm, "OCRD");
            if (setType)
                record.Set("CardType", config.CardType);
            // The type is read back after the optional set, so the type in effect decides.
            // Example: the default is C, the form shows S and setType is true, so the record
            // becomes C, supplier is false, and the customer group, tax and price list follow.
            // With setType false and the user picking S, the supplier values apply.
            var supplier = record.Get("CardType") == "S";
            // A value of 0 is treated as no group and no price list, so the form keeps its own
            // choice.
            record.Set("GroupCode", supplier ? config.SupplierGroup : config.CustomerGroup, "0");
            record.Set("VatStatus", supplier ? config.SupplierTaxType : config.CustomerTaxType);
            record.Set("VatGroup", supplier ? config.SupplierTaxGroup : config.CustomerTaxGroup);
            record.Set("ListNum", supplier ? config.SupplierPriceList : config.CustomerPriceList, "0");
            record.Set("Currency", config.Currency);
            record.Set("ShipType", config.BpShippingType, int.MinValue.ToString(CultureInfo.InvariantCulture));
            // Suppliers keep the form's territory; the default territory applies only to other
            // partner types.
            if (!supplier)
                record.Set("Territory", config.Territory);
            record.Set("ProjectCod", config.Project);
            record.Set("HldCode", config.Holidays);
            // A value of -1 means no language here, as -1 means no group for items.
            record.Set("LangCode", config.Language, "-1");
            record.Set("IntrstRate", config.InterestOnArrears);
            record.Set("Discount", config.Discount);
            record.Set("CreditLine", config.CreditLimit);
            record.Set("DebtLine", config.CommitmentLimit);
            record.Set("BankCountr", config.BankCountry);
            record.Set("BankCode", config.BankCode);
            record.Set("DflAccount", config.BankAccount);
        }

        /// <summary>
        /// The current record of a form's data source: a default is only written when it is set
        /// (not empty, zero or the list's "none" value) and when the record has the field.
        /// </summary>
        private class Record
        {
            private readonly B1DBDatasource _dbds;

            public Record(B1Form form, string table)
            {
                // The data source is looked up once, and every Get and Set then works on the
                // current record of this one table.
                _dbds = form.DBDatasources[table];
            }

            public string Get(string field)
            {
                // The value is trimmed so that comparisons such as == "S" are not thrown off by
                // spaces. A missing field yields an empty string, which the partner code reads as
                // not a supplier.
                return Has(field) ? _dbds.GetValueAsString(field).Trim() : string.Empty;
            }

            public void Set(string field, string value, string noneValue = null)
            {
                // Three guards apply: a null or empty value, the caller's none value, and a field
                // the source lacks. Example: Set("ItmsGrpCod", "-1", "-1") writes nothing, while
                // Set("ItmsGrpCod", "105", "-1") writes 105 if the source has that field.
                if (!string.IsNullOrEmpty(value) && value != noneValue && Has(field))
                    _dbds.SetValue(field, value);
            }

            public void Set(string field, bool value)
            {
                // There is no skip for false: a bool default is always written, as Y or N.
                if (Has(field))
                    _dbds.SetValue(field, value ? "Y" : "N");
            }

            public void Set(string field, double value)
            {
                // The value goes through the string overload, which then checks the field.
                // Negative values are written like any other nonzero value.
                if (value != 0)
                    Set(field, value.ToString(CultureInfo.InvariantCulture));
            }

            private bool Has(string field)
            {
                // Scans the underlying fields linearly and case-insensitively on every call, so
                // each Set costs one pass over the data source's fields.
                var fields = _dbds.InnerDbds.Fields;
                for (var i = 0; i < fields.Count; i++)
                    if (string.Equals(fields.Item(i).Name, field, System.StringComparison.OrdinalIgnoreCase))
                        return true;
                return false;
            }
        }
    }
}
