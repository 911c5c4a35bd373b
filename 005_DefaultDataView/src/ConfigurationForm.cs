namespace DefaultData.View
{
    using System;
    using System.Collections.Generic;
    using DefaultData.Control;
    using DefaultData.LRF;
    using DefaultData.Model;
    using SAPbouiCOM;
    using SBO.AddonLogic;
    using SBO.AddonLogic.LRF;
    using SBO.Businesslogic;
    using SBO.Enviroment;
    using SBO.Logging;
    using SBO.UI;
    using SBO.UI.Events;
    using SBO.UI.FormItems;
    using SBO.UI.Dialogs;

    /// <summary>
    /// This is the form class which is generic for all versions of SAP Business One
    /// </summary>
    public class ConfigurationForm : ModuleFormAdapter
    {
        /// <summary>
        /// The name of the formtype, is same as the name on the form in designer.<br />
        /// For example:  FormType="BOY_DEFAULT_CONFIG"
        /// </summary>
        public const string FormType = "BOY_DEFAULT_CONFIG";

        /// <summary>
        /// Constructor for the form class
        /// </summary>
        /// <param name="addonData">Instance of the main Addon object</param>
        public ConfigurationForm(AddonData addonData)
          : base(addonData)
        {
        }

        /// <summary>
        /// Opens the form on the default panelevel
        /// </summary>
        public static void OpenForm()
        {
            OpenForm(Panelevel.Item);
        }

        /// <summary>
        /// Open form on specified panelevel
        /// </summary>
        /// <param name="startPanelevel">Specify the panelevel to start the form on</param>
        public static void OpenForm(int startPanelevel)
        {
            // Configuration is read before the form is built. Opening the form therefore also
            // reloads the stored settings in the controller.
            ConfigController.GetConfiguration();
            B1Form eventForm = DesignForm();

            // Freeze stops the client from redrawing after each of the many combo box changes
            // below. Disposing the using block unfreezes the form, so the form is unfrozen even if
            // one of the lookups throws.
            using (eventForm.Freeze())
            {
                eventForm.AddEnviromentInformationToTitle();
                // The folder item IDs are the prefix, an underscore and the pane level, for
                // example "BOY_36_1" for items and "BOY_36_2" for business partners. DesignForm
                // creates them with AddRangeEx, and EventItem matches them by the same pattern.
                // Change both places together.
                eventForm.Folders[Folder.FolderPrefix + "_" + startPanelevel].Focus();

                // Valid values are filled every time the form opens, not just when it is designed.
                // This is because the lookups, such as tax groups, price lists and projects, come
                // from company data that can change between openings.
                B1ComboBox cmbItemType = eventForm.ComboBoxes[ComboBox.ItemType];
                // With description-only display, the user sees the translated text. The stored
                // value is still the dictionary key.
                cmbItemType.ExpandType = BoExpandType.et_DescriptionOnly;

                // The keys are the codes that get stored in U_BOY_ART. Translations change only
                // the visible text, never the stored value.
                Dictionary<string, string> itemTypes = new Dictionary<string, string>
                {
                    { "I", Translation.Regular },
                    { "L", Translation.Labor },
                    { "T", Translation.Travel }
                };

                cmbItemType.SetValidValues(itemTypes);

                Dictionary<string, string> shippingTypes = ValidValuesHelper.Common.ShippingTypes;
                // Shipping types get a blank entry keyed by Int32.MinValue.ToString(), so "no
                // shipping type" is stored as that number, not as an empty string. Changing this
                // key changes what the saved row holds when nothing is chosen. Rows saved with the
                // old key would then show no matching entry.
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(Int32.MinValue.ToString(), string.Empty), ref shippingTypes);

                B1ComboBox cmbItemShipmentType = eventForm.ComboBoxes[ComboBox.ItemShipmentType];
                cmbItemShipmentType.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbItemShipmentType.SetValidValues(shippingTypes);

                B1ComboBox cmbBpShipmentType = eventForm.ComboBoxes[ComboBox.BpShipmentType];
                cmbBpShipmentType.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpShipmentType.SetValidValues(shippingTypes);

                // One dictionary feeds both the item purchase tax box and the supplier tax group
                // box. The blank entry is therefore added once, before either box is filled.
                Dictionary<string, string> taxesPurchase = ValidValuesHelper.Common.TaxGroupsPurchase;
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(string.Empty, string.Empty), ref taxesPurchase);

                B1ComboBox cmbItemPurchaseTax = eventForm.ComboBoxes[ComboBox.ItemPurchaseTax];
                cmbItemPurchaseTax.ExpandType = BoExpandType.et_DescriptionOnly;

                cmbItemPurchaseTax.SetValidValues(taxesPurchase);

                B1ComboBox cmbBpTaxGroupSupplier = eventForm.ComboBoxes[ComboBox.BpTaxGroupSupplier];
                cmbBpTaxGroupSupplier.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpTaxGroupSupplier.SetValidValues(taxesPurchase);

                // Sales tax groups feed both the item sales tax box and the customer tax group
                // box. The blank key is an empty string, the same as for purchase tax.
                Dictionary<string, string> taxesSales = ValidValuesHelper.Common.TaxGroupsSales;
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(string.Empty, string.Empty), ref taxesSales);

                B1ComboBox cmbItemSalesTax = eventForm.ComboBoxes[ComboBox.ItemSalesTax];
                cmbItemSalesTax.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbItemSalesTax.SetValidValues(taxesSales);

                B1ComboBox cmbBpTaxGroupCustomer = eventForm.ComboBoxes[ComboBox.BpTaxGroupCustomer];
                cmbBpTaxGroupCustomer.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpTaxGroupCustomer.SetValidValues(taxesSales);

                // Manufacturers and customs groups get no blank entry. Their boxes offer only the
                // values that come from the lookup.
                B1ComboBox cmbItemManufacturer = eventForm.ComboBoxes[ComboBox.ItemManufacturer];
                cmbItemManufacturer.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbItemManufacturer.SetValidValues(ValidValuesHelper.Common.Manufacturers);

                B1ComboBox cmbItemCustomsGroup = eventForm.ComboBoxes[ComboBox.ItemCustomsGroup];
                cmbItemCustomsGroup.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbItemCustomsGroup.SetValidValues(ValidValuesHelper.Common.CustomsGroups);

                Dictionary<string, string> itemGroups = ValidValuesHelper.Common.ItemGroups;
                // Item groups use "-1" as the key for the blank entry.
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>((-1).ToString(), string.Empty), ref itemGroups);

                B1ComboBox cmbItemItemGroup = eventForm.ComboBoxes[ComboBox.ItemGroup];
                cmbItemItemGroup.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbItemItemGroup.SetValidValues(itemGroups);

                B1ComboBox cmbStockIssueMethod = eventForm.ComboBoxes[ComboBox.ItemIssueMethod];
                cmbStockIssueMethod.ExpandType = BoExpandType.et_DescriptionOnly;

                // The keys "B" and "M" are the stored codes in U_BOY_ISM. No blank entry is
                // offered, so an issue method is always one of these two codes once the user picks
                // one.
                Dictionary<string, string> issueMethods = new Dictionary<string, string>
                {
                    { "B", Translation.Backflush },
                    { "M", Translation.Manual }
                };

                cmbStockIssueMethod.SetValidValues(issueMethods);

                // BP Configuration

                // Customer group
                Dictionary<string, string> customerGroups = ValidValuesHelper.Common.BpCustomerGroups;
                // Customer groups use "0" as the key for the blank entry. Each list gets its own
                // blank key: "0" here, "-1" for item groups and languages, Int32.MinValue for
                // shipping types, and an empty string for tax groups, holidays, projects and
                // currencies. Whatever reads the stored row has to treat the matching key as "not
                // set".
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>("0", string.Empty), ref customerGroups);

                B1ComboBox cmbBpGroupCustomer = eventForm.ComboBoxes[ComboBox.BpGroupCustomer];
                cmbBpGroupCustomer.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpGroupCustomer.SetValidValues(customerGroups);

                // Supplier group

                Dictionary<string, string> supplierGroups = ValidValuesHelper.Common.BpSupplierGroups;
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>("0", string.Empty), ref supplierGroups);

                B1ComboBox cmbBpGroupSupplier = eventForm.ComboBoxes[ComboBox.BpGroupSupplier];
                cmbBpGroupSupplier.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpGroupSupplier.SetValidValues(supplierGroups);

                Dictionary<string, string> holidays = ValidValuesHelper.Common.Holidays;
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(string.Empty, string.Empty), ref holidays);

                B1ComboBox cmbBpHoliday = eventForm.ComboBoxes[ComboBox.BpHoliday];
                cmbBpHoliday.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpHoliday.SetValidValues(holidays);

                // Taxgroup bp type customer
                Dictionary<string, string> taxTypes = new Dictionary<string, string>
                {
                    { string.Empty, string.Empty },
                    { "Y", Translation.Liable },
                    { "N", Translation.Exempt },
                    { "E", SboTranslation.Eu }
                };

                B1ComboBox cmbBpTaxTypeCustomer = eventForm.ComboBoxes[ComboBox.BpTaxTypeCustomer];
                cmbBpTaxTypeCustomer.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpTaxTypeCustomer.SetValidValues(taxTypes);

                B1ComboBox cmbBpTaxTypeSupplier = eventForm.ComboBoxes[ComboBox.BpTaxTypeSupplier];
                cmbBpTaxTypeSupplier.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpTaxTypeSupplier.SetValidValues(taxTypes);

                // Bp Territory
                eventForm.ComboBoxes[ComboBox.BpTerritory].SetValidValues(ValidValuesHelper.Common.Territories);

                // Pricelist
                Dictionary<string, string> priceList = ValidValuesHelper.Common.Pricelists;
                // Price lists get a blank entry under "0". The entries "-1" and "-2" are added
                // after it, so they sit at the end of the list and not in front.
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>("0", string.Empty), ref priceList);

                // The key is added only when it is missing. Dictionary.Add throws on a duplicate
                // key, so adding blindly would stop the form from opening if the source list
                // already held "-1". When the key already exists, the source text is kept and
                // LastPurchasedPrice is not used.
                if (!priceList.ContainsKey("-1"))
                {
                    priceList.Add("-1", Translation.LastPurchasedPrice);
                }

                // This follows the same rule as "-1". An existing "-2" keeps its source text, and
                // the key is never added twice.
                if (!priceList.ContainsKey("-2"))
                {
                    priceList.Add("-2", Translation.LastEvaluatedPrice);
                }

                B1ComboBox cmbBpPriceListCustomer = eventForm.ComboBoxes[ComboBox.BpPricelistCustomer];
                cmbBpPriceListCustomer.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpPriceListCustomer.SetValidValues(priceList);

                B1ComboBox cmbBpPriceListSupplier = eventForm.ComboBoxes[ComboBox.BpPriceListSupplier];
                cmbBpPriceListSupplier.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpPriceListSupplier.SetValidValues(priceList);

                // Bp Project
                Dictionary<string, string> projects = ValidValuesHelper.Common.Projects;
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(string.Empty, string.Empty), ref projects);

                eventForm.ComboBoxes[ComboBox.BpProject].SetValidValues(projects);

                // Bp Type
                B1ComboBox cmbBpType = eventForm.ComboBoxes[ComboBox.BpType];
                cmbBpType.ExpandType = BoExpandType.et_DescriptionOnly;

                // The keys "C", "S" and "L" are the stored codes in U_BOY_FPT. There is no blank
                // entry.
                Dictionary<string, string> bptypes = new Dictionary<string, string>
                {
                    { "C", SboTranslation.Customer },
                    { "S", SboTranslation.Supplier },
                    { "L", SboTranslation.Lead }
                };

                cmbBpType.SetValidValues(bptypes);

                // Bp Currency

                Dictionary<string, string> currencies = ValidValuesHelper.Common.Currencies;
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(string.Empty, string.Empty), ref currencies);

                eventForm.ComboBoxes[ComboBox.BpCurrency].SetValidValues(currencies);

                // Bp Language

                Dictionary<string, string> lang = ValidValuesHelper.Common.Languages;
                ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>((-1).ToString(), string.Empty), ref lang);

                B1ComboBox cmbBpLanguage = eventForm.ComboBoxes[ComboBox.BpLanguage];
                cmbBpLanguage.ExpandType = BoExpandType.et_DescriptionOnly;
                cmbBpLanguage.SetValidValues(lang);
                // From this SboVersion.Raw value upward, the manage-by-warehouse checkbox is moved
                // off screen, not removed. It stays bound to U_BOY_MBWH, so its stored value is
                // still loaded, saved and carried through export and import. It just cannot be
                // seen or edited.
                if (SboVersion.Raw >= 881305)
                {
                    eventForm.CheckBoxes[Checkbox.ItemManageByWarehouse].MoveOffScreen();
                }
            }

            // The configuration is a single row whose Code is "Setup". The query runs after the
            // freeze block has ended, so the values load into combo boxes that already hold their
            // valid values. If it ran before SetValidValues, stored codes could have no matching
            // entry to show.
            eventForm.DBDatasources["@BOY_DEFAULT_CONFIG"].Query(new B1Conditions("Code", "Setup"));
        }

        /// <summary>
        /// Design the form
        /// </summary>
        /// <returns>The B1Form that was made</returns>
        private static B1Form DesignForm()
        {
            // The layout is built in code only when no saved form XML exists for this form type.
            // Once SaveToXML has run, later openings load the XML and skip every line inside the
            // if block. A layout change made here therefore has no effect while an old XML copy
            // remains.
            var eventForm = B1Form.GetFromXml(FormType);

            if (eventForm == null)
            {
                eventForm = new B1Form(Translation.DefaultDataConfiguration, FormType, BoFormBorderStyle.fbs_Sizable, 550, 450, true);
                // The choose-from-list is limited to suppliers by the shared condition. The
                // default vendor field can only be filled with a supplier's CardCode through this
                // list.
                eventForm.ChooseFromLists.Add(ChooseFromList.DefaultVendor, "2", false, B1Conditions.CommonConditions.BpOnlySuppliers);
                // Every bound control below refers to this user table by name. It must be
                // registered before any AddToPane call that binds to it.
                eventForm.DBDatasources.Add("@BOY_DEFAULT_CONFIG");

                // Folders start

                var folders = new Dictionary<int, string> { { Panelevel.BusinessPartner, SboTranslation.BusinessPartners }, { Panelevel.Item, SboTranslation.Items } };

                // The folders are created from the pane-level dictionary. Each folder ID becomes
                // the prefix followed by "_" and the pane level, which is the ID that OpenForm and
                // EventItem look up.
                eventForm.Folders.AddRangeEx(Folder.FolderPrefix, folders, 525, 355, 5, 5);

                // First panel (items)
                B1CheckBox checkboxItemFixedAsset = eventForm.CheckBoxes.AddToPane(Panelevel.Item, Checkbox.ItemFixedAssetItem, Translation.FixedAsset, "@BOY_DEFAULT_CONFIG", "U_BOY_FIX", 160);
                B1CheckBox checkboxItemManageByWarehouse = eventForm.CheckBoxes.AddToPane(Panelevel.Item, Checkbox.ItemManageByWarehouse, Translation.ManageInventoryByWarehouse, "@BOY_DEFAULT_CONFIG", "U_BOY_MBWH", 160);
                B1CheckBox checkboxItemPurchaseItem = eventForm.CheckBoxes.AddToPane(Panelevel.Item, Checkbox.ItemPurchaseItem, SboTranslation.PurchaseItem, "@BOY_DEFAULT_CONFIG", "U_BOY_PUR", 160);
                B1CheckBox checkboxItemInventoryItem = eventForm.CheckBoxes.AddToPane(Panelevel.Item, Checkbox.ItemInventoryItem, SboTranslation.InventoryItem, "@BOY_DEFAULT_CONFIG", "U_BOY_INV", 160);
                B1CheckBox checkboxItemPhantomItem = eventForm.CheckBoxes.AddToPane(Panelevel.Item, Checkbox.ItemPhantomItem, Translation.PhantomItem, "@BOY_DEFAULT_CONFIG", "U_BOY_PHA", 160);
                B1CheckBox checkboxItemSalesItem = eventForm.CheckBoxes.AddToPane(Panelevel.Item, Checkbox.ItemSalesItem, SboTranslation.SalesItem, "@BOY_DEFAULT_CONFIG", "U_BOY_SAL", 160);
                B1CheckBox checkboxItemGroupAutoPress = eventForm.CheckBoxes.AddToPane(Panelevel.Item, Checkbox.ItemGroupAutoPress, Translation.AutoPressPopup, "@BOY_DEFAULT_CONFIG", "U_BOY_IGAP", 160);

                B1ComboBox cmbItemType = eventForm.ComboBoxes.AddToPane(Panelevel.Item, ComboBox.ItemType, true, "@BOY_DEFAULT_CONFIG", "U_BOY_ART", 120);
                B1ComboBox cmbItemShipmentType = eventForm.ComboBoxes.AddToPane(Panelevel.Item, ComboBox.ItemShipmentType, true, "@BOY_DEFAULT_CONFIG", "U_BOY_SHP", 120);
                B1ComboBox cmbItemManufacturer = eventForm.ComboBoxes.AddToPane(Panelevel.Item, ComboBox.ItemManufacturer, true, "@BOY_DEFAULT_CONFIG", "U_BOY_MAN", 120);

                B1EditText editItemDefaultVendor = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemDefaultVendor, Translation.DefaultVendor, "@BOY_DEFAULT_CONFIG", "U_BOY_VEN", 120);
                // Picking from the list writes the CardCode. The choose-from-list branch in
                // EventItem also writes it explicitly into the data source.
                editItemDefaultVendor.SetChooseFromList(ChooseFromList.DefaultVendor, "CardCode");

                B1ComboBox cmbStockIssueMethod = eventForm.ComboBoxes.AddToPane(Panelevel.Item, ComboBox.ItemIssueMethod, true, "@BOY_DEFAULT_CONFIG", "U_BOY_ISM", 120);
                B1EditText editItemPurchaseUnit = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemPurchaseUnit, Translation.PurchasingUom, "@BOY_DEFAULT_CONFIG", "U_BOY_PU", 120);
                B1EditText editItemPurchaseUnitPackaging = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemPackagePurchaseUnit, Translation.PackagingUomPurchasing, "@BOY_DEFAULT_CONFIG", "U_BOY_PPU", 120);
                B1EditText editItemPurchaseUnitPackagingQuantity = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemPackagePurchaseQuantity, Translation.QuantityPerPackagingUom, "@BOY_DEFAULT_CONFIG", "U_BOY_PPQ", 120);
                B1EditText editItemSalesUnit = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemSalesUnit, Translation.SalesUnit, "@BOY_DEFAULT_CONFIG", "U_BOY_SU", 120);
                B1EditText editItemSalesUnitPackaging = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemPackageSalesUnit, Translation.PackagingUomSales, "@BOY_DEFAULT_CONFIG", "U_BOY_PSU", 120);
                B1EditText editItemSalesUnitPackagingQuantity = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemPackageSalesQuantity, Translation.QuantityPerPackagingUom, "@BOY_DEFAULT_CONFIG", "U_BOY_PSQ", 120);
                B1EditText editItemWarehouseUnit = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemWarehouseUnit, Translation.InventoryUom, "@BOY_DEFAULT_CONFIG", "U_BOY_WHU", 120);

                B1EditText editItemRequiredStock = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemRequiredStock, Translation.RequiredPurchasingUom, "@BOY_DEFAULT_CONFIG", "U_BOY_REQ", 120);

                B1EditText editItemMinimumStock = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemMinimumStock, Translation.Minimum, "@BOY_DEFAULT_CONFIG", "U_BOY_MIN", 120);
                B1EditText editItemMaximumStock = eventForm.EditTexts.AddToPane(Panelevel.Item, EditText.ItemMaximumStock, Translation.Maximum, "@BOY_DEFAULT_CONFIG", "U_BOY_MAX", 120);

                B1ComboBox cmbItemPurchaseTax = eventForm.ComboBoxes.AddToPane(Panelevel.Item, ComboBox.ItemPurchaseTax, true, "@BOY_DEFAULT_CONFIG", "U_BOY_PTAX", 120);
                B1ComboBox cmbItemSalesTax = eventForm.ComboBoxes.AddToPane(Panelevel.Item, ComboBox.ItemSalesTax, true, "@BOY_DEFAULT_CONFIG", "U_BOY_STAX", 120);

                B1ComboBox cmbItemCustomsGroup = eventForm.ComboBoxes.AddToPane(Panelevel.Item, ComboBox.ItemCustomsGroup, true, "@BOY_DEFAULT_CONFIG", "U_BOY_CUST", 120);
                B1ComboBox cmbItemItemGroup = eventForm.ComboBoxes.AddToPane(Panelevel.Item, ComboBox.ItemGroup, true, "@BOY_DEFAULT_CONFIG", "U_BOY_GROUP", 120);

                B1StaticText staticItemType = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemType, SboTranslation.ItemType, 188);
                B1StaticText staticItemWarehouseUnit = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemWarehouseUnit, Translation.InventoryUom, 188);
                B1StaticText staticItemPurchaseUnitPackaging = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemPackagePurchaseUnit, Translation.PackagingUomPurchasing, 188);
                B1StaticText staticItemSalesUnitPackaging = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemPackageSaleUnit, Translation.PackagingUomSales, 188);
                B1StaticText staticItemShipmentType = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemShipmentType, SboTranslation.ShippingType, 188);
                B1StaticText staticItemPurchaseUnit = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemPurchaseUnit, Translation.PurchasingUom, 188);
                B1StaticText staticItemMaximumStock = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemMaximumStock, Translation.Maximum, 188);
                B1StaticText staticItemMinimumStock = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemMinimumStock, Translation.Minimum, 188);
                B1StaticText staticItemPurchaseTax = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemPurchaseTax, Translation.TaxGroupPurchasing, 188);
                B1StaticText staticItemSalesTax = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemSalesTax, Translation.TaxGroupSales, 188);
                B1StaticText staticItemPurchaseUnitPackagingQuantity = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemPackagePurchaseQuantity, Translation.QuantityPerPackagingUom, 188);
                B1StaticText staticItemSalesUnitPackagingQuantity = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemPackageSalesQuantity, Translation.QuantityPerPackagingUom, 188);
                B1StaticText staticItemManufacturer = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemManufacturer, Translation.Manufacturer, 188);
                B1StaticText staticItemRequiredStock = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemRequiredStock, Translation.RequiredPurchasingUom, 188);
                B1StaticText staticItemSalesUnit = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemSalesUnit, Translation.SalesUnit, 188);
                B1StaticText staticItemDefaultVendor = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemDefaultVendor, Translation.DefaultVendor, 188);
                B1StaticText staticItemCustomsGroup = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemCustomsGroup, Translation.CustomsGroup, 188);
                B1StaticText staticItemItemGroup = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemGroup, SboTranslation.ItemGroup, 188);
                B1StaticText staticItemIssueMethod = eventForm.StaticTexts.AddToPane(Panelevel.Item, StaticText.ItemIssueMethod, Translation.IssueMethod, 188);
                // The first label is placed absolutely. The PlaceItems call that follows lays out
                // the rest as label and field pairs below it, in the order listed.
                staticItemType.Move(10, 30);

                // The argument order sets the on-screen order, with each label given right before
                // its field. Adding a field means adding its label and control as a pair in the
                // position where they should appear.
                eventForm.PlaceItems(
                Panelevel.BusinessPartner,
                true,
                staticItemType,
                cmbItemType,
                staticItemShipmentType,
                cmbItemShipmentType,
                staticItemManufacturer,
                cmbItemManufacturer,
                staticItemDefaultVendor,
                editItemDefaultVendor,
                staticItemIssueMethod,
                cmbStockIssueMethod,
                staticItemPurchaseUnit,
                editItemPurchaseUnit,
                staticItemPurchaseUnitPackaging,
                editItemPurchaseUnitPackaging,
                staticItemPurchaseUnitPackagingQuantity,
                editItemPurchaseUnitPackagingQuantity,
                staticItemSalesUnit,
                editItemSalesUnit,
                staticItemSalesUnitPackaging,
                editItemSalesUnitPackaging,
                staticItemSalesUnitPackagingQuantity,
                editItemSalesUnitPackagingQuantity,
                staticItemWarehouseUnit,
                editItemWarehouseUnit,
                staticItemRequiredStock,
                editItemRequiredStock,
                staticItemMinimumStock,
                editItemMinimumStock,
                staticItemMaximumStock,
                editItemMaximumStock,
                staticItemPurchaseTax,
                cmbItemPurchaseTax,
                staticItemSalesTax,
                cmbItemSalesTax,
                staticItemCustomsGroup,
                cmbItemCustomsGroup,
                staticItemItemGroup,
                cmbItemItemGroup);

                // The checkbox column starts to the right of the item type box. The next call
                // stacks the other checkboxes under it in the listed order.
                checkboxItemInventoryItem.PlaceRightTo(cmbItemType);
                eventForm.PlaceItems(Panelevel.Item, false, checkboxItemInventoryItem, checkboxItemSalesItem, checkboxItemPurchaseItem, checkboxItemFixedAsset, checkboxItemPhantomItem, checkboxItemManageByWarehouse);
                // This checkbox sits beside the item group box it relates to, not in the checkbox
                // column.
                checkboxItemGroupAutoPress.PlaceRightTo(cmbItemItemGroup);

                // Second panel Business partners
                B1CheckBox checkboxActivated = eventForm.CheckBoxes.AddToPane(Panelevel.BusinessPartner, Checkbox.Activated, string.Empty, "@BOY_DEFAULT_CONFIG", "U_BOY_BPACT", 100);

                B1ComboBox cmbBpType = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpType, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPT", 160);
                B1ComboBox cmbBpGroupCustomer = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpGroupCustomer, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPGC", 160);
                B1ComboBox cmbBpGroupSupplier = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpGroupSupplier, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPSC", 160);
                B1ComboBox cmbBpCurrency = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpCurrency, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPV", 160);
                B1ComboBox cmbBpShipmentType = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpShipmentType, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPFA", 160);

                B1ComboBox cmbBpTerritory = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpTerritory, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPOM", 160);
                B1ComboBox cmbBpProject = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpProject, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPPR", 160);
                B1ComboBox cmbBpHoliday = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpHoliday, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPHE", 160);

                B1ComboBox cmbBpTaxTypeCustomer = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpTaxTypeCustomer, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPMT", 160);
                B1ComboBox cmbBpTaxGroupCustomer = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpTaxGroupCustomer, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPMG", 160);

                B1ComboBox cmbBpTaxTypeSupplier = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpTaxTypeSupplier, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPMTL", 160);
                B1ComboBox cmbBpTaxGroupSupplier = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpTaxGroupSupplier, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPMGL", 160);

                B1ComboBox cmbBpPriceListCustomer = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpPricelistCustomer, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPPL", 160);
                B1ComboBox cmbBpPriceListSupplier = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpPriceListSupplier, true, "@BOY_DEFAULT_CONFIG", "U_BOY_FPPLS", 160);

                B1ComboBox cmbBpLanguage = eventForm.ComboBoxes.AddToPane(Panelevel.BusinessPartner, ComboBox.BpLanguage, true, "@BOY_DEFAULT_CONFIG", "U_BOY_BPLANG", 160);

                B1EditText editBpInterestOnArrears = eventForm.EditTexts.AddToPane(Panelevel.BusinessPartner, EditText.BpInterestOnArrears, Translation.InterestOnArrearsPercentage, "@BOY_DEFAULT_CONFIG", "U_BOY_FPRG", 160);
                B1EditText editBpDiscount = eventForm.EditTexts.AddToPane(Panelevel.BusinessPartner, EditText.BpDiscount, Translation.TotalDiscountPercentage, "@BOY_DEFAULT_CONFIG", "U_BOY_FPSR", 160);
                B1EditText editBpCreditLimit = eventForm.EditTexts.AddToPane(Panelevel.BusinessPartner, EditText.BpCreditLimit, SboTranslation.CreditLimit, "@BOY_DEFAULT_CONFIG", "U_BOY_FPKM", 160);
                B1EditText editBpCommitmentLevel = eventForm.EditTexts.AddToPane(Panelevel.BusinessPartner, EditText.BpCommitmentLevel, SboTranslation.CommitmentLimit, "@BOY_DEFAULT_CONFIG", "U_BOY_FPFM", 160);
                B1EditText editBpBankCountry = eventForm.EditTexts.AddToPane(Panelevel.BusinessPartner, EditText.BpBankCountry, Translation.BankCountryCode, "@BOY_DEFAULT_CONFIG", "U_BOY_FPBL", 160);
                B1EditText editBpBankName = eventForm.EditTexts.AddToPane(Panelevel.BusinessPartner, EditText.BpBankName, Translation.BankCode, "@BOY_DEFAULT_CONFIG", "U_BOY_FPBB", 160);
                B1EditText editBpBankAccount = eventForm.EditTexts.AddToPane(Panelevel.BusinessPartner, EditText.BpBankAccount, Translation.BankAccount, "@BOY_DEFAULT_CONFIG", "U_BOY_FPBK", 160);

                B1StaticText staticBpBankName = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpBankName, Translation.BankCode, 188);
                B1StaticText staticBpBankAccount = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpBankAccount, Translation.BankAccount, 188);
                B1StaticText staticBpBankCountry = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpBankCountry, Translation.BankCountryCode, 188);
                B1StaticText staticBpShipmentType = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpShipmentType, SboTranslation.ShippingType, 188);
                B1StaticText staticBpGroupCustomer = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpGroupCustomer, SboTranslation.CustomerGroup, 188);
                B1StaticText staticBpGroupSupplier = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpGroupSupplier, SboTranslation.SupplierGroup, 188);
                B1StaticText staticBpHoliday = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpHoliday, Translation.Holidays, 188);
                B1StaticText staticBpCommitmentLevel = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpCommitmentLevel, SboTranslation.CommitmentLimit, 188);
                B1StaticText staticBpCreditLimit = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpCreditLimit, SboTranslation.CreditLimit, 188);
                B1StaticText staticBpTaxGroupCustomer = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpTaxGroupCustomer, Translation.TaxGroupCustomer, 188);
                B1StaticText staticBpTaxTypeCustomer = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpTaxTypeCustomer, Translation.TaxTypeCustomer, 188);
                B1StaticText staticBpTaxGroupSupplier = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpTaxGroupSupplier, Translation.TaxGroupVendor, 188);
                B1StaticText staticBpTaxTypeSupplier = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpTaxTypeSupplier, Translation.TaxTypeVendor, 188);
                B1StaticText staticBpTerritory = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpTerritory, Translation.AreaOnlyCustomers, 188);
                B1StaticText staticBpPriceListCustomer = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpPricelistCustomer, SboTranslation.PriceList + " - " + SboTranslation.Customer, 188);
                B1StaticText staticBpPriceListSupplier = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpPriceListSupplier, SboTranslation.PriceList + " - " + SboTranslation.Supplier, 188);
                B1StaticText staticBpProject = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpProject, SboTranslation.Project, 188);
                B1StaticText staticBpInterestOnArrays = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpInterestOnArrays, Translation.InterestOnArrearsPercentage, 188);
                B1StaticText staticBpDiscount = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpDiscount, Translation.TotalDiscountPercentage, 188);
                B1StaticText staticBpType = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpType, SboTranslation.BpType, 188);
                B1StaticText staticBpCurrency = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpCurrency, SboTranslation.Currency, 188);
                B1StaticText staticBpLanguge = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.BpLanguage, SboTranslation.Language, 188);
                B1StaticText staticUpdateBpOnConfigSwitch = eventForm.StaticTexts.AddToPane(Panelevel.BusinessPartner, StaticText.UpdateBpOnConfigSwitch, "Reapply configuration on BP Type switch", 188);

                // The BP panel layout begins at the same absolute position as the item panel. The
                // two panels never appear at once.
                staticBpType.Move(10, 30);
                eventForm.PlaceItems(
                Panelevel.BusinessPartner,
                true,
                staticBpType,
                cmbBpType,
                staticBpGroupCustomer,
                cmbBpGroupCustomer,
                staticBpGroupSupplier,
                cmbBpGroupSupplier,
                staticBpCurrency,
                cmbBpCurrency,
                staticBpLanguge,
                cmbBpLanguage,
                staticBpShipmentType,
                cmbBpShipmentType,
                staticBpTerritory,
                cmbBpTerritory,
                staticBpProject,
                cmbBpProject,
                staticBpHoliday,
                cmbBpHoliday,
                staticBpTaxTypeCustomer,
                cmbBpTaxTypeCustomer,
                staticBpTaxGroupCustomer,
                cmbBpTaxGroupCustomer,
                staticBpTaxTypeSupplier,
                cmbBpTaxTypeSupplier,
                staticBpTaxGroupSupplier,
                cmbBpTaxGroupSupplier,
                staticBpPriceListCustomer,
                cmbBpPriceListCustomer,
                staticBpPriceListSupplier,
                cmbBpPriceListSupplier,
                staticBpInterestOnArrays,
                editBpInterestOnArrears,
                staticBpDiscount,
                editBpDiscount,
                staticBpCreditLimit,
                editBpCreditLimit,
                staticBpCommitmentLevel,
                editBpCommitmentLevel,
                staticBpBankCountry,
                editBpBankCountry,
                staticBpBankName,
                editBpBankName,
                staticBpBankAccount,
                editBpBankAccount,
                staticUpdateBpOnConfigSwitch);

                // The checkbox is placed to the right of its label with an offset of 13.
                checkboxActivated.PlaceRightTo(staticUpdateBpOnConfigSwitch, 13);
                // Linking the label to the checkbox ties the caption to the uncaptioned checkbox.
                staticUpdateBpOnConfigSwitch.LinkTo(checkboxActivated);

                // Buttons
                B1Button buttonImport = eventForm.Buttons.Add(Button.Import, SboTranslation.Import);
                // Export is anchored at the bottom right. Import is positioned relative to Export,
                // so Export must be created before the PlaceLeftTo call.
                eventForm.Buttons.AddBottomRight(Button.Export, SboTranslation.Export);
                eventForm.Buttons.AddOk();
                eventForm.Buttons.AddCancel();
                buttonImport.PlaceLeftTo(Button.Export);

                eventForm.AddSupportForHebrewLanguage();
                // The designed layout is saved so that later calls to GetFromXml find it and skip
                // this building code.
                eventForm.SaveToXML();

                return eventForm;
            }

            return eventForm;
        }

        /// <summary>
        /// The event handler for all events triggered in SAPbouiCOM.Application
        /// </summary>
        /// <param name="pVal">Event data from triggered event</param>
        /// <param name="eventForm">The referense to the B1Form object, which is wrapper for SAPbouiCOM.Form object</param>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // Base handling runs first. Everything after it reacts only to events from this form
            // type.
            base.EventItem(pVal, eventForm);

            if (pVal.FormTypeEx == FormType)
            {
                // Saving happens only after OK is pressed in update mode, once the client has
                // finished its own processing. Pressing OK in OK mode does not write anything.
                if (pVal.IsItemPressed(ButtonID.OK, BoFormMode.fm_UPDATE_MODE, EventState.After))
                {
                    UpdateConfig(eventForm);
                }
                else if (pVal.IsItemPressed(Folder.FolderPrefix + "_" + Panelevel.Item, EventState.After))
                {
                    // The pane level is set by hand when a folder is pressed, so the matching
                    // panel is shown.
                    eventForm.PaneLevel = Panelevel.Item;
                }
                else if (pVal.IsItemPressed(Folder.FolderPrefix + "_" + Panelevel.BusinessPartner, EventState.After))
                {
                    eventForm.PaneLevel = Panelevel.BusinessPartner;
                }
                else if (pVal.IsChooseFromList(EditText.ItemDefaultVendor, ChooseFromList.DefaultVendor))
                {
                    // Only the first selected row is used, even if the list returned several.
                    string cardCode = pVal.SelectedObjects.GetValueAsString("CardCode", 0);
                    // Writing to the data source from code does not put the form into update mode.
                    // It is switched by hand so that OK will save the change.
                    eventForm.EditTexts[EditText.ItemDefaultVendor].SetDatasourceValue(cardCode);

                    if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                    {
                        eventForm.SwitchToUpdate();
                    }
                }
                else if (pVal.IsValidate(EditText.BpDiscount))
                {
                    // Discount values above 100 are rejected. Setting BubbleEvent to false keeps
                    // the user in the field. A value of exactly 100 is allowed, and no lower limit
                    // is checked here.
                    if (eventForm.EditTexts[EditText.BpDiscount].GetDataSourceValueAsDouble() > 100)
                    {
                        Notification.StatusbarError(Translation.TotalDiscountCanNotBeHigherThan100Procentage);
                        pVal.BubbleEvent = false;
                    }
                }
                else if (pVal.IsItemPressed(Button.Export))
                {
                    try
                    {
                        string savePath = SaveFileDialog.ChooseFile(CommonDialogFilterTypes.All);
                        // An empty or null path means the dialog was cancelled, and nothing is
                        // written.
                        if (!string.IsNullOrEmpty(savePath))
                        {
                            var importExportController = new ImportExportController();
                            importExportController.ExportToXml(eventForm, savePath);
                            Notification.StatusbarSuccess("Export complete");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure during export is reported to the user and not rethrown. The
                        // form stays open and unchanged.
                        Notification.MessageBox("Error during export (" + ex.Message + ")");
                    }
                }
                else if (pVal.IsItemPressed(Button.Import))
                {
                    try
                    {
                        string savePath = OpenFileDialog.ChooseFile(CommonDialogFilterTypes.All);
                        // A cancelled dialog returns an empty path, and nothing is imported.
                        if (!string.IsNullOrEmpty(savePath))
                        {
                            var importExportController = new ImportExportController();

                            // Import fills the form, not the table. The data is stored only when
                            // the user then presses OK.
                            importExportController.ImportFromXml(savePath, eventForm);
                            Notification.StatusbarSuccess("Import complete");

                            // Imported values count as unsaved edits. Switching to update mode is
                            // what makes OK call UpdateConfig.
                            if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                            {
                                eventForm.SwitchToUpdate();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // If import fails partway, the fields already filled stay on the form. The
                        // mode is not switched in that case.
                        Notification.MessageBox("Error during import (" + ex.Message + ")");
                    }
                }
            }
        }

        /// <summary>
        /// The event handler for all events triggered in SAPbouiCOM.Application
        /// </summary>
        /// <param name="pVal">Event data from triggered event</param>
        /// <param name="f">The referense to the B1Form object, which is wrapper for SAPbouiCOM.Form object</param>
        public override void EventMenu(B1MenuEvent pVal, B1Form f)
        {
            base.EventMenu(pVal, f);
            string menuID = pVal.MenuUID;

            // The menu UID equals the form type. The form opens before the client's own menu
            // handling runs.
            if (menuID == FormType)
            {
                if (pVal.BeforeAction)
                {
                    OpenForm();
                }
            }
        }

        /// <summary>
        /// Updates the config table with the data entered
        /// </summary>
        /// <param name="eventForm">The form to get data from</param>
        private static void UpdateConfig(B1Form eventForm)
        {
            try
            {
                // The current data source record is mapped to a Config object and written. The
                // values on screen are taken as a whole, so any field left blank is saved blank.
                ConfigController.UpdateConfiguration(B1DBDatasource.ObjectGenerator<Config>.GetCurrentRecord(eventForm));
            }
            catch (Exception ex)
            {
                // Errors are logged with the full exception and shown in the status bar, not
                // thrown. The form stays in update mode with the user's edits in place.
                Log.WriteDefaultLogEntry("Error updating Default data Config. " + ex, LogEntryType.Error);
                Notification.StatusbarError("Error updating Default data Config. " + ex.Message);
            }
        }

        #region Structs

        /// <summary>
        /// Item ID's for checkboxes
        /// </summary>
        private struct Checkbox
        {
            /// <summary>
            /// Item ID for checkbox Item group auto press
            /// </summary>
            public const string ItemGroupAutoPress = "BOY_101";

            /// <summary>
            /// Item ID for checkbox Fixed asset
            /// </summary>
            public const string ItemFixedAssetItem = "BOY_19";

            /// <summary>
            /// Item ID for checkbox Inventory item
            /// </summary>
            public const string ItemInventoryItem = "BOY_20";

            /// <summary>
            /// Item ID for checkbox Sales item
            /// </summary>
            public const string ItemSalesItem = "BOY_21";

            /// <summary>
            /// Item ID for checkbox Purchase item
            /// </summary>
            public const string ItemPurchaseItem = "BOY_22";

            /// <summary>
            /// Item ID for checkbox Phantom item
            /// </summary>
            public const string ItemPhantomItem = "BOY_23";

            /// <summary>
            /// Item ID for checkbox Manage inventory by warehouse
            /// </summary>
            public const string ItemManageByWarehouse = "BOY_24";

            /// <summary>
            /// Item ID for checkbox Activated
            /// </summary>
            public const string Activated = "BOY_104";
        }

        /// <summary>
        /// Item ID's for Buttons
        /// </summary>
        private struct Button
        {
            /// <summary>
            /// Item ID for button Export
            /// </summary>
            public const string Export = "BOY_98";

            /// <summary>
            /// Item ID for button Import
            /// </summary>
            public const string Import = "BOY_97";
        }

        /// <summary>
        /// Item ID's for ChooseFromLists
        /// </summary>
        private struct ChooseFromList
        {
            /// <summary>
            /// Item ID for ChooseFromList Default vendor
            /// </summary>
            public const string DefaultVendor = "BOY_91";
        }

        /// <summary>
        /// Item ID's for ComboBoxes
        /// </summary>
        private struct ComboBox
        {
            /// <summary>
            /// Item ID for ComboBox item type
            /// </summary>
            public const string ItemType = "BOY_12";

            /// <summary>
            /// Item ID for ComboBox issue method
            /// </summary>
            public const string ItemIssueMethod = "BOY_13";

            /// <summary>
            /// Item ID for Combobox manufacturer
            /// </summary>
            public const string ItemManufacturer = "BOY_14";

            /// <summary>
            /// Item ID for ComboBox item shipment type
            /// </summary>
            public const string ItemShipmentType = "BOY_15";

            /// <summary>
            /// Item ID for ComboBox item customs group
            /// </summary>
            public const string ItemCustomsGroup = "BOY_16";

            /// <summary>
            /// Item ID for ComboBox item purchase tax
            /// </summary>
            public const string ItemPurchaseTax = "BOY_17";

            /// <summary>
            /// Item ID for ComboBox item sales tax
            /// </summary>
            public const string ItemSalesTax = "BOY_18";

            /// <summary>
            /// Item ID for ComboBox BP type
            /// </summary>
            public const string BpType = "BOY_55";

            /// <summary>
            /// Item ID for ComboBox BP group customer
            /// </summary>
            public const string BpGroupCustomer = "BOY_56";

            /// <summary>
            /// Item ID for ComboBox BP group supplier
            /// </summary>
            public const string BpGroupSupplier = "BOY_57";

            /// <summary>
            /// Item ID for ComboBox BP currency
            /// </summary>
            public const string BpCurrency = "BOY_58";

            /// <summary>
            /// Item ID for ComboBox BP shipment type
            /// </summary>
            public const string BpShipmentType = "BOY_59";

            /// <summary>
            /// Item ID for ComboBox BP project
            /// </summary>
            public const string BpProject = "BOY_60";

            /// <summary>
            /// Item ID for ComboBox BP territory
            /// </summary>
            public const string BpTerritory = "BOY_61";

            /// <summary>
            /// Item ID for ComboBox BP pricelist
            /// </summary>
            public const string BpPricelistCustomer = "BOY_62";

            /// <summary>
            /// Item ID for ComboBox Bp price list supplier
            /// </summary>
            public const string BpPriceListSupplier = "BOY_95";

            /// <summary>
            /// Item ID for ComboBox BP holiday
            /// </summary>
            public const string BpHoliday = "BOY_67";

            /// <summary>
            /// Item ID for ComboBox BP tax type customer
            /// </summary>
            public const string BpTaxTypeCustomer = "BOY_71";

            /// <summary>
            /// Item ID for ComboBox BP tax group customer
            /// </summary>
            public const string BpTaxGroupCustomer = "BOY_72";

            /// <summary>
            /// Item ID for ComboBox BP tax type supplier
            /// </summary>
            public const string BpTaxTypeSupplier = "BOY_93";

            /// <summary>
            /// Item ID for ComboBox BP tax group suppler
            /// </summary>
            public const string BpTaxGroupSupplier = "BOY_94";

            /// <summary>
            /// Item ID for ComboBox BP language
            /// </summary>
            public const string BpLanguage = "BOY_100";

            /// <summary>
            /// Item ID for ComboBox item group
            /// </summary>
            public const string ItemGroup = "BOY_102";
        }

        /// <summary>
        /// Item ID's for EditTexts
        /// </summary>
        private struct EditText
        {
            /// <summary>
            /// Item ID for EditText BP interest on arrears
            /// </summary>
            public const string BpInterestOnArrears = "BOY_63";

            /// <summary>
            /// Item ID for EditText BP discount
            /// </summary>
            public const string BpDiscount = "BOY_64";

            /// <summary>
            /// Item ID for EditText BP credit limit
            /// </summary>
            public const string BpCreditLimit = "BOY_65";

            /// <summary>
            /// Item ID for EditText BP commitment level
            /// </summary>
            public const string BpCommitmentLevel = "BOY_66";

            /// <summary>
            /// Item ID for BP bank country
            /// </summary>
            public const string BpBankCountry = "BOY_68";

            /// <summary>
            /// Item ID for BP bank name
            /// </summary>
            public const string BpBankName = "BOY_69";

            /// <summary>
            /// Item ID for BP bank account
            /// </summary>
            public const string BpBankAccount = "BOY_70";

            /// <summary>
            /// Item ID for EditText Item default vendor
            /// </summary>
            public const string ItemDefaultVendor = "BOY_25";

            /// <summary>
            /// Item ID for EditText Item purchase unit
            /// </summary>
            public const string ItemPurchaseUnit = "BOY_26";

            /// <summary>
            /// Item ID for EditText Item package purchase unit
            /// </summary>
            public const string ItemPackagePurchaseUnit = "BOY_27";

            /// <summary>
            /// Item ID for EditText Item package purchase quantity
            /// </summary>
            public const string ItemPackagePurchaseQuantity = "BOY_28";

            /// <summary>
            /// Item ID for EdiText Item sales unit
            /// </summary>
            public const string ItemSalesUnit = "BOY_29";

            /// <summary>
            /// Item ID for EditText Item package sales unit
            /// </summary>
            public const string ItemPackageSalesUnit = "BOY_30";

            /// <summary>
            /// Item ID for EditText Item package sales quantity
            /// </summary>
            public const string ItemPackageSalesQuantity = "BOY_31";

            /// <summary>
            /// Item ID for EditText Item warehouse unit
            /// </summary>
            public const string ItemWarehouseUnit = "BOY_32";

            /// <summary>
            /// Item ID for EditText Item required stock
            /// </summary>
            public const string ItemRequiredStock = "BOY_33";

            /// <summary>
            /// Item ID for EditText Item minimum stock
            /// </summary>
            public const string ItemMinimumStock = "BOY_34";

            /// <summary>
            /// Item ID for EditText Item maximum stock
            /// </summary>
            public const string ItemMaximumStock = "BOY_35";
        }

        /// <summary>
        /// Item ID's for Folders
        /// </summary>
        private struct Folder
        {
            /// <summary>
            /// The Item prefix for the Foledr
            /// </summary>
            public const string FolderPrefix = "BOY_36";
        }

        /// <summary>
        /// Pane levels for Folders
        /// </summary>
        internal struct Panelevel
        {
            /// <summary>
            /// The Item panel for the Folder
            /// </summary>
            public const int Item = 1;

            /// <summary>
            /// The BP panel for the Folder
            /// </summary>
            public const int BusinessPartner = 2;
        }

        /// <summary>
        /// Item ID's for StaticText
        /// </summary>
        private struct StaticText
        {
            /// <summary>
            /// Item ID for StaticText BP type
            /// </summary>
            public const string BpType = "BOY_90";

            /// <summary>
            /// Item ID for StaticText BP group customer
            /// </summary>
            public const string BpGroupCustomer = "BOY_74";

            /// <summary>
            /// Item ID for StaticText BP group supplier
            /// </summary>
            public const string BpGroupSupplier = "BOY_75";

            /// <summary>
            /// Item ID for StaticText BP currency
            /// </summary>
            public const string BpCurrency = "BOY_76";

            /// <summary>
            /// Item ID for StaticText BP shipment type
            /// </summary>
            public const string BpShipmentType = "BOY_73";

            /// <summary>
            /// Item ID for StaticText BP project
            /// </summary>
            public const string BpProject = "BOY_77";

            /// <summary>
            /// Item ID for StaticText BP territory
            /// </summary>
            public const string BpTerritory = "BOY_78";

            /// <summary>
            /// Item ID for StaticText BP interest on arrears
            /// </summary>
            public const string BpInterestOnArrays = "BOY_79";

            /// <summary>
            /// Item ID for StaticText BP pricelist customer
            /// </summary>
            public const string BpPricelistCustomer = "BOY_80";

            /// <summary>
            /// Item ID for StaticText BP pricelist supplier
            /// </summary>
            public const string BpPriceListSupplier = "BOY_96";

            /// <summary>
            /// Item ID for StaticText BP discount
            /// </summary>
            public const string BpDiscount = "BOY_81";

            /// <summary>
            /// Item ID for StaticText BP credit limit
            /// </summary>
            public const string BpCreditLimit = "BOY_82";

            /// <summary>
            /// Item ID for StaticText BP commitment level
            /// </summary>
            public const string BpCommitmentLevel = "BOY_83";

            /// <summary>
            /// Item ID for StaticText BP holiday
            /// </summary>
            public const string BpHoliday = "BOY_84";

            /// <summary>
            /// Item ID for StaticText BP bank country
            /// </summary>
            public const string BpBankCountry = "BOY_85";

            /// <summary>
            /// Item ID for StaticText BP bank name
            /// </summary>
            public const string BpBankName = "BOY_86";

            /// <summary>
            /// Item ID for StaticText BP bank account
            /// </summary>
            public const string BpBankAccount = "BOY_87";

            /// <summary>
            /// Item ID for StaticText BP tax type customer
            /// </summary>
            public const string BpTaxTypeCustomer = "BOY_88";

            /// <summary>
            /// Item ID for StaticText BP tax group customer
            /// </summary>
            public const string BpTaxGroupCustomer = "BOY_89";

            /// <summary>
            /// Item ID for StaticText BP tax type supplier
            /// </summary>
            public const string BpTaxTypeSupplier = "BOY_91";

            /// <summary>
            /// Item ID for StaticText BP tax group supplier
            /// </summary>
            public const string BpTaxGroupSupplier = "BOY_92";

            /// <summary>
            /// Item ID for StaticText BP language
            /// </summary>
            public const string BpLanguage = "BOY_99";

            /// <summary>
            /// Item ID for StaticText item default vendor
            /// </summary>
            public const string ItemDefaultVendor = "BOY_1";

            /// <summary>
            /// Item ID for StaticText item purchase unit
            /// </summary>
            public const string ItemPurchaseUnit = "BOY_2";

            /// <summary>
            /// Item ID for StaticText item package purchase unit
            /// </summary>
            public const string ItemPackagePurchaseUnit = "BOY_3";

            /// <summary>
            /// Item ID for StaticText item package purchase quantity
            /// </summary>
            public const string ItemPackagePurchaseQuantity = "BOY_4";

            /// <summary>
            /// Item ID for StaticText item sales unit
            /// </summary>
            public const string ItemSalesUnit = "BOY_5";

            /// <summary>
            /// Item ID for StaticText item package sale unit
            /// </summary>
            public const string ItemPackageSaleUnit = "BOY_6";

            /// <summary>
            /// Item ID for StaticText item package sales quantity
            /// </summary>
            public const string ItemPackageSalesQuantity = "BOY_7";

            /// <summary>
            /// Item ID for StaticText item warehouse unit
            /// </summary>
            public const string ItemWarehouseUnit = "BOY_8";

            /// <summary>
            /// Item ID for StaticText item required stock
            /// </summary>
            public const string ItemRequiredStock = "BOY_9";

            /// <summary>
            /// Item ID for StaticText item minimum stock
            /// </summary>
            public const string ItemMinimumStock = "BOY_10";

            /// <summary>
            /// Item ID for StaticText item maximum stock
            /// </summary>
            public const string ItemMaximumStock = "BOY_11";

            /// <summary>
            /// Item ID for StaticText item type
            /// </summary>
            public const string ItemType = "BOY_37";

            /// <summary>
            /// Item ID for StaticText item issue method
            /// </summary>
            public const string ItemIssueMethod = "BOY_38";

            /// <summary>
            /// Item ID for StaticText item manufacturer
            /// </summary>
            public const string ItemManufacturer = "BOY_39";

            /// <summary>
            /// Item ID for StaticText item shipment type
            /// </summary>
            public const string ItemShipmentType = "BOY_40";

            /// <summary>
            /// Item ID for StaticText item customs group
            /// </summary>
            public const string ItemCustomsGroup = "BOY_41";

            /// <summary>
            /// Item ID for StaticText item purchase tax
            /// </summary>
            public const string ItemPurchaseTax = "BOY_42";

            /// <summary>
            /// Item ID for StaticText item sales tax
            /// </summary>
            public const string ItemSalesTax = "BOY_43";

            /// <summary>
            /// Item ID for StaticText item group
            /// </summary>
            public const string ItemGroup = "BOY_103";

            /// <summary>
            /// ID for the static text to update the bp checkbox mark
            /// </summary>
            public const string UpdateBpOnConfigSwitch = "BOY_105";
        }
        #endregion Structs
    }
}
