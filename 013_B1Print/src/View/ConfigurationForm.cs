/*
 * Builds and runs the form that edits the add-on's base settings, which are held in the
 * @BOY_85_BASECONFIG datasource. A menu event whose UID equals FormType opens the form. OpenForm
 * gets the layout from DesignForm, fills the combo value lists and then queries the datasource.
 * Item events handle two things: the folder button writes the chosen path into the bound field and
 * moves the form to update mode, and pressing item 1 in update mode reads the form's record, hands
 * it to BaseConfigurationController and adds or removes menu entries through UpdateMenuItems to
 * match the record's flags.
 */
using B1Print.Control;
using B1Print.LRF;
using B1Print.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;
using static SBO.UI.FormItems.B1DBDatasource;

namespace B1Print.View
{
    /// <summary>
    /// The form type and every item UID are constants here. The event handlers compare against
    /// FormType, so events from other forms that pass through the base adapter are ignored.
    /// </summary>
    public class ConfigurationForm : ModuleFormAdapter
    {
        /// <summary>
        /// Serves both as the form type checked in EventItem and as the menu UID checked in
        /// EventMenu.
        /// </summary>
        public const string FormType = "BOY_85_CONFIG";

        public ConfigurationForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// The base handler runs first, and only this form's events are handled after it. Pressing
        /// item 1 in update mode during the before phase runs Update, and pressing the folder
        /// button runs Browse. Item 1 pressed in any other mode matches neither branch.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx == FormType)
            {
                // Because this runs in the before phase, the record is read and processed before
                // the form's own handling of the press. In OK mode this branch does not match,
                // which is why Browse switches the mode.
                if (pVal.IsItemPressed("1", BoFormMode.fm_UPDATE_MODE, EventState.Before))
                {
                    Update(eventForm);
                }
                else if (pVal.IsItemPressed(Button.SharedFolder))
                {
                    Browse(eventForm);
                }
            }
        }

        /// <summary>
        /// Lets the user pick a folder and stores its path in U_BOY_SHAREDIR. A null or empty
        /// result, such as a cancelled dialog, leaves both the field and the form mode untouched.
        /// </summary>
        private void Browse(B1Form eventForm)
        {
            var sharedFolder = FolderBrowserDialog.ChooseFolder();
            if (!string.IsNullOrEmpty(sharedFolder))
            {
                eventForm.DBDatasources["@BOY_85_BASECONFIG"].SetValue(
                    "U_BOY_SHAREDIR",
                    sharedFolder);
                // A form in OK mode is switched to update mode. Without this, pressing item 1
                // afterwards would fail the update-mode check in EventItem, and the new path would
                // never reach Update.
                if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                {
                    eventForm.SwitchToUpdate();
                }
            }
        }

        /// <summary>
        /// Reads the record bound to the form into a BaseConfiguration and passes it to the
        /// controller. The same object is then reused to refresh the menus, so the menus follow the
        /// values on the form rather than a fresh read.
        /// </summary>
        private static void Update(B1Form eventForm)
        {
            var bc = ObjectGenerator<BaseConfiguration>.GetCurrentRecord(eventForm);
            BaseConfigurationController.UpdateBaseConfiguration(bc);
            UpdateMenuItems(bc);
        }

        /// <summary>
        /// Adds or removes the menu entries of the base configuration's menu flags.
        /// </summary>
        public static void UpdateMenuItems(BaseConfiguration bc)
        {
            //Update menu so that its respective items are shown/hidden
            if (bc.ShowAccountBalanceUnderBusinessPartners)
            {
                // Each flag maps to one fixed menu UID in one main-menu section. The true branch
                // adds the entry and the false branch removes it by the same UID, so the two UIDs
                // in each pair must stay identical.
                B1MenuItem
                    .MainMenuSections.BusinessPartners
                    .AddMenuItem(
                        "BOY_85_ACCTBAL",
                        Translation.AccountBalance,
                        2);
            }
            else
                B1MenuItem.RemoveMenuItem("BOY_85_ACCTBAL");

            // The mass delivery entries use five distinct UIDs, BOY_85_NO_CDP and BOY_85_NO_CDP1
            // to BOY_85_NO_CDP4, with one shared caption, so the same caption can appear in
            // several sections at once.
            if (bc.ShowMassdeliveryUnderSalesOpportunities)
            {
                B1MenuItem
                    .MainMenuSections.SalesOpportunities
                    .AddMenuItem(
                        "BOY_85_NO_CDP",
                        Translation.MassDelivery,
                        1);
            }
            else
                B1MenuItem.RemoveMenuItem("BOY_85_NO_CDP");

            if (bc.ShowMassDeliveryUnderSales)
            {
                B1MenuItem
                    .MainMenuSections.Sales
                    .AddMenuItem(
                        "BOY_85_NO_CDP1",
                        Translation.MassDelivery,
                        14);
            }
            else
                B1MenuItem.RemoveMenuItem("BOY_85_NO_CDP1");

            if (bc.ShowMassDeliveryUnderPurchase)
            {
                B1MenuItem
                    .MainMenuSections.Purchasing
                    .AddMenuItem(
                        "BOY_85_NO_CDP2",
                        Translation.MassDelivery,
                        14);
            }
            else
                B1MenuItem.RemoveMenuItem("BOY_85_NO_CDP2");

            if (bc.ShowMassDeliveryUnderBanking)
            {
                B1MenuItem
                    .MainMenuSections.Banking
                    .AddMenuItem(
                        "BOY_85_NO_CDP3",
                        Translation.MassDelivery,
                        7);
            }
            else
                B1MenuItem.RemoveMenuItem("BOY_85_NO_CDP3");

            if (bc.ShowMassDeliveryUnderService)
            {
                B1MenuItem
                    .MainMenuSections.Service
                    .AddMenuItem(
                        "BOY_85_NO_CDP4",
                        Translation.MassDelivery,
                        4);
            }
            else
                B1MenuItem.RemoveMenuItem("BOY_85_NO_CDP4");
        }

        /// <summary>
        /// Opens the form in the before phase of the menu event whose UID equals FormType. All
        /// other menu events only reach the base handler.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            var menuUid = pVal.MenuUID;
            if (menuUid == FormType && pVal.BeforeAction)
            {
                OpenForm();
            }
        }

        public void OpenForm()
        {
            BaseConfigurationController.GetBaseConfiguration();
            var form = DesignForm();
            // Freeze is paired with UnFreeze in the finally block, so the form is unfrozen even if
            // filling a value list or the query throws.
            try
            {
                form.Freeze();
                form.AddEnviromentInformationToTitle();

                // Expand types and value lists are set on every open, whether DesignForm built the
                // form or loaded it from XML.
                var defaultAccountBalanceAction = form.ComboBoxes[ComboBox.DefaultAccountBalanceAction];
                defaultAccountBalanceAction.ExpandType = BoExpandType.et_ValueDescription;
                var defaultMassDeliveryAction = form.ComboBoxes[ComboBox.DefaultMassDeliveryAction];
                defaultMassDeliveryAction.ExpandType = BoExpandType.et_ValueDescription;
                var defaultDunningAction = form.ComboBoxes[ComboBox.DefaultDunningAction];
                defaultDunningAction.ExpandType = BoExpandType.et_ValueDescription;
                var defaultAccountBalanceSortingMethod = form.ComboBoxes[ComboBox.DefaultAccountBalanceSortingMethod];
                defaultAccountBalanceSortingMethod.ExpandType = BoExpandType.et_ValueDescription;
                var defaultAccountBalanceAgeBy = form.ComboBoxes[ComboBox.DefaultAccountBalanceAgeBy];
                defaultAccountBalanceAgeBy.ExpandType = BoExpandType.et_ValueDescription;

                defaultAccountBalanceAction.SetValidValues(ReportEventController.GetAsValidValues());
                defaultMassDeliveryAction.SetValidValues(ReportEventController.GetAsValidValues());
                // Only the dunning combo gets the extra do-nothing choice. The account balance and
                // mass delivery combos share the plain report-event list.
                defaultDunningAction.SetValidValues(
                    ReportEventController.GetAsValidValuesIncludingDoNothingOption());
                defaultAccountBalanceAgeBy.SetValidValues(AgeByController.GetAsValidValues());
                defaultAccountBalanceSortingMethod.SetValidValues(
                    AccountBalanceSortingMethodController.GetAsValidValues());

                // The datasource is queried last, after every combo already has its value list.
                form.DBDatasources["@BOY_85_BASECONFIG"].Query();
            }
            finally
            {
                form.UnFreeze();
            }
        }

        /// <summary>
        /// Returns the form from saved XML when GetFromXml yields one. The layout is built item by
        /// item only when that call returns null, and the result is then saved with SaveToXML.
        /// Changes to the layout code below therefore take effect only when no saved XML is found.
        /// </summary>
        private static B1Form DesignForm()
        {
            var form = B1Form.GetFromXml(FormType);
            if (form == null)
            {
                form = new B1Form(
                    SboTranslation.Configuration,
                    FormType,
                    BoFormBorderStyle.fbs_None,
                    700,
                    215,
                    true);
                // The datasource is added before any item that binds to @BOY_85_BASECONFIG fields.
                form.DBDatasources.Add("@BOY_85_BASECONFIG");
                // All six labels are 160 wide, so the combos and the edit placed to their right
                // line up.
                var defaultAccountBalanceAction = form.StaticTexts.Add(
                    StaticText.DefaultAccountBalanceAction,
                    Translation.DefaultAccountBalanceAction,
                    160);
                var defaultMassDeliveryAction = form.StaticTexts.Add(
                    StaticText.DefaultMassDeliveryAction,
                    Translation.DefaultMassDeliveryAction,
                    160);
                var defaultDunningAction = form.StaticTexts.Add(
                    StaticText.DefaultDunningAction,
                    Translation.DefaultDunningWizardAction,
                    160);
                var sharedFolder = form.StaticTexts.Add(
                    StaticText.SharedFolder,
                    Translation.SharedFolder,
                    160);
                var defaultAccountBalanceSortingMethod = form.StaticTexts.Add(
                    StaticText.DefaultAccountBalanceSortingMethod,
                    Translation.AccountBalanceSortingMethod,
                    160);
                var defaultAccountBalanceAgeBy = form.StaticTexts.Add(
                    StaticText.DefaultAccountBalanceAgeBy,
                    Translation.AccountBalanceAgeBy,
                    160);
                // The variable defaultAccountBalanceSubtotals holds the checkbox with UID
                // CheckBox.UseNewOutlookApi, bound to U_BOY_SEND_N_API. The layout code below
                // positions it through this variable.
                var defaultAccountBalanceSubtotals =
                    form.CheckBoxes.Add(
                        CheckBox.UseNewOutlookApi,
                        Translation.UseExchange2013CompatiableOutlookSendMethod,
                        "@BOY_85_BASECONFIG",
                        "U_BOY_SEND_N_API",
                        300);
                var enableDeliveryLog = form.CheckBoxes.Add(
                    CheckBox.UseDeliveryLog,
                    Translation.UseDeliveryLog,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_USE_DEL_LOG",
                    300);
                var showAccountBalancePreviewByDefault = form.CheckBoxes.Add(
                    CheckBox.AccountBalancePreviewIsDefault,
                    Translation.AccountBalancePreviewIsDefault,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_ABPD",
                    300);
                // The combos are bound to their fields here, but their value lists come later from
                // OpenForm.
                var defaultAccountBalanceCombo = form.ComboBoxes.Add(
                    ComboBox.DefaultAccountBalanceAction,
                    true,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_DEFABA",
                    150);
                var defaultMassDeliveryCombo = form.ComboBoxes.Add(
                    ComboBox.DefaultMassDeliveryAction,
                    true,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_DEFMD",
                    150);
                var defaultDunningCombo = form.ComboBoxes.Add(
                    ComboBox.DefaultDunningAction,
                    true,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_DUNNING",
                    150);
                var comboAccountBalanceSortingMethod = form.ComboBoxes.Add(
                    ComboBox.DefaultAccountBalanceSortingMethod,
                    true,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_DABSM",
                    150);
                var comboAccountBalanceAgeBy = form.ComboBoxes.Add(
                    ComboBox.DefaultAccountBalanceAgeBy,
                    true,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_ABABD",
                    150);
                // This edit shows U_BOY_SHAREDIR, the same field Browse writes, so a picked folder
                // appears here.
                var sharedFolderEdit = form.EditTexts.Add(
                    EditText.SharedFolder,
                    Translation.SharedFolder,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_SHAREDIR",
                    470);
                // The six checkboxes from here on give one flag for each menu entry that
                // UpdateMenuItems adds or removes.
                var showAccountBalanceUnderBusinessPartners = form.CheckBoxes.Add(
                    CheckBox.ShowAccountBalanceUnderBusinessPartners,
                    Translation.ShowAccountBalanceMenuitemUnderBusinessPartners,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_SHOW_AB_BP",
                    300);
                var showMassdeliveryUnderBanking = form.CheckBoxes.Add(
                    CheckBox.ShowMassDeliveryUnderBanking,
                    Translation.ShowMassDeliveryMenuitemUnderBanking,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_SHOW_MD_BAN",
                    300);
                var showMassdeliveryUnderPurchasing = form.CheckBoxes.Add(
                    CheckBox.ShowMassDeliveryUnderPurchase,
                    Translation.ShowMassDeliveryMenuitemUnderPurchasing,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_SHOW_MD_PUR",
                    300);
                var showMassdeliveryUnderSales = form.CheckBoxes.Add(
                    CheckBox.ShowMassDeliveryUnderSales,
                    Translation.ShowMassDeliveryMenuitemUnderSales,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_SHOW_MD_SAL",
                    300);
                var showMassdeliveryUnderSalesOpp = form.CheckBoxes.Add(
                    CheckBox.ShowMassdeliveryUnderSalesOpportunities,
                    Translation.ShowMassDeliveryMenuitemUnderSalesOpportunities,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_SHOW_MD_SO",
                    300);
                var showMassdeliveryUnderService = form.CheckBoxes.Add(
                    CheckBox.ShowMassDeliveryUnderService,
                    Translation.ShowMassDeliveryMenuitemUnderService,
                    "@BOY_85_BASECONFIG",
                    "U_BOY_SHOW_MD_SER",
                    300);
                form.Buttons.AddOk();
                form.Buttons.AddCancel();
                // The "..." button, 20 by 15, carries UID Button.SharedFolder, which EventItem
                // matches to run Browse.
                var sharedFolderButton = form.Buttons.Add(Button.SharedFolder, "...", 20, 15);
                //Enable DeliveryLog
                enableDeliveryLog.Move(5, 5);
                //Show AccountBalancePreview by Default
                showAccountBalancePreviewByDefault.PlaceBelow(enableDeliveryLog);
                //Use New Outlook Api
                defaultAccountBalanceSubtotals.PlaceBelow(showAccountBalancePreviewByDefault);
                //DefaultAccountBalanceAction
                defaultAccountBalanceAction.PlaceBelow(defaultAccountBalanceSubtotals);
                //AccountBalanceSortingMethod
                defaultAccountBalanceSortingMethod.PlaceBelow(defaultAccountBalanceAction);
                //DefaultAccountBalanceAgeBy
                defaultAccountBalanceAgeBy.PlaceBelow(defaultAccountBalanceSortingMethod);
                //DefaultMassDeliveryAction
                defaultMassDeliveryAction.PlaceBelow(defaultAccountBalanceAgeBy);
                //DefaultDunningAction
                defaultDunningAction.PlaceBelow(defaultMassDeliveryAction);
                //SharedFolder
                sharedFolder.PlaceBelow(defaultDunningAction);
                // Each input is placed right of its label, so the stacking order of the labels
                // fixes the row order. The folder button then sits right of the edit, with 1 as
                // the extra argument.
                defaultAccountBalanceCombo.PlaceRightTo(defaultAccountBalanceAction);
                defaultMassDeliveryCombo.PlaceRightTo(defaultMassDeliveryAction);
                defaultDunningCombo.PlaceRightTo(defaultDunningAction);
                comboAccountBalanceAgeBy.PlaceRightTo(defaultAccountBalanceAgeBy);
                comboAccountBalanceSortingMethod.PlaceRightTo(defaultAccountBalanceSortingMethod);
                sharedFolderEdit.PlaceRightTo(sharedFolder);
                sharedFolderButton.PlaceRightTo(sharedFolderEdit, 1);
                // Starts the second column right of the delivery log checkbox, with 30 as the
                // offset argument, and anchors the menu checkbox group.
                showAccountBalanceUnderBusinessPartners.PlaceRightTo(enableDeliveryLog, 30);
                // The group is laid out in the listed order, which is the same order in which
                // UpdateMenuItems handles the sections.
                form.PlaceItems(
                    1,
                    false,
                    showAccountBalanceUnderBusinessPartners,
                    showMassdeliveryUnderSalesOpp,
                    showMassdeliveryUnderSales,
                    showMassdeliveryUnderPurchasing,
                    showMassdeliveryUnderBanking,
                    showMassdeliveryUnderService
                    );
                // The tab order covers only the five combos and the folder edit, in the same
                // top-to-bottom order as their labels. No checkbox is listed.
                form.SetTabOrder(
                    defaultAccountBalanceCombo,
                    comboAccountBalanceSortingMethod,
                    comboAccountBalanceAgeBy,
                    defaultMassDeliveryCombo,
                    defaultDunningCombo,
                    sharedFolderEdit
                    );
                form.AddSupportForHebrewLanguage();
                // Saving here lets later opens take the GetFromXml path instead of rebuilding the
                // form.
                form.SaveToXML();
            }
            return form;
        }

        #region Nested type: Button

        /// <summary>
        /// Item UIDs are distinct across all the nested structs of this form. A new constant must
        /// not reuse one, because items are looked up by UID.
        /// </summary>
        private struct Button
        {
            public const string SharedFolder = "BOY_8";
        }

        #endregion

        #region Nested type: CheckBox

        private struct CheckBox
        {
            public const string UseDeliveryLog = "BOY_1";
            public const string AccountBalancePreviewIsDefault = "BOY_CK1";
            public const string UseNewOutlookApi = "BOY_CK2";
            public const string ShowAccountBalanceUnderBusinessPartners = "BOY_CK3";
            public const string ShowMassdeliveryUnderSalesOpportunities = "BOY_CK4";
            public const string ShowMassDeliveryUnderSales = "BOY_CK5";
            public const string ShowMassDeliveryUnderPurchase = "BOY_CK6";
            public const string ShowMassDeliveryUnderBanking = "BOY_CK7";
            public const string ShowMassDeliveryUnderService = "BOY_CK8";
        }

        #endregion

        #region Nested type: ComboBox

        /// <summary>
        /// OpenForm looks up the combos by these UIDs to set their expand type and value lists.
        /// </summary>
        private struct ComboBox
        {
            public const string DefaultAccountBalanceAction = "BOY_2";
            public const string DefaultMassDeliveryAction = "BOY_3";
            public const string DefaultDunningAction = "BOY_9";
            public const string DefaultAccountBalanceSortingMethod = "BOY_11";
            public const string DefaultAccountBalanceAgeBy = "BOY_CB1";
        }

        #endregion

        #region Nested type: EditText

        /// <summary>
        /// The UID of the folder path edit that DesignForm binds to U_BOY_SHAREDIR.
        /// </summary>
        private struct EditText
        {
            public const string SharedFolder = "BOY_7";
        }

        #endregion

        #region Nested type: StaticText

        /// <summary>
        /// The label UIDs that DesignForm stacks with PlaceBelow and uses as anchors for the
        /// inputs.
        /// </summary>
        private struct StaticText
        {
            public const string DefaultAccountBalanceAction = "BOY_4";
            public const string DefaultMassDeliveryAction = "BOY_5";
            public const string DefaultDunningAction = "BOY_10";
            public const string SharedFolder = "BOY_6";
            public const string DefaultAccountBalanceSortingMethod = "BOY_12";
            public const string DefaultAccountBalanceAgeBy = "BOY_S1";
        }

        #endregion
    }
}
