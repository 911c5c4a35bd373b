/*
 * Registers the master data manager add-on module: it builds one menu header with its items, opens
 * the matching manager form when some of those items fire, limits which UI events reach the
 * add-on, and creates two user tables with their fields. SetupTables, SetupFields and the upgrade
 * migration each name the same table ids, so those strings must stay in step. The static helpers
 * fill combo boxes with a leading "do not change this field" entry keyed by one of the two ignore
 * constants. That lets a form tell an untouched field from a value the user picked.
 */
using System.Collections.Generic;
using System.Linq;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.DataAccess;
using SBO.DI.Metadata;
using SBO.Feedback.Control;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.BusinessPartnerMasterDataManager.View;
using MasterDataManager.ActivityDataManager.View;
using MasterDataManager.ProductionDataManager.View;
using MasterDataManager.ServiceCallDataManager.View;
using MasterDataManager.FormSettingManager.Control;
using MasterDataManager.MetaDataManager.View;

namespace MasterDataManager
{
    /// <summary>
    /// The menu, metadata and upgrade overrides call the base implementation before doing their own
    /// work; SetupEventFilter, SetupData and ReportFeedback do not call the base.
    /// </summary>
    public class Module : ModuleAdapter
    {
        //Only used in valid values, can't use  null / empty string
        public const int IgnoreValueInteger = -999;
        /// <summary>
        /// Sentinel key for string-valued combos; a real entry whose key is also "X" could not be
        /// told apart from "do not change".
        /// </summary>
        public const string IgnoreValueString = "X";

        /// <summary>
        /// One controller per module instance; ReportFeedback asks this same instance each time.
        /// </summary>
        private readonly FeedbackController _feedbackController = new FeedbackController();

        public Module(AddonData addonData)
            : base(addonData)
        {
        }

        public override FeedbackModule ReportFeedback()
        {
            return _feedbackController.CollectFeedback();
        }

        public override void SetupMenuItems()
        {
            base.SetupMenuItems();

            // BOY_81_UTIL is the header id that RemoveMenuItems later removes; every item below is
            // added to this submenu.
            var submenu = AddonData.AddonMenuItemHeader.AddMenuHeader("BOY_81_UTIL", Translation.MasterDataManager);

            submenu.AddMenuItem("BOY_81_BPMDM", Translation.BusinessPartnerMasterDataManager); //BPMDM
            submenu.AddMenuItem("BOY_81_ITMMDM", Translation.ItemMasterDataManager); //ITMDM
            submenu.AddMenuItem("BOY_81_DOCMDM", Translation.DocumentMasterDataManager);
            submenu.AddMenuItem("BOY_81_EMDMI", Translation.EmployeeMasterDataManager); //EMDM
            submenu.AddMenuItem("BOY_81_GLADM", Translation.GlAccountDataManager); //GLACCDM
            submenu.AddMenuItem("BOY_81_PAYMDM", Translation.PaymentMasterDataManager); //PAYMDM
            submenu.AddMenuItem("BOY_81_ACTDM", Translation.ActivityDataManager); //ACTDM
            submenu.AddMenuItem("BOY_81_PRODM", Translation.ProductionDataManager); //PRODM
            submenu.AddMenuItem("BOY_81_SERDM", Translation.ServiceCallDataManager); //SERDM
            submenu.AddMenuItem("BOY_81_MDM", Translation.MetadataManager); //MDM
            submenu.AddMenuItem("BOY_81_FSM", Translation.FormSettingsManager); //FSM
            submenu.AddMenuItem("BOY_81_AM", Translation.FormAuthorizationManagerTitle); //AM

            submenu.AddMenuItem("BOY_81_RSEF", Translation.ReplaceSalesEmployee);
        }

        public override void RemoveMenuItems()
        {
            base.RemoveMenuItems();

            B1MenuItem.RemoveMenuItem("BOY_81_UTIL");
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);

            // Only five menu ids have a case here; the other items added in SetupMenuItems fall
            // through and this method does nothing for them.
            switch (pVal.MenuUID)
            {
                case "BOY_81_MDM":   // Metadata manager
                    // Menu events arrive once before and once after the action; skipping the
                    // before pass opens the prompt exactly once.
                    if (pVal.BeforeAction)
                        break;

                    var userChoice = Notification.Prompt(Translation.PleaseSelectIfYouWantToImportOrExport, SboTranslation.Import,
                                                         SboTranslation.Export, SboTranslation.Cancel);

                    // Button1 is Import and Button2 is Export; Cancel, or any other result,
                    // matches no case and nothing opens.
                    switch (userChoice)
                    {
                        case MessageBoxButton.Button1:
                            MetadataManagerImportForm.OpenForm();
                            break;
                        case MessageBoxButton.Button2:
                            MetadataManagerExportForm.OpenForm();
                            break;
                    }
                    break;
                case "BOY_81_ACTDM":   // Activity data manager
                    if (pVal.BeforeAction)
                        break;
                    // Calling the constructor is enough to show the form; the instance is not
                    // stored.
                    new ActivityDataManagerForm();
                    break;
            	case "BOY_81_PRODM":   // Production data manager
                    if (pVal.BeforeAction)
                        break;
                    new ProductionDataManagerForm();
                    break;
                case "BOY_81_SERDM":   // Service call data manager
                    if (pVal.BeforeAction)
                        break;
                    new ServiceCallDataManagerForm();
                    break;
                case "BOY_81_BPMDM":   // bp
                    if (pVal.BeforeAction)
                        new BusinessPartnerManagerForm();
                    break;
            }
        }

        /// <summary>
        /// et_MENU_CLICK is added without a form list, while each later event type is limited to
        /// the listed ids. For example, a double click is only registered for the five ids in that
        /// list, so BOY_81_FSM is not among them.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            EventFilter.Add(BoEventTypes.et_MENU_CLICK);

            /* ITEM PRESSED EVENTS */
            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED,
                            "BOY_81_FSM",
                            "BOY_81_AM",
                            "BOY_81_ITMMDM",
                            "BOY_81_MDMFE",
                            "BOY_81_MDMFIR",
                            "BOY_81_MDMFI",
                            "BOY_81_EMDM",
                            "BOY_81_DOCMDM",
                            "BOY_81_PM",
                            "BOY_81_CHOOSEVV",
                            "BOY_81_RSEF",
                            "BOY_81_GLADM");

            /* COMBO_SELECTED EVENTS */
            EventFilter.Add(BoEventTypes.et_COMBO_SELECT,
                            "BOY_81_FSM",
                            "BOY_81_AM",
                            "BOY_81_ITMMDM",
                            "BOY_81_EMDM",
                            "BOY_81_DOCMDM",
                            "BOY_81_PM",
                            "BOY_81_RSEF",
                            "BOY_81_GLADM");

            /* DOUBLE CLICK EVENTS */
            EventFilter.Add(BoEventTypes.et_DOUBLE_CLICK,
                            "BOY_81_ITMMDM",
                            "BOY_81_EMDM",
                            "BOY_81_DOCMDM",
                            "BOY_81_PM",
                            "BOY_81_GLADM");

            /* VALIDATE EVENTS */
            EventFilter.Add(BoEventTypes.et_VALIDATE,
                            "BOY_81_ITMMDM",
                            "BOY_81_EMDM",
                            "BOY_81_DOCMDM",
                            "BOY_81_RSEF",
                            "BOY_81_GLADM",
                            "BOY_81_PM"
                            );

            /* CLICK EVENTS */
            EventFilter.Add(BoEventTypes.et_CLICK,
                            "BOY_81_MDMFE");

            /* CHOOSE FROM LIST EVENTS */
            EventFilter.Add(BoEventTypes.et_CHOOSE_FROM_LIST,
                            "BOY_81_EMDM");

            /* MATRIX LINKED BUTTON EVENTS */
            EventFilter.Add(BoEventTypes.et_MATRIX_LINK_PRESSED,
                            "BOY_81_RSEF",
                            "BOY_81_GLADM",
                            "BOY_81_URSEF",
                            "BOY_81_PM",
                            "BOY_81_UR",
                            "BOY_81_DOCMDM");

            return EventFilter;
        }


        public override void SetupData()
        {
            // Default form type rows are set up by FormTypeController; nothing else is seeded
            // here.
            FormTypeController.SetupDefaultFormTypes();
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            // These ids must match those in SetupFields and MigrateAlphaRegularDataToTextFields,
            // which add fields to and update these same tables.
            const string formTypesTableId = "BOY_81_FORMTYPES";
            const string conditionsTableId = "BOY_81_CONDITION";
            base.SetupTables(ref metadataChanges);
            // bott_NoObject makes plain user tables not bound to a user-defined object; each Add
            // gets metadataChanges by ref so it can report a change.
            SBO.DI.Metadata.UserDefinedTables.Add(formTypesTableId, "SOLVABEX Manager: FormTypes", BoUTBTableType.bott_NoObject, ref metadataChanges);
            SBO.DI.Metadata.UserDefinedTables.Add(conditionsTableId, "SOLVABEX Manager: Conditions", BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            const string formTypesTableId = "BOY_81_FORMTYPES";
            const string conditionsTableId = "BOY_81_CONDITION";

            base.SetupFields(ref metadataChanges);

            // FormType is alphanumeric with a length of 20.
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular(formTypesTableId, "BOY_FORM", "FormType", 20, ref metadataChanges);

            // Keys are the integer values of FormTypeCategory written as text. If Administration
            // were 0, its key would be "0"; descriptions are fixed English strings, not
            // translations.
            var validValues = new UserDefinedFieldsValidValues();
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.Administration).ToString(), "Administration");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.Banking).ToString(), "Banking");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.BusinessPartners).ToString(), "Business Partner");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.Financials).ToString(), "Financials");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.HumanResources).ToString(), "Human Resources");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.Inventory).ToString(), "Inventory");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.Mrp).ToString(), "MRP");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.Production).ToString(), "Production");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.PurchasingAp).ToString(), "Purchasing A/P");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.SalesAr).ToString(), "Sales A/R");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.SalesOpportunities).ToString(), "Sales Opportunities");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.Service).ToString(), "Service");
            validValues.Add(System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.Other).ToString(), "Other");

            // Numeric category field of width 11, limited to the keys above, with the key of
            // FormTypeCategory.Other as its default.
            SBO.DI.Metadata.UserDefinedFields.AddNumeric(formTypesTableId,
                                                  "BOY_CAT",
                                                  "Category",
                                                  11,
                                                  validValues,
                                                  System.Convert.ToInt32(FormSettingManager.Model.FormTypeCategory.Other).ToString(),
                                                  true, ref metadataChanges);

            // Conditions have a 254-character alphanumeric field and an unbounded text field; the
            // upgrade copies the former into the latter.
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular(conditionsTableId, "BOY_NAME", "Name", 100, ref metadataChanges);
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular(conditionsTableId, "BOY_TYPE", "ObjectType", 20, ref metadataChanges);
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular(conditionsTableId, "BOY_CONDITION", "Condition", 254, ref metadataChanges);
            SBO.DI.Metadata.UserDefinedFields.AddText(conditionsTableId, "BOY_CONDITIONEX", "Condition Ex", ref metadataChanges);
        }
        
        /// <summary>
        /// Runs after the base upgrade; the migration only runs when ShouldDoUpgradeLogic accepts
        /// this previous/running pair against the threshold version built below.
        /// </summary>
        public override void EventUpgrade(System.Version previousVersion, System.Version runningVersion, ref bool metadataChanges)
        {
            base.EventUpgrade(previousVersion, runningVersion, ref metadataChanges);

            var v2015080 = new System.Version(2015, 0, 8, 0);
            if (AddonVersionController.ShouldDoUpgradeLogic(previousVersion, runningVersion, v2015080))
                MigrateAlphaRegularDataToTextFields();
        }

        /// <summary>
        /// Only rows whose text field is empty or null get the short value, so text already there
        /// is kept. Running it again changes nothing further.
        /// </summary>
        private static void MigrateAlphaRegularDataToTextFields()
        {
            const string TableConditions = "BOY_81_CONDITION";

            // Without this check the UPDATE would name a column that does not exist and fail.
            if (SBO.DI.Metadata.UserDefinedFields.ExistField(TableConditions, "BOY_CONDITION"))
                DataLayer.ExecuteCommand(
                    $"UPDATE [@{TableConditions}] SET U_{"BOY_CONDITIONEX"} = U_{"BOY_CONDITION"} WHERE U_{"BOY_CONDITIONEX"} LIKE '' OR U_{"BOY_CONDITIONEX"} IS NULL");
        }


        /// <summary>
        /// Works as a toggle: if any row is checked, every row is cleared; only when none is
        /// checked are all rows checked. With three rows and one checked, all three end up cleared.
        /// </summary>
        [System.Obsolete("to be deleted")]
        public static void HandleSelectAll(B1Form eventForm, string colUid, B1DataTable dataTable)
        {
            // The freeze covers the whole loop so the form is not redrawn per row; the status bar
            // is cleared only after the freeze is released.
            using (eventForm.Freeze())
            {
                var deselect = dataTable.Rows.Any(x => x.GetValueAsBoolean(colUid));
                Notification.StatusbarWarning(
                    deselect ? Translation.DeselectingData : Translation.SelectingData);

                foreach (var row in dataTable.Rows)
                    row.SetValue(colUid, !deselect);
            }

            Notification.StatusbarClear();
        }

        /// <summary>
        /// Integer-keyed combos use "-999" as the "do not change" key.
        /// </summary>
        public static void PopulateComboBoxAsInteger(B1Form f, string uid, Dictionary<string, string> dataToFillIn, bool onlyShowDescription = false)
        {
            PopulateComboBox(f, uid, dataToFillIn, IgnoreValueInteger.ToString(), onlyShowDescription);
        }

        /// <summary>
        /// String-keyed combos use IgnoreValueString as the "do not change" key.
        /// </summary>
        public static void PopulateComboBoxAsString(B1Form f, string uid, Dictionary<string, string> dataToFillIn, bool onlyShowDescription = false) {
            PopulateComboBox(f, uid, dataToFillIn, IgnoreValueString, onlyShowDescription);
        }

        /// <summary>
        /// Builds its own three entries: the ignore key first, then the BoYesNoEnum values as
        /// integer text. The combo always shows only descriptions.
        /// </summary>
        public static void PopulateComboBoxSpecialIgnoreYesNo(B1Form f, string uid)
        {
            var dataToFillIn = new Dictionary<string, string>
                {
                    {IgnoreValueInteger.ToString(), Translation.DoNotChangeThisField},
                    {System.Convert.ToInt32(SAPbobsCOM.BoYesNoEnum.tYES).ToString(), Translation.YesChecked},
                    {System.Convert.ToInt32(SAPbobsCOM.BoYesNoEnum.tNO).ToString(), Translation.NoUnchecked},
                };

            var cmb = f.ComboBoxes[uid];
            cmb.ExpandType = BoExpandType.et_DescriptionOnly;
            cmb.SetValidValues(dataToFillIn);
            // The combo starts on the ignore key, so a form that is saved without touching it
            // reports "do not change".
            cmb.SetDatasourceValue(IgnoreValueInteger);
        }

        /// <summary>
        /// Shared body of the two PopulateComboBoxAs helpers; only the ignore key differs between
        /// them.
        /// </summary>
        private static void PopulateComboBox(B1Form f, string uid, Dictionary<string, string> dataToFillIn, string ignoreValue, bool onlyShowDescription)
        {
            var cmb = f.ComboBoxes[uid];

            // When false, the combo keeps whatever expand type it already had.
            if (onlyShowDescription)
                cmb.ExpandType = BoExpandType.et_DescriptionOnly;

            //Adds keysetting for not changing existing value - must add in front or only the first will be visible
            ValidValuesHelper.AddFixedValidValueInFront(
                new KeyValuePair<string, string>(ignoreValue, Translation.DoNotChangeThisField), ref dataToFillIn);

            cmb.SetValidValues(dataToFillIn, true); //Keep order

            // Selects the "do not change" entry as the starting value, not the first real entry
            // from dataToFillIn.
            cmb.SetDatasourceValue(ignoreValue);
        }
    }
}
