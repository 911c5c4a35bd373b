/*
 * The configuration window is designed once in code and then fetched through B1Form.GetFromXml.
 * Each opening reloads the single configuration record into the window's data source, selects the
 * requested tab and puts the window in OK mode. Menu events open the window on the Usability or
 * Productivity tab. Item events on this form type either save after an OK press in update mode or
 * open plugin administration. The Modules table drives the submodule check boxes both here and in
 * the wizard through AddModuleItems.
 */
using Config.Controller;
using Config.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace Config.View
{
    /// <summary>
    /// The main configuration (BOY_SOLVABEX_CONFIG) over the record "Setup" of
    /// @BOY_SOLVABEX_CONFIG: a check box per submodule on the Usability (pane 1) and Productivity
    /// (pane 2) tabs, the refresh interval and update-notice users under Other options (pane 4).
    /// OK in update mode saves through Module.UpdateConfig, which readies the submodules again.
    /// </summary>
    public class ConfigurationForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_SOLVABEX_CONFIG";
        public const string ProductivityMenu = "BOY_SOLVABEX_PCONFIG";
        internal const string Table = "@BOY_SOLVABEX_CONFIG";

        /// <summary>
        /// These numbers are the PaneLevel values that tie each check box and field to the folder
        /// showing it.
        /// </summary>
        internal struct Panes
        {
            public const int Usability = 1;
            public const int Productivity = 2;
            public const int OtherOptions = 4;
        }

        /// <summary>
        /// These are item UIDs on this form; the submodule check boxes take their UIDs from Modules
        /// instead.
        /// </summary>
        private struct Item
        {
            public const string RefreshInterval = "BOY_19";
            public const string UpdateUsers = "BOY_E2";
            public const string SuperUsers = "BOY_E3";
            public const string PluginAdministration = "BOY_B2";
        }

        /// <summary>
        /// Item (its help entry's UID), field of the flag, caption and pane of each submodule.
        /// </summary>
        internal static readonly object[][] Modules =
        {
            new object[] { "BOY_1", "U_BOY_FB", Translation.UseFunctionbuttons, Panes.Usability },
            new object[] { "BOY_2", "U_BOY_MAN", Translation.UseMandatoryFields, Panes.Usability },
            new object[] { "BOY_3", "U_BOY_IPT", Translation.UseItemPlacementTool, Panes.Usability },
            new object[] { "BOY_5", "U_BOY_DEF", Translation.UseDefaultData, Panes.Usability },
            new object[] { "BOY_6", "U_BOY_TOOL", Translation.UseToolbox, Panes.Usability },
            new object[] { "BOY_11", "U_BOY_LETT", Translation.UseLetterMerge, Panes.Usability },
            new object[] { "BOY_12", "U_BOY_TEMP", Translation.UseTemplateSystem, Panes.Usability },
            new object[] { "BOY_16", "U_BOY_QC", Translation.UseQuickCreate, Panes.Usability },
            new object[] { "BOY_23", "U_BOY_TABCTRL", Translation.UseTabControl, Panes.Usability },
            new object[] { "BOY_24", "U_BOY_AAEM", Translation.UseAddAndEditMenus, Panes.Usability },
            new object[] { "BOY_54", "U_BOY_READONLY", Translation.UseMakeItemsReadOnly, Panes.Usability },
            new object[] { "BOY_4", "U_BOY_VEK", Translation.UseExchangeRates, Panes.Productivity },
            new object[] { "BOY_7", "U_BOY_ACCT", Translation.UseAccountBalance, Panes.Productivity },
            new object[] { "BOY_9", "U_BOY_ABON", Translation.UseRecurringInvoices, Panes.Productivity },
            new object[] { "BOY_15", "U_BOY_PLIE", Translation.UsePldExtensions, Panes.Productivity },
            new object[] { "BOY_21", "U_BOY_BVAL", Translation.UseB1ValidationSystem, Panes.Productivity },
            new object[] { "BOY_25", "U_BOY_B1SE", Translation.UseB1Search, Panes.Productivity },
            new object[] { "BOY_43", "U_BOY_MDM", Translation.UseMasterDataManager, Panes.Productivity },
            new object[] { "BOY_32", "U_BOY_B1PRINT", Translation.UseB1PrintAndDelivery, Panes.Productivity },
            new object[] { "BOY_45", "U_BOY_B1DM", Translation.UseB1DocumentManager, Panes.Productivity },
            new object[] { "BOY_49", "U_BOY_B1BUDGET", Translation.UseB1Budget, Panes.Productivity },
            new object[] { "BOY_115", "U_BOY_B1CHIMP", Translation.UseB1MailChimp, Panes.Productivity },
            new object[] { "BOY_120", "U_BOY_B1TT", Translation.UseB1TimeTask, Panes.Productivity }
        };

        /// <summary>
        /// The addon data is only passed on to the base adapter.
        /// </summary>
        public ConfigurationForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // The form is opened on the before-action pass of the menu event, and only for the
            // main and productivity configuration menus.
            if (pVal.BeforeAction && (pVal.MenuUID == FormType || pVal.MenuUID == ProductivityMenu))
            {
                OpenForm(pVal.MenuUID == ProductivityMenu ? Panes.Productivity : Panes.Usability);
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // The base handler runs for every form, while the checks below only apply to this
            // window's own items.
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            // The save runs only after the client has handled the press of "1", and only while the
            // window is in update mode.
            if (pVal.IsItemPressed("1", BoFormMode.fm_UPDATE_MODE, EventState.After))
            {
                Module.UpdateConfig(eventForm, UpdateSource.MainConfiguration);
            }
            else if (pVal.IsItemPressed(Item.PluginAdministration))
            {
                PluginAdministrationForm.OpenForm();
            }
        }

        /// <summary>
        /// Adds the tabs and the submodules' check boxes on the configuration's data source; the
        /// wizard shows the same.
        /// </summary>
        internal static void AddModuleItems(B1Form form)
        {
            form.DBDatasources.Add(Table);
            var usability = form.Folders.Add("BOY_F1", Translation.Usability, Panes.Usability);
            var productivity = form.Folders.Add("BOY_F2", Translation.Productivity, Panes.Productivity, "BOY_F1");
            usability.Move(5, 5);
            productivity.PlaceRightTo(usability, 0);
            B1CheckBox previous = null;
            var lastPane = 0;
            // The loop reads each row by position, as item UID, field, caption and pane, so every
            // row must keep that order and those types.
            foreach (var module in Modules)
            {
                var pane = (int)module[3];
                var checkBox = form.CheckBoxes.AddToPane(pane, (string)module[0], (string)module[2], Table, (string)module[1], 250);
                // The layout restarts at each change of pane, so rows of one pane must stay
                // adjacent, or a later run of the same pane would again start at (15, 35) on top
                // of the first. For example, BOY_54 is the last Usability row, then BOY_4 has pane
                // 2, not 1, so it moves to (15, 35) on the Productivity tab, and BOY_7 goes below
                // it.
                if (previous == null || pane != lastPane)
                {
                    checkBox.Move(15, 35);
                }
                else
                {
                    checkBox.PlaceBelow(previous);
                }
                previous = checkBox;
                lastPane = pane;
            }
        }

        public static void OpenForm(int paneLevel)
        {
            var form = B1Form.GetFromXml(FormType);
            // When GetFromXml returns null, the whole window is built here; otherwise the returned
            // form is reused as it is.
            if (form == null)
            {
                form = new B1Form(Translation.MainConfiguration, FormType, BoFormBorderStyle.fbs_Fixed, 420, 420);
                AddModuleItems(form);
                // Other options sits to the right of the Productivity folder, so AddModuleItems
                // must have added BOY_F2 first.
                form.Folders.Add("BOY_F4", Translation.OtherOptions, Panes.OtherOptions, "BOY_F1").PlaceRightTo("BOY_F2", 0);
                var refresh = form.EditTexts.AddToPane(Panes.OtherOptions, Item.RefreshInterval, Translation.RefreshInterval, Table, "U_BOY_REF", 80);
                refresh.Move(200, 35);
                form.EditTexts.AddToPane(Panes.OtherOptions, Item.UpdateUsers, Translation.AutomaticUpdateUsers, Table, "U_BOY_AUU", 180).PlaceBelow(refresh);
                // The super users field is placed by item UID, after the update users field it
                // refers to has been added.
                form.EditTexts.AddToPane(Panes.OtherOptions, Item.SuperUsers, Translation.AdditionalSuperUsers, Table, "U_BOY_SUPERUSER", 180).PlaceBelow(Item.UpdateUsers);
                form.Buttons.AddToPane(Panes.OtherOptions, Item.PluginAdministration, Translation.PluginAdministration, 150).PlaceBelow(Item.SuperUsers);
                form.Buttons.AddOk("1", SboTranslation.Ok);
                form.Buttons.AddCancel();
            }

            // Requerying the record on every opening shows the saved values, whether the window
            // was just built or reused.
            form.DBDatasources[Table].Query(new B1Conditions("Code", ConfigurationController.DefaultConfigRecordCode));
            form.PaneLevel = paneLevel;
            // OK mode after loading means "1" only triggers a save once the user has edited
            // something and the window has switched to update mode.
            form.Mode = BoFormMode.fm_OK_MODE;
            form.UnFreeze();
        }
    }
}
