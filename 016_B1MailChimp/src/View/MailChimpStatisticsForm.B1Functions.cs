/*
 * Builds and runs a two-pane SAP Business One form that shows email campaign activity, either for
 * one business partner's email addresses or for one chosen campaign. OpenForm checks that an API
 * key is configured, then gets or builds the layout through DesignForm. It fills the campaign and
 * year combo boxes and opens the first pane. EventItem routes item events: folder clicks switch
 * panes, filter checkbox clicks keep the three filters of a pane exclusive, and each Refresh
 * button picks one of four fill methods from the checked filter. The form's user data sources hold
 * the shared state that links these steps: the selected partner, the campaign, the years and the
 * filter flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1MailChimp.Model;
using B1MailChimp.Model.Raw;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SAPbouiCOM;
using B1MailChimp.Control;
using B1MailChimp.LRF;

namespace B1MailChimp.View
{
    /// <summary>
    /// Form adapter whose instance handles item and menu events for forms of FormType. The static
    /// methods build, open and fill the form, and they work only on the B1Form passed in.
    /// </summary>
    public class MailChimpStatisticsForm : ModuleFormAdapter
    {
        /// <summary>
        /// Form type id. It is the key that DesignForm loads the saved layout by, and the filter
        /// EventItem uses to ignore events from every other form.
        /// </summary>
        public const string FormType = "BOY_18_MCSF";
        /// <summary>
        /// Key of the placeholder entry that PopulateComboboxCampaigns adds to the campaign combo
        /// box and selects. While it is still selected, the campaign Refresh only shows a "choose a
        /// campaign" warning.
        /// </summary>
        private const string EmptyValue = "-1";

        public MailChimpStatisticsForm(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Nested structs below only group constant item UIDs by item kind. A name ending in 2
        /// belongs to the campaign pane, and the same name without the suffix belongs to the
        /// business partner pane.
        /// </summary>
        private struct Button
        {
            /// <summary>
            /// Refresh on the business partner pane; EventItem sends it to one of the four
            /// FillStatisticsGrid* methods.
            /// </summary>
            public const string RefreshBusinessPartner = "BOY_B1";
            public const string RefreshCampaign = "BOY_B2";
            /// <summary>
            /// Collapse/expand pairs for each grid; CollapseExpandAll maps each UID to one grid and
            /// one action.
            /// </summary>
            public const string CollapseBp = "BOY_B3";
            public const string ExpandBp = "BOY_B4";
            public const string CollapseCampaign = "BOY_B5";
            public const string ExpandCampaign = "BOY_B6";
        }

        /// <summary>
        /// Filter checkboxes. Each is bound to the user data source of the same name, and that is
        /// where the Refresh branches read the filter state from.
        /// </summary>
        private struct CheckBox
        {
            public const string CampaignNotOpened = "BOY_CK1";
            public const string BouncedMessages = "BOY_CK2";
            public const string Unsubscribes = "BOY_CK3";
            public const string CampaignNotOpened2 = "BOY_CK4";
            public const string BouncedMessages2 = "BOY_CK5";
            public const string Unsubscribes2 = "BOY_CK6";
        }

        private struct ChooseFromList
        {
            public const string BusinessPartner = "CFL1";
            public const string BusinessPartnerCode = "CFL2";
        }

        private struct ComboBox
        {
            public const string Campaign = "BOY_CB1";
            public const string Year = "BOY_CB2";
            public const string Year2 = "BOY_CB3";
        }

        /// <summary>
        /// UIDs of the two data tables behind the grids and of their five text columns. Both tables
        /// have the same column layout, but the first column holds the campaign title on the
        /// partner side and the partner name on the campaign side.
        /// </summary>
        private struct DataTable
        {
            public struct StatisticsBp
            {
                public const string Uid = "BOY_DT1";

                public struct Columns
                {
                    public const string Campaign = "BOY_DT1a";
                    public const string Email = "BOY_DT1b";
                    public const string Time = "BOY_DT1c";
                    public const string Action = "BOY_DT1d";
                    public const string Url = "BOY_DT1e";
                }
            }

            public struct StatisticsCampaign
            {
                public const string Uid = "BOY_DT2";

                public struct Columns
                {
                    /// <summary>
                    /// Column UID of the business partner column on the campaign side; the fill and
                    /// format methods refer to it by this name.
                    /// </summary>
                    public const string BusinessPartener = "BOY_DT2a";
                    public const string Email = "BOY_DT2b";
                    public const string Time = "BOY_DT2c";
                    public const string Action = "BOY_DT2d";
                    public const string Url = "BOY_DT2e";
                }
            }
        }

        private struct EditText
        {
            public const string BusinessPartnerName = "BOY_E1";
            public const string BusinessPartnerCode = "BOY_E2";
        }

        private struct Folder
        {
            /// <summary>
            /// Prefix shared by the folder tabs and the frame rectangle. The tab UIDs are this
            /// prefix, an underscore and the pane level, and ChoosePaneLevel parses the level back
            /// out of that UID.
            /// </summary>
            public const string FolderPrefix = "BOY_F1";
        }

        private struct Grid
        {
            public const string StatisticsBp = "BOY_G1";
            public const string StatisticsCampaign = "BOY_G2";
        }

        private struct LinkButton
        {
            public const string CardCode = "LB_1";
        }

        /// <summary>
        /// Pane numbers: 1 is the business partner tab and 2 is the campaign tab. Items added with
        /// AddToPane show only on their pane.
        /// </summary>
        private struct PaneLevels
        {
            public const int Statistics = 1;
            public const int Statistics2 = 2;
        }

        private struct StaticText
        {
            public const string Filters = "BOY_S1";
            public const string Year = "BOY_S2";
            public const string Code = "BOY_S3";
            public const string Name = "BOY_S4";
        }

        /// <summary>
        /// User data sources that hold the form's state. CardCode and BusinessPartner together hold
        /// the selected partner. Campaign holds the selected campaign id, or EmptyValue. Year and
        /// Year2 hold the year per pane, and the remaining sources are the filter flags, read as
        /// booleans.
        /// </summary>
        private struct UserDataSource
        {
            public const string CardCode = "BOY_UDS1";
            public const string CampaignNotOpened = "BOY_UDS2";
            public const string BouncedMessages = "BOY_UDS3";
            public const string Unsubscribes = "BOY_UDS4";
            public const string Campaign = "BOY_UDS5";
            public const string BusinessPartner = "BOY_UDS6";
            public const string Year = "BOY_UDS7";
            public const string Year2 = "BOY_UDS8";
            public const string CampaignNotOpened2 = "BOY_UDS9";
            public const string BouncedMessages2 = "BOY_UDS10";
            public const string Unsubscribes2 = "BOY_UDS11";
        }

        /// <summary>
        ///     Override this event interface method
        ///     This method is the entry point of the form when dealing with events.
        /// </summary>
        /// <param name="pVal">Information about the event</param>
        /// <param name="eventForm">Form calling event</param>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // The base handler runs for every event before the form-type check, so it also sees
            // events from other forms.
            base.EventItem(pVal, eventForm);

            if (pVal.FormTypeEx != FormType) return;

            // The branches below are an else-if chain, so at most one handler runs per event.
            // Folder clicks are handled after the action, when the tab has already been pressed.
            if (pVal.ItemUID.StartsWith(Folder.FolderPrefix) && pVal.EventType == BoEventTypes.et_ITEM_PRESSED &&
                !pVal.BeforeAction)
                ChoosePaneLevel(pVal, eventForm);
            else if (pVal.IsItemPressed(CheckBox.CampaignNotOpened) || pVal.IsItemPressed(CheckBox.BouncedMessages) ||
                     pVal.IsItemPressed(CheckBox.Unsubscribes))
                HandleFiltersBusinessPartners(pVal, eventForm);
            else if (pVal.IsItemPressed(CheckBox.CampaignNotOpened2) || pVal.IsItemPressed(CheckBox.BouncedMessages2) ||
                     pVal.IsItemPressed(CheckBox.Unsubscribes2))
                HandleFiltersCampaigns(pVal, eventForm);
            else if (pVal.IsItemPressed(Button.RefreshBusinessPartner))
            {
                // An empty CardCode means no partner is chosen yet; every partner-side fill reads
                // its emails through this code.
                if (!eventForm.UserDatasources[UserDataSource.CardCode].ValueAsString.Equals(""))
                {
                    // When more than one flag is set, the first one checked wins: bounced, then
                    // not opened, then unsubscribed. With no flag set the grid shows all activity.
                    // HandleFiltersBusinessPartners normally disables the other boxes, so only one
                    // flag can be turned on.
                    if (eventForm.UserDatasources[UserDataSource.BouncedMessages].ValueAsBoolean)
                        FillStatisticsGridBouncedMessages(eventForm);
                    else if (eventForm.UserDatasources[UserDataSource.CampaignNotOpened].ValueAsBoolean)
                        FillStatisticsGridCampaignNotOpened(eventForm);
                    else if (eventForm.UserDatasources[UserDataSource.Unsubscribes].ValueAsBoolean)
                        FillStatisticsGridUnsubscribed(eventForm);
                    else
                        FillStatisticsGridActions(eventForm);
                }
                else Notification.StatusbarWarning(Translation.ChooseBusinessPartner);
            }
            else if (pVal.IsItemPressed(Button.RefreshCampaign))
            {
                // Same precedence as on the partner side. The campaign check compares against the
                // placeholder key rather than empty, because PopulateComboboxCampaigns preselects
                // EmptyValue.
                if (!eventForm.UserDatasources[UserDataSource.Campaign].ValueAsString.Equals(EmptyValue))
                {
                    if (eventForm.UserDatasources[UserDataSource.BouncedMessages2].ValueAsBoolean)
                        FillCampaignStatisticsGridBouncedMessages(eventForm);
                    else if (eventForm.UserDatasources[UserDataSource.CampaignNotOpened2].ValueAsBoolean)
                        FillCampaignStatisticsGridUnopenedMessages(eventForm);
                    else if (eventForm.UserDatasources[UserDataSource.Unsubscribes2].ValueAsBoolean)
                        FillCampaignStatisticsGridUnsubscribedMessages(eventForm);
                    else
                        FillCampaignStatisticsGrid(eventForm);
                }
                else Notification.StatusbarWarning(Translation.ChooseCampaign);
            }
            else if (pVal.IsChooseFromList(EditText.BusinessPartnerName, ChooseFromList.BusinessPartner) ||
                     pVal.IsChooseFromList(EditText.BusinessPartnerCode, ChooseFromList.BusinessPartnerCode))
            {
                // A choose-from-list can close with nothing selected; SetSelectedBusinessPartner
                // reads row 0, so it needs at least one row.
                if (pVal.SelectedObjects.Rows.Count > 0)
                    SetSelectedBusinessPartner(pVal, eventForm);
            }
            else if (pVal.IsValidate(EditText.BusinessPartnerName) || pVal.IsValidate(EditText.BusinessPartnerCode))
                ResetBusinessPartner(eventForm);
            else if (pVal.IsItemPressed(Button.CollapseBp) || pVal.IsItemPressed(Button.ExpandBp) ||
                     pVal.IsItemPressed(Button.CollapseCampaign) ||
                     pVal.IsItemPressed(Button.ExpandCampaign))
                CollapseExpandAll(pVal, eventForm);
            else if (pVal.IsFormResized(eventForm))
                ResizeRectangle(eventForm);
        }

        /// <summary>
        /// Resize function so it fits in every monitor.
        /// </summary>
        /// <param name="eventForm">The form to resize.</param>
        private void ResizeRectangle(B1Form eventForm)
        {
            // The frame is sized from the partner grid only. With the grid at its design size of
            // 960 by 360, the frame becomes 968 wide and 410 high.
            var folder = eventForm.Rectangles[MailChimpStatisticsForm.Folder.FolderPrefix];
            var grid = eventForm.Grids[MailChimpStatisticsForm.Grid.StatisticsBp];

            folder.Height = grid.Height + 50;
            folder.Width = grid.Width + 8;
        }

        /// <summary>
        ///     Function with logic that makes it possible to collapse or expand a level.
        /// </summary>
        /// <param name="pVal">The ItemEvent with the button being pressed</param>
        /// <param name="eventForm">The form of the grid being collapsed or expanded</param>
        private static void CollapseExpandAll(B1ItemEvent pVal, B1Form eventForm)
        {
            // Each button acts on its own grid's rows. The grouping those rows collapse into comes
            // from CollapseLevel, set in the format methods.
            if (pVal.IsItemPressed(Button.CollapseBp))
                eventForm.Grids[Grid.StatisticsBp].Rows.CollapseAll();
            else if (pVal.IsItemPressed(Button.ExpandBp))
                eventForm.Grids[Grid.StatisticsBp].Rows.ExpandAll();
            else if (pVal.IsItemPressed(Button.CollapseCampaign))
                eventForm.Grids[Grid.StatisticsCampaign].Rows.CollapseAll();
            else if (pVal.IsItemPressed(Button.ExpandCampaign))
                eventForm.Grids[Grid.StatisticsCampaign].Rows.ExpandAll();
        }

        /// <summary>
        ///     Check if valid values are present for business partners, else removes them so they are not in the system.
        /// </summary>
        /// <param name="eventForm">If business partner is not correctly set or invalid.</param>
        private static void ResetBusinessPartner(B1Form eventForm)
        {
            // Both values are typed through the two edit texts, and a partner counts as set only
            // when name and code are both non-empty.
            var name = eventForm.UserDatasources[UserDataSource.BusinessPartner].ValueAsString;
            var code = eventForm.UserDatasources[UserDataSource.CardCode].ValueAsString;

            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(code))
            {
                // Clears both sources together, so a leftover code cannot trigger a partner-side
                // refresh after the name was erased, and the reverse also holds.
                eventForm.UserDatasources[UserDataSource.CardCode].ValueAsString = "";
                eventForm.UserDatasources[UserDataSource.BusinessPartner].ValueAsString = "";
            }
        }

        /// <summary>
        ///     Function to set the business partner after it has been selected, from the choose from list.
        /// </summary>
        /// <param name="pVal">The Item event</param>
        /// <param name="eventForm">The form</param>
        private static void SetSelectedBusinessPartner(B1ItemEvent pVal, B1Form eventForm)
        {
            // Takes the first selected row only. The caller has already checked that the selection
            // holds at least one row.
            var businessPartnerName = pVal.SelectedObjects.GetValueAsString("CardName", 0);
            var businessPartnerCode = pVal.SelectedObjects.GetValueAsString("CardCode", 0);
            // Writing the data sources updates both bound edit texts, and the CardCode value is
            // what the partner-side Refresh and its fill methods read.
            eventForm.UserDatasources[UserDataSource.BusinessPartner].ValueAsString = businessPartnerName;
            eventForm.UserDatasources[UserDataSource.CardCode].ValueAsString = businessPartnerCode;
        }

        /// <summary>
        ///     Function to handle events concerning shortcut-menu
        /// </summary>
        /// <param name="pVal">The event</param>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            // The menu id is compared against a literal, and the form opens before the menu action
            // runs, with no partner prefilled.
            base.EventMenu(pVal, eventForm);
            var name = pVal.MenuUID;


            if (name == "BOY_18_STATS" && pVal.BeforeAction)
                OpenForm("", "");
        }

        /// <summary>
        ///     Open SAP Business One, business partner, function to open the MailChimp Statistics form from a specific form.
        ///     Prefilled with business partner settings.
        /// </summary>
        /// <param name="cardCode">Unique id of the customer/lead to prefill with.</param>
        /// <param name="cardName">The name of the customer/lead</param>
        public static void OpenForm(string cardCode, string cardName)
        {
            // Without an API key the method stops here with a status bar error, before any form is
            // built or shown.
            var config = ConfigurationController.GetConfiguration();
            if (string.IsNullOrEmpty(config.ApiKey))
            {
                Notification.StatusbarError(Translation.InvalidConfigurationPleaseMakeSureTheAPIKeyIsCorrect);
                return;
            }

            // DesignForm may return a form that was built in an earlier call, so every value set
            // below is written again on each open.
            var eventForm = DesignForm();
            try
            {
                // Freezing defers redraws while many items change. The finally block unfreezes
                // even if one of the later calls throws.
                eventForm.Freeze();

                // Prefills the partner fields from the arguments. The menu path passes empty
                // strings, which leave no partner selected.
                eventForm.UserDatasources[UserDataSource.CardCode].ValueAsString = cardCode;
                eventForm.UserDatasources[UserDataSource.BusinessPartner].ValueAsString = cardName;

                var statisticsGrid = eventForm.Grids[Grid.StatisticsBp];
                var statisticGridCampaign = eventForm.Grids[Grid.StatisticsCampaign];
                // Sets captions, widths and grouping on the still-empty grids, so the column
                // headers look right before the first Refresh.
                FormatStatisticsListBusinessPartnerGrid(statisticsGrid);
                FormatStatisticsListCampaignGrid(statisticGridCampaign);

                // Loading campaigns can take a while, so a warning shows in the status bar until
                // the finally block clears it.
                Notification.StatusbarWarning(Translation.LoadingCampaignsPleaseWait);
                PopulateComboboxCampaigns(eventForm);

                var yearCombobox = eventForm.ComboBoxes[ComboBox.Year];
                var yearCombobox2 = eventForm.ComboBoxes[ComboBox.Year2];

                // Both panes get the same list of ten years, each starting at the current year.
                PopulateYearCombobox(eventForm, yearCombobox);
                PopulateYearCombobox(eventForm, yearCombobox2);

                // Clicking the first tab opens the business partner pane. The UID is built as
                // prefix, underscore, level, the same shape ChoosePaneLevel expects.
                var folder1 = eventForm.Folders[Folder.FolderPrefix + "_" + PaneLevels.Statistics];
                folder1.Click();

                eventForm.AddEnviromentInformationToTitle();
            }
            finally
            {
                // Runs on success and on failure, so the form is never left frozen and the loading
                // message is cleared.
                eventForm.UnFreeze();
                Notification.StatusbarClear();
            }
        }

        /// <summary>
        /// Fills a year combo box with the current year and the nine years before it, and selects
        /// the current year. If the current year is Y, the values run from Y down to Y-9, each with
        /// itself as description.
        /// </summary>
        private static void PopulateYearCombobox(B1Form eventForm, B1ComboBox box)
        {
            B1ComboBox yearCombobox = box;
            // Old values are cleared first because a reused form already holds values from the
            // previous open.
            yearCombobox.ValidValues.Clear();

            var years = new Dictionary<string, string>();
            for (int x = 0; x < 10; x++)
            {
                string year = (DateTime.Today.Year - x).ToString();
                years.Add(year, year);
            }
            yearCombobox.SetValidValues(years);
            yearCombobox.ExpandType = BoExpandType.et_ValueDescription;
            // The selected year feeds the partner-side fills through the Year data source, which
            // limits campaigns to that calendar year.
            yearCombobox.SetDatasourceValue(DateTime.Today.Year);
        }

        /// <summary>
        /// Returns the form built from saved XML when GetFromXml finds one, and builds it in code
        /// otherwise. Layout changes made below only apply when GetFromXml returns null.
        /// </summary>
        private static B1Form DesignForm()
        {
            B1Form eventForm = B1Form.GetFromXml(FormType);
            if (null != eventForm) return eventForm;

            // Fixed-border form, 1000 by 510. The grid, folder and button coordinates below are
            // placed to fit this size.
            eventForm = new B1Form(Translation.MailchimpStatistics, FormType, BoFormBorderStyle.fbs_Fixed, 1000, 510,
                false);

            // CardCode has room for 30 characters, the campaign id for 50 and the partner name for
            // 100.
            eventForm.UserDatasources.Add(UserDataSource.CardCode, BoDataType.dt_SHORT_TEXT, 30);
            // Each filter flag is a one-character text source that its checkbox is bound to.
            // EventItem reads it through ValueAsBoolean.
            eventForm.UserDatasources.Add(UserDataSource.CampaignNotOpened, BoDataType.dt_SHORT_TEXT, 1);
            eventForm.UserDatasources.Add(UserDataSource.BouncedMessages, BoDataType.dt_SHORT_TEXT, 1);
            eventForm.UserDatasources.Add(UserDataSource.Unsubscribes, BoDataType.dt_SHORT_TEXT, 1);
            eventForm.UserDatasources.Add(UserDataSource.Campaign, BoDataType.dt_SHORT_TEXT, 50);
            eventForm.UserDatasources.Add(UserDataSource.BusinessPartner, BoDataType.dt_SHORT_TEXT, 100);
            // The years are stored as numbers so that the fill methods can read them with
            // ValueAsInteger and pass them straight to the DateTime constructor.
            eventForm.UserDatasources.Add(UserDataSource.Year, BoDataType.dt_LONG_NUMBER);
            eventForm.UserDatasources.Add(UserDataSource.Year2, BoDataType.dt_LONG_NUMBER);
            eventForm.UserDatasources.Add(UserDataSource.CampaignNotOpened2, BoDataType.dt_SHORT_TEXT, 1);
            eventForm.UserDatasources.Add(UserDataSource.BouncedMessages2, BoDataType.dt_SHORT_TEXT, 1);
            eventForm.UserDatasources.Add(UserDataSource.Unsubscribes2, BoDataType.dt_SHORT_TEXT, 1);

            // Two choose-from-lists, one per edit text, so that picking from either the name or
            // the code field fills both.
            eventForm.ChooseFromLists.Add(ChooseFromList.BusinessPartner, "2", false);
            eventForm.ChooseFromLists.Add(ChooseFromList.BusinessPartnerCode, "2", false);

            // Partner-side table: five text columns of up to 254 characters each, filled row by
            // row with campaign, email, time, action and URL.
            var statisticsDataTableBp = eventForm.DataTables.Add(DataTable.StatisticsBp.Uid);
            statisticsDataTableBp.Columns.Add(DataTable.StatisticsBp.Columns.Campaign, BoFieldsType.ft_Text, 254);
            statisticsDataTableBp.Columns.Add(DataTable.StatisticsBp.Columns.Email, BoFieldsType.ft_Text, 254);
            statisticsDataTableBp.Columns.Add(DataTable.StatisticsBp.Columns.Time, BoFieldsType.ft_Text, 254);
            statisticsDataTableBp.Columns.Add(DataTable.StatisticsBp.Columns.Action, BoFieldsType.ft_Text, 254);
            statisticsDataTableBp.Columns.Add(DataTable.StatisticsBp.Columns.Url, BoFieldsType.ft_Text, 254);

            // Campaign-side table, with the same layout but the partner name in the first column.
            var statisticsDataTableCampaign = eventForm.DataTables.Add(DataTable.StatisticsCampaign.Uid);
            statisticsDataTableCampaign.Columns.Add(DataTable.StatisticsCampaign.Columns.BusinessPartener,
                BoFieldsType.ft_Text, 254);
            statisticsDataTableCampaign.Columns.Add(DataTable.StatisticsCampaign.Columns.Email, BoFieldsType.ft_Text, 254);
            statisticsDataTableCampaign.Columns.Add(DataTable.StatisticsCampaign.Columns.Time, BoFieldsType.ft_Text, 254);
            statisticsDataTableCampaign.Columns.Add(DataTable.StatisticsCampaign.Columns.Action, BoFieldsType.ft_Text, 254);
            statisticsDataTableCampaign.Columns.Add(DataTable.StatisticsCampaign.Columns.Url, BoFieldsType.ft_Text, 254);

            // One tab per pane. The dictionary key is the pane level, which also forms the end of
            // the tab UID.
            var subFormFolders = new Dictionary<int, string>
            {
                {PaneLevels.Statistics, Translation.StatisticsBusinessPartner},
                {PaneLevels.Statistics2, Translation.StatisticsCampaign}
            };

            eventForm.Folders.AddRangeEx(Folder.FolderPrefix, subFormFolders, 970, 410, 5,
                5);

            // Filters and Year labels span panes 1 to 2, so one pair of labels serves both tabs.
            var filtersStatic =
                eventForm.StaticTexts.Add(StaticText.Filters, Translation.Filters, 30);
            filtersStatic.FromPane = PaneLevels.Statistics;
            filtersStatic.ToPane = PaneLevels.Statistics2;

            var yearStatic = eventForm.StaticTexts.Add(StaticText.Year, SboTranslation.Year, 25);
            yearStatic.FromPane = PaneLevels.Statistics;
            yearStatic.ToPane = PaneLevels.Statistics2;


            // Code and Name labels are only on the partner pane; the campaign pane shows the
            // campaign combo box in that place.
            var code = eventForm.StaticTexts.AddToPane(PaneLevels.Statistics, StaticText.Code,
                SboTranslation.Code, 35);
            var name = eventForm.StaticTexts.AddToPane(PaneLevels.Statistics, StaticText.Name,
                SboTranslation.Name, 30);

            //Filters
            var campaignCombobox = eventForm.ComboBoxes.AddToPane(PaneLevels.Statistics2, ComboBox.Campaign, true,
                UserDataSource.Campaign, 250);
            var yearCombobox = eventForm.ComboBoxes.AddToPane(PaneLevels.Statistics, ComboBox.Year, true,
                UserDataSource.Year, 50);
            var yearCombobox2 = eventForm.ComboBoxes.AddToPane(PaneLevels.Statistics2, ComboBox.Year2, true,
                UserDataSource.Year2, 50);
            var businessPartner =
                eventForm.EditTexts.AddToPane(PaneLevels.Statistics, EditText.BusinessPartnerName,
                    Translation.BusinessPartners, UserDataSource.BusinessPartner, 150);
            var businessPartnerCode =
                eventForm.EditTexts.AddToPane(PaneLevels.Statistics, EditText.BusinessPartnerCode,
                    Translation.BusinessPartners, UserDataSource.CardCode, 75);

            // Both edit texts pick from their list by CardCode. SetSelectedBusinessPartner then
            // writes both the name and the code.
            businessPartner.SetChooseFromList(ChooseFromList.BusinessPartner, "CardCode");
            businessPartnerCode.SetChooseFromList(ChooseFromList.BusinessPartnerCode, "CardCode");

            //Buttons 
            var refreshStatisticsBp = eventForm.Buttons.AddToPane(PaneLevels.Statistics, Button.RefreshBusinessPartner,
                Translation.Refresh);
            var refreshStatisticsCampaign = eventForm.Buttons.AddToPane(PaneLevels.Statistics2,
                Button.RefreshCampaign,
                Translation.Refresh);
            var collapseStatisticsBp = eventForm.Buttons.AddToPane(PaneLevels.Statistics, Button.CollapseBp,
                Translation.CollapseAll);
            var expandStatisticsBp = eventForm.Buttons.AddToPane(PaneLevels.Statistics, Button.ExpandBp,
                Translation.ExpandAll);
            var collapseStatisticsCampaign =
                eventForm.Buttons.AddToPane(PaneLevels.Statistics2, Button.CollapseCampaign,
                    Translation.CollapseAll);
            var expandStatisticsCampaign = eventForm.Buttons.AddToPane(PaneLevels.Statistics2, Button.ExpandCampaign,
                Translation.ExpandAll);
            // Adds the standard button with UID "2", captioned Cancel.
            eventForm.Buttons.AddOk("2", SboTranslation.Cancel);

            //Checkboxes
            var campaignNotOpenedCheckbox =
                eventForm.CheckBoxes.AddToPane(PaneLevels.Statistics, CheckBox.CampaignNotOpened,
                    Translation.CampaignNotOpened, UserDataSource.CampaignNotOpened, 125);
            var bouncingMessagesCheckbox = eventForm.CheckBoxes.AddToPane(PaneLevels.Statistics,
                CheckBox.BouncedMessages,
                Translation.BouncedMessages, UserDataSource.BouncedMessages, 100);
            var unsubscribesCheckbox = eventForm.CheckBoxes.AddToPane(PaneLevels.Statistics, CheckBox.Unsubscribes,
                Translation.EmailsUnsubscribedFromCampaign, UserDataSource.Unsubscribes, 200);

            var campaignNotOpenedCheckbox2 = eventForm.CheckBoxes.AddToPane(PaneLevels.Statistics2,
                CheckBox.CampaignNotOpened2,
                Translation.CampaignNotOpened, UserDataSource.CampaignNotOpened2, 125);
            var bouncingMessagesCheckbox2 = eventForm.CheckBoxes.AddToPane(PaneLevels.Statistics2,
                CheckBox.BouncedMessages2,
                Translation.BouncedMessages, UserDataSource.BouncedMessages2, 100);
            var unsubscribesCheckbox2 = eventForm.CheckBoxes.AddToPane(PaneLevels.Statistics2, CheckBox.Unsubscribes2,
                Translation.EmailsUnsubscribedFromCampaign, UserDataSource.Unsubscribes2, 200);

            //Grid 
            var statisticsGrid = eventForm.Grids.AddToPane(PaneLevels.Statistics, Grid.StatisticsBp,
                statisticsDataTableBp, 2,
                960, 360);
            var gridCampaign = eventForm.Grids.AddToPane(PaneLevels.Statistics2, Grid.StatisticsCampaign,
                statisticsDataTableCampaign, 2,
                960, 360);

            // Link arrow next to the code field, tied to the business partner object so the user
            // can open the selected partner.
            eventForm.LinkedButtons.AddToPane(PaneLevels.Statistics, LinkButton.CardCode, EditText.BusinessPartnerCode,
                BoLinkedObject.lf_BusinessPartner);

            // The partner pane's top row is laid out left to right from this anchor: code, name,
            // filters label, year and the three checkboxes, each placed right of the one before
            // it.
            code.Move(10, 30);
            businessPartnerCode.PlaceRightTo(code);
            name.PlaceRightTo(businessPartnerCode);
            businessPartner.PlaceRightTo(name, 5);
            filtersStatic.PlaceRightTo(businessPartner);
            yearStatic.PlaceRightTo(filtersStatic);
            yearCombobox.PlaceRightTo(yearStatic, 5);
            campaignNotOpenedCheckbox.PlaceRightTo(yearCombobox);
            bouncingMessagesCheckbox.PlaceRightTo(campaignNotOpenedCheckbox);
            unsubscribesCheckbox.PlaceRightTo(bouncingMessagesCheckbox);

            statisticsGrid.Move(10, 45);
            refreshStatisticsBp.PlaceBelow(statisticsGrid);
            // Expand sits at a fixed spot under the grid, and Collapse is placed to its left. The
            // campaign pane below uses the same coordinates.
            expandStatisticsBp.Move(890, 406);
            collapseStatisticsBp.PlaceLeftTo(expandStatisticsBp);

            // The campaign pane puts its combo box at the same anchor as the Code label on pane 1,
            // and its grid hangs below the combo box.
            campaignCombobox.Move(10, 30);
            gridCampaign.PlaceBelow(campaignCombobox);
            refreshStatisticsCampaign.PlaceBelow(gridCampaign);
            expandStatisticsCampaign.Move(890, 406);
            collapseStatisticsCampaign.PlaceLeftTo(expandStatisticsCampaign);
            // Placed right of the shared Year label, so the second year box sits where the first
            // one does on pane 1.
            yearCombobox2.PlaceRightTo(yearStatic, 5);
            campaignNotOpenedCheckbox2.PlaceRightTo(yearCombobox2);
            bouncingMessagesCheckbox2.PlaceRightTo(campaignNotOpenedCheckbox2);
            unsubscribesCheckbox2.PlaceRightTo(bouncingMessagesCheckbox2);

            businessPartnerCode.LinkToLinkButton(LinkButton.CardCode);

            // Tab order runs through the partner fields first, then the year and the campaign-pane
            // combo boxes.
            eventForm.SetTabOrder(new[]
            {
                 EditText.BusinessPartnerCode, EditText.BusinessPartnerName, ComboBox.Year, ComboBox.Campaign, ComboBox.Year2
            });

            bouncingMessagesCheckbox.LinkTo(campaignNotOpenedCheckbox);
            unsubscribesCheckbox.LinkTo(bouncingMessagesCheckbox);
            bouncingMessagesCheckbox2.LinkTo(campaignNotOpenedCheckbox2);
            unsubscribesCheckbox2.LinkTo(bouncingMessagesCheckbox2);

            // Saves the built layout, so that later opens can return it straight from GetFromXml.
            eventForm.SaveToXML();
            return eventForm;
        }

        /// <summary>
        /// Loads the campaigns as id-to-title pairs and adds the placeholder key EmptyValue if it
        /// is missing. The combo box is then refilled and set to that placeholder, which the
        /// campaign Refresh treats as "nothing selected".
        /// </summary>
        private static void PopulateComboboxCampaigns(B1Form eventForm)
        {
            var campaignCombobox = eventForm.ComboBoxes[ComboBox.Campaign];
            var campaigns = CampaignController.GetCampaigns();
            if (!campaigns.ContainsKey(EmptyValue))
                campaigns.Add(EmptyValue, string.Format("{0}", "- " + Translation.ChooseCampaign + " -"));

            campaignCombobox.ValidValues.Clear();
            campaignCombobox.SetValidValues(campaigns);
            campaignCombobox.ExpandType = BoExpandType.et_ValueDescription;
            campaignCombobox.SetDatasourceValue(EmptyValue);
        }

        /// <summary>
        /// Keeps the three partner-pane filters exclusive. Checking one disables the other two, and
        /// unchecking it enables them again. So if "not opened" is checked, bounced and
        /// unsubscribes stay greyed out until it is cleared.
        /// </summary>
        private static void HandleFiltersBusinessPartners(B1ItemEvent pVal, B1Form eventForm)
        {
            var campaignNotOpenedCheckbox = eventForm.CheckBoxes[CheckBox.CampaignNotOpened];
            var bouncedMessagesCheckbox = eventForm.CheckBoxes[CheckBox.BouncedMessages];
            var unsubscribesCheckbox = eventForm.CheckBoxes[CheckBox.Unsubscribes];

            if (pVal.IsItemPressed(CheckBox.CampaignNotOpened))
            {
                if (campaignNotOpenedCheckbox.Checked)
                {
                    bouncedMessagesCheckbox.Enabled = false;
                    unsubscribesCheckbox.Enabled = false;
                }
                else
                {
                    bouncedMessagesCheckbox.Enabled = true;
                    unsubscribesCheckbox.Enabled = true;
                }
            }
            else if (pVal.IsItemPressed(CheckBox.BouncedMessages))
            {
                if (bouncedMessagesCheckbox.Checked)
                {
                    campaignNotOpenedCheckbox.Enabled = false;
                    unsubscribesCheckbox.Enabled = false;
                }
                else
                {
                    campaignNotOpenedCheckbox.Enabled = true;
                    unsubscribesCheckbox.Enabled = true;
                }
            }
            else
            {
                if (pVal.IsItemPressed(CheckBox.Unsubscribes))
                {
                    if (unsubscribesCheckbox.Checked)
                    {
                        campaignNotOpenedCheckbox.Enabled = false;
                        bouncedMessagesCheckbox.Enabled = false;
                    }
                    else
                    {
                        campaignNotOpenedCheckbox.Enabled = true;
                        bouncedMessagesCheckbox.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same exclusive-filter rule as HandleFiltersBusinessPartners, applied to the three
        /// checkboxes on the campaign pane.
        /// </summary>
        private static void HandleFiltersCampaigns(B1ItemEvent pVal, B1Form eventForm)
        {
            var campaignNotOpenedCheckbox = eventForm.CheckBoxes[CheckBox.CampaignNotOpened2];
            var bouncedMessagesCheckbox = eventForm.CheckBoxes[CheckBox.BouncedMessages2];
            var unsubscribesCheckbox = eventForm.CheckBoxes[CheckBox.Unsubscribes2];

            if (pVal.IsItemPressed(CheckBox.CampaignNotOpened2))
            {
                if (campaignNotOpenedCheckbox.Checked)
                {
                    bouncedMessagesCheckbox.Enabled = false;
                    unsubscribesCheckbox.Enabled = false;
                }
                else
                {
                    bouncedMessagesCheckbox.Enabled = true;
                    unsubscribesCheckbox.Enabled = true;
                }
            }
            else if (pVal.IsItemPressed(CheckBox.BouncedMessages2))
            {
                if (bouncedMessagesCheckbox.Checked)
                {
                    campaignNotOpenedCheckbox.Enabled = false;
                    unsubscribesCheckbox.Enabled = false;
                }
                else
                {
                    campaignNotOpenedCheckbox.Enabled = true;
                    unsubscribesCheckbox.Enabled = true;
                }
            }
            else
            {
                if (pVal.IsItemPressed(CheckBox.Unsubscribes2))
                {
                    if (unsubscribesCheckbox.Checked)
                    {
                        campaignNotOpenedCheckbox.Enabled = false;
                        bouncedMessagesCheckbox.Enabled = false;
                    }
                    else
                    {
                        campaignNotOpenedCheckbox.Enabled = true;
                        bouncedMessagesCheckbox.Enabled = true;
                    }
                }
            }
        }


        /// <summary>
        /// Parses the pane level from the folder UID. For "BOY_F1_2" the substring after the prefix
        /// and its underscore is "2", so the pane becomes 2. A UID with a non-numeric end would
        /// make Convert.ToInt32 throw.
        /// </summary>
        private static void ChoosePaneLevel(B1ItemEvent pVal, B1Form eventForm)
        {
            var level = pVal.ItemUID.Substring(Folder.FolderPrefix.Length + 1);
            eventForm.PaneLevel = Convert.ToInt32(level);
        }


        /// <summary>
        /// Fill a given data table with StatsAction objects.
        /// </summary>
        /// <param name="dataTable">The data table to populate.</param>
        /// <param name="actions">The actions to display.</param>
        private static void FillDataTableWithActions(B1DataTable dataTable, List<StatsAction> actions)
        {
            Notification.StatusbarWarning(Translation.DisplayingData);
            // Adds all rows in one call before any value is set, then fills them by index. With 3
            // actions, rows 0, 1 and 2 are created and then written.
            dataTable.Rows.Add(actions.Count);

            for (var i = 0; i < actions.Count; i++)
            {
                int index = i;
                var action = actions[i];

                dataTable.SetValue(DataTable.StatisticsBp.Columns.Campaign, index, action.Campaign);
                dataTable.SetValue(DataTable.StatisticsBp.Columns.Email, index, action.Email);
                dataTable.SetValue(DataTable.StatisticsBp.Columns.Time, index, action.Time);
                dataTable.SetValue(DataTable.StatisticsBp.Columns.Action, index, action.Action);
                dataTable.SetValue(DataTable.StatisticsBp.Columns.Url, index, action.Url);
            }
        }

        /// <summary>
        ///     Statistics grid: bp side, fill with all actions (not filtered)
        /// </summary>
        /// <param name="eventForm"></param>
        private static void FillStatisticsGridActions(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                var dataTable = eventForm.DataTables[DataTable.StatisticsBp.Uid];
                // Clearing first keeps FillDataTableWithActions' indexes lined up with the new
                // rows.
                dataTable.Rows.Clear();

                Notification.StatusbarWarning(Translation.LoadingData);
                Dictionary<string, List<string>> emailsForCampaignId;
                // Gets the campaigns that any of the partner's emails belong to, plus, for each
                // campaign, which of those emails it reached.
                var campaignIds = GetCampaignsIdsAndEmails(eventForm, out emailsForCampaignId);

                var year = eventForm.UserDatasources[UserDataSource.Year].ValueAsInteger;
                // The range runs from 1 January at midnight to 31 December at 23:59:00 of the
                // chosen year, and decides which of the ids are kept.
                var campaigns = CampaignController.GetCampaigns(campaignIds, new DateTime(year, 1, 1, 0, 0, 0),
                    new DateTime(year, 12, 31, 23, 59, 0));

                var actions = new List<StatsAction>();
                foreach (var camp in emailsForCampaignId)
                {
                    var campaign = campaigns.FirstOrDefault(x => x.id == camp.Key);
                    // Skips ids that fall outside the year range, or that GetCampaigns did not
                    // return for any other reason.
                    if (campaign == null) continue;

                    Notification.StatusbarWarning(Translation.LoadingDataForCampaign + campaign.title);
                    // Asks for activity details only for the partner's own emails in this
                    // campaign, not for the whole list.
                    var campaignDetails = CampaignController.GetCampaignDetails(camp.Key, camp.Value.ToArray());

                    var campaignEmailStatsAimaiiDetailsRaw = campaignDetails.data;
                    foreach (var emailStats in campaignEmailStatsAimaiiDetailsRaw)
                        foreach (var activity in emailStats.activity)
                            actions.Add(new StatsAction(campaign.title, emailStats.email_address, activity.timestamp,
                                activity.action, activity.url));
                }

                // Rows are written only after all campaigns have been loaded, so a failing request
                // leaves the table empty rather than half filled.
                FillDataTableWithActions(dataTable, actions);

                var grid = eventForm.Grids[Grid.StatisticsBp];
                // Formatting is applied again after every fill, since the captions and the
                // grouping belong to the grid's columns.
                FormatStatisticsListBusinessPartnerGrid(grid);

                Notification.StatusbarSuccess(Translation.DataLoaded);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Statistics grid: bp side, fill with campaigns not opened by the selected business partners.
        /// </summary>
        /// <param name="eventForm"></param>
        private static void FillStatisticsGridCampaignNotOpened(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                var dataTable = eventForm.DataTables[DataTable.StatisticsBp.Uid];
                dataTable.Rows.Clear();

                Notification.StatusbarWarning(Translation.LoadingData);

                // The partner's email list is read once more here, for the membership check below.
                // GetCampaignsIdsAndEmails reads it on its own.
                var bpEmails = ContactsController.GetEmailsFromBusinessPartner(
                        eventForm.UserDatasources[UserDataSource.CardCode].ValueAsString);

                Dictionary<string, List<string>> emailsForCampaignId;
                var campaignIds = GetCampaignsIdsAndEmails(eventForm, out emailsForCampaignId);

                var year = eventForm.UserDatasources[UserDataSource.Year].ValueAsInteger;
                var campaigns = CampaignController.GetCampaigns(campaignIds, new DateTime(year, 1, 1, 0, 0, 0),
                    new DateTime(year, 12, 31, 23, 59, 0));

                foreach (var camp in emailsForCampaignId)
                {
                    var campaign = campaigns.FirstOrDefault(x => x.id == camp.Key);
                    if (campaign == null) continue;

                    Notification.StatusbarWarning(Translation.LoadingDataForCampaign + campaign.title);
                    var emailsContactsSubscibedFromACampaign =
                        CampaignController.GetEmailAddressesThatDidNotOpenAGivenCampaign(camp.Key);
                    foreach (var email in emailsContactsSubscibedFromACampaign)
                        if (bpEmails.Contains(email)) //only relevant if the mail is in our bp list
                        {
                            // Rows are added one at a time and the last index is written, so the
                            // table grows as matches are found.
                            dataTable.Rows.Add(1);
                            var index = dataTable.Rows.Count - 1;

                            dataTable.SetValue(DataTable.StatisticsBp.Columns.Campaign, index, campaign.title);
                            dataTable.SetValue(DataTable.StatisticsBp.Columns.Email, index, email);
                            dataTable.SetValue(DataTable.StatisticsBp.Columns.Time, index, Translation.NoTime);
                            dataTable.SetValue(DataTable.StatisticsBp.Columns.Action, index, Translation.NoAction);
                            dataTable.SetValue(DataTable.StatisticsBp.Columns.Url, index, Translation.NoUrl);
                        }
                }

                var grid = eventForm.Grids[Grid.StatisticsBp];
                FormatStatisticsListBusinessPartnerGrid(grid);

                Notification.StatusbarSuccess(Translation.DataLoaded);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Statistics grid: bp side, fill with bounced campaigns.
        /// </summary>
        /// <param name="eventForm"></param>
        private static void FillStatisticsGridBouncedMessages(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                var dataTable = eventForm.DataTables[DataTable.StatisticsBp.Uid];
                dataTable.Rows.Clear();

                Notification.StatusbarWarning(Translation.LoadingData);
                Dictionary<string, List<string>> emailsForCampaignId;
                var campaignIds = GetCampaignsIdsAndEmails(eventForm, out emailsForCampaignId);

                var year = eventForm.UserDatasources[UserDataSource.Year].ValueAsInteger;
                var campaigns = CampaignController.GetCampaigns(campaignIds, new DateTime(year, 1, 1, 0, 0, 0),
                    new DateTime(year, 12, 31, 23, 59, 0));

                var actions = new List<StatsAction>();
                foreach (var camp in emailsForCampaignId)
                {
                    var campaign = campaigns.FirstOrDefault(x => x.id == camp.Key);
                    if (campaign == null) continue;

                    Notification.StatusbarWarning(Translation.LoadingDataForCampaign + campaign.title);
                    foreach (var email in camp.Value)
                    {
                        // One request per email and campaign, so the number of calls grows with
                        // emails times campaigns.
                        var campaignBouncedMessage = CampaignController.GetBouncedMessageInfo(camp.Key, email);
                        // A response whose message is the literal "319" adds no row. Every other
                        // response adds one row per email and campaign.
                        if (!campaignBouncedMessage.message.Equals("319"))
                            actions.Add(new StatsAction(campaign.title, email, campaignBouncedMessage.date,
                                Translation.NoAction, campaignBouncedMessage.message));
                    }
                }

                FillDataTableWithActions(dataTable, actions);

                var grid = eventForm.Grids[Grid.StatisticsBp];

                FormatStatisticsListBusinessPartnerGrid(grid);

                Notification.StatusbarSuccess(Translation.DataLoaded);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        ///     Statistics grid: bp side, unsubscribes from campaign.
        /// </summary>
        /// <param name="eventForm"></param>
        private static void FillStatisticsGridUnsubscribed(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                var dataTable = eventForm.DataTables[DataTable.StatisticsBp.Uid];
                // The partner's emails are read before the clear, and they filter each campaign's
                // full unsubscribe list down to this partner.
                var bpEmails = ContactsController.GetEmailsFromBusinessPartner(
                        eventForm.UserDatasources[UserDataSource.CardCode].ValueAsString);
                
                dataTable.Rows.Clear();

                Notification.StatusbarWarning(Translation.LoadingData);
                Dictionary<string, List<string>> emailsForCampaignId;
                var campaignIds = GetCampaignsIdsAndEmails(eventForm, out emailsForCampaignId);

                var year = eventForm.UserDatasources[UserDataSource.Year].ValueAsInteger;
                var campaigns = CampaignController.GetCampaigns(campaignIds, new DateTime(year, 1, 1, 0, 0, 0),
                    new DateTime(year, 12, 31, 23, 59, 0));

                var actions = new List<StatsAction>();
                foreach (var camp in emailsForCampaignId)
                {
                    var campaign = campaigns.FirstOrDefault(x => x.id == camp.Key);
                    if (campaign == null) continue;

                    Notification.StatusbarWarning(Translation.LoadingDataForCampaign + campaign.title);
                    // Gets all unsubscribes of the campaign and matches each by email below;
                    // addresses not in the partner's list are dropped.
                    var unsubscribes = CampaignController.GetAllUnsubscribedFromGivenCampaign(camp.Key).data;
                    foreach (var unsubscribe in unsubscribes)
                        if (bpEmails.Contains(unsubscribe.email))
                            actions.Add(new StatsAction(campaign.title, unsubscribe.email, Translation.NoTime,
                                unsubscribe.reason, unsubscribe.reasonText));
                }

                FillDataTableWithActions(dataTable, actions);

                var grid = eventForm.Grids[Grid.StatisticsBp];
                FormatStatisticsListBusinessPartnerGrid(grid);

                Notification.StatusbarSuccess(Translation.DataLoaded);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }


        /// <summary>
        ///     Statistics grid: campaign side, fill with campaign the selected campaign activities.
        /// </summary>
        /// <param name="eventForm">The form for the grid.</param>
        private static void FillCampaignStatisticsGrid(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                Notification.StatusbarWarning(Translation.LoadingData);

                var dataTable = eventForm.DataTables[DataTable.StatisticsCampaign.Uid];
                // The campaign id comes from the combo box's data source; EventItem has already
                // made sure it is not the placeholder.
                var members = CampaignController.GetAllCampaignDetails(
                        eventForm.UserDatasources[UserDataSource.Campaign].ValueAsString);
                var contacts = ContactsController.GetBusinessPartnersAndEmails();
                dataTable.Rows.Clear();

                var campaignStatics = new List<CampaignStatics>();
                foreach (var contact in contacts)
                    foreach (var member in members)
                        if (contact.Email.Equals(member.email_adress))
                            campaignStatics.AddRange(
                                member.activity.Select(
                                        activity =>
                                            new CampaignStatics(contact.Employer, contact.Email, activity.timestamp,
                                                activity.action, activity.url)));

                Notification.StatusbarWarning(Translation.DisplayingData);
                dataTable.Rows.Add(1);
                dataTable.Rows.Clear();
                // All rows are created in one call, then filled by index.
                dataTable.Rows.Add(campaignStatics.Count);
                for (var i = 0; i < campaignStatics.Count; i++)
                {
                    int index = i;
                    var campaignStatic = campaignStatics[i];

                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.BusinessPartener, index,
                        campaignStatic.BusinessPartner);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Email, index, campaignStatic.Email);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Time, index, campaignStatic.Time);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Action, index, campaignStatic.Action);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Url, index, campaignStatic.Url);

                    // Progress shows every 20 rows, at indexes 0, 20, 40 and so on. With 57 rows
                    // the last message reads "(40/57)".
                    if (i % 20 == 0)
                        Notification.StatusbarWarning(Translation.DisplayingData+string.Format(" ({0}/{1})",i,campaignStatics.Count));
                }

                var grid = eventForm.Grids[Grid.StatisticsCampaign];

                FormatStatisticsListCampaignGrid(grid);

                Notification.StatusbarSuccess(Translation.DataLoaded);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Statistics grid: campaign side, fill with the contacts for which the selected campaign bounced.
        /// </summary>
        /// <param name="eventForm"></param>
        private static void FillCampaignStatisticsGridBouncedMessages(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                Notification.StatusbarWarning(Translation.LoadingData);

                var dataTable = eventForm.DataTables[DataTable.StatisticsCampaign.Uid];
                var campaignId = eventForm.UserDatasources[UserDataSource.Campaign].ValueAsString;
                var contacts = ContactsController.GetBusinessPartnersAndEmails();
                dataTable.Rows.Clear();

                var campaignStatics = new List<CampaignStatics>();
                // Each hard bounce is compared against every contact, so a bounced address shared
                // by several contacts adds one row per contact.
                var hardBounces = CampaignController.GetHardbouncesFromOneCampaign(campaignId);
                foreach (var hardBounce in hardBounces)
                    foreach (var contact in contacts)
                        if (hardBounce.email.Equals(contact.Email))
                            campaignStatics.Add(new CampaignStatics(contact.Employer, contact.Email,
                                Translation.NoTime, Translation.NoAction, hardBounce.status));

                Notification.StatusbarWarning(Translation.DisplayingData);
                dataTable.Rows.Add(campaignStatics.Count);
                for (var i = 0; i < campaignStatics.Count; i++)
                {
                    int index = i;
                    var campaignStatic = campaignStatics[i];

                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.BusinessPartener, index,
                        campaignStatic.BusinessPartner);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Email, index, campaignStatic.Email);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Time, index, campaignStatic.Time);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Action, index, campaignStatic.Action);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Url, index, campaignStatic.Url);
                }

                var grid = eventForm.Grids[Grid.StatisticsCampaign];

                FormatStatisticsListCampaignGrid(grid);

                Notification.StatusbarSuccess(Translation.DataLoaded);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Statistics grid: campaign side, fill with the contacts that have not opened the selected campaign.
        /// </summary>
        /// <param name="eventForm"></param>
        private static void FillCampaignStatisticsGridUnopenedMessages(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                Notification.StatusbarWarning(Translation.LoadingData);

                var dataTable = eventForm.DataTables[DataTable.StatisticsCampaign.Uid];
                var campaignId = eventForm.UserDatasources[UserDataSource.Campaign].ValueAsString;
                var contacts = ContactsController.GetBusinessPartnersAndEmails();
                dataTable.Rows.Clear();

                var campaignStatics = new List<CampaignStatics>();
                // Unlike the partner side, this list is not limited by year; only the selected
                // campaign id is passed.
                var unopenedContacts = CampaignController.GetEmailAddressesThatDidNotOpenAGivenCampaign(campaignId);
                foreach (var contact in contacts)
                    foreach (var emailAddress in unopenedContacts)
                        if (contact.Email.Equals(emailAddress))
                            campaignStatics.Add(new CampaignStatics(contact.Employer, contact.Email, Translation.NoTime,
                                Translation.NoAction, Translation.NoUrl));

                Notification.StatusbarWarning(Translation.DisplayingData);
                dataTable.Rows.Add(campaignStatics.Count);
                for (var i = 0; i < campaignStatics.Count; i++)
                {
                    int index = i;
                    var campaignStatic = campaignStatics[i];

                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.BusinessPartener, index,
                        campaignStatic.BusinessPartner);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Email, index, campaignStatic.Email);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Time, index, campaignStatic.Time);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Action, index, campaignStatic.Action);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Url, index, campaignStatic.Url);
                }

                var grid = eventForm.Grids[Grid.StatisticsCampaign];

                FormatStatisticsListCampaignGrid(grid);

                Notification.StatusbarSuccess(Translation.DataLoaded);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Statistics grid: campaign side, fill with the contacts that unsubscribed from the selected campaign.
        /// </summary>
        /// <param name="eventForm"></param>
        private static void FillCampaignStatisticsGridUnsubscribedMessages(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                Notification.StatusbarWarning(Translation.LoadingData);

                var dataTable = eventForm.DataTables[DataTable.StatisticsCampaign.Uid];
                var campaignId = eventForm.UserDatasources[UserDataSource.Campaign].ValueAsString;
                var contacts = ContactsController.GetBusinessPartnersAndEmails();
                dataTable.Rows.Clear();

                var campaignStatics = new List<CampaignStatics>();
                var unsubscribedContacts = CampaignController.GetAllUnsubscribedFromGivenCampaign(campaignId);
                // Nested loop over contacts and unsubscribes, adding one row for each pair with an
                // exactly equal email.
                foreach (var contact in contacts)
                    foreach (var unsubscidedEmail in unsubscribedContacts.data)
                        if (contact.Email.Equals(unsubscidedEmail.email))
                            campaignStatics.Add(new CampaignStatics(contact.Employer, contact.Email, Translation.NoTime,
                                unsubscidedEmail.reason, unsubscidedEmail.reasonText));

                Notification.StatusbarWarning(Translation.DisplayingData);
                dataTable.Rows.Add(campaignStatics.Count);
                for (var i = 0; i < campaignStatics.Count; i++)
                {
                    int index = i;
                    var campaignStatic = campaignStatics[i];

                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.BusinessPartener, index, campaignStatic.BusinessPartner);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Email, index, campaignStatic.Email);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Time, index, campaignStatic.Time);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Action, index, campaignStatic.Action);
                    dataTable.SetValue(DataTable.StatisticsCampaign.Columns.Url, index, campaignStatic.Url);
                }

                var grid = eventForm.Grids[Grid.StatisticsCampaign];

                FormatStatisticsListCampaignGrid(grid);

                Notification.StatusbarSuccess(Translation.DataLoaded);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        ///     Function for formating the business partner grid.
        /// </summary>
        /// <param name="grid">The grid to format.</param>
        private static void FormatStatisticsListBusinessPartnerGrid(B1Grid grid)
        {
            var bpCampaign = grid.EditTextColumns[DataTable.StatisticsBp.Columns.Campaign];
            bpCampaign.TitleObject.Caption = Translation.Campaign;
            bpCampaign.Width = 125;

            var bpEmail = grid.EditTextColumns[DataTable.StatisticsBp.Columns.Email];
            bpEmail.TitleObject.Caption = Translation.Email;
            bpEmail.Width = 155;

            var bpTimestamp = grid.EditTextColumns[DataTable.StatisticsBp.Columns.Time];
            bpTimestamp.TitleObject.Caption = Translation.Time;
            bpTimestamp.Width = 115;
            // Only Time is sortable. It holds text, so it sorts by the text and not by date.
            bpTimestamp.TitleObject.Sortable = true;

            var bpAction = grid.EditTextColumns[DataTable.StatisticsBp.Columns.Action];
            bpAction.TitleObject.Caption = Translation.Action;
            bpAction.Width = 50;

            var bpUrl = grid.EditTextColumns[DataTable.StatisticsBp.Columns.Url];
            bpUrl.TitleObject.Caption = Translation.Url;
            bpUrl.Width = 181;

            // Sets the grouping level that the Collapse All and Expand All buttons act on for this
            // grid.
            grid.CollapseLevel = 2;
            // The grid is display only; it is disabled so the user cannot type into the results.
            grid.Enabled = false;

            // Runs after the fixed widths are set, so the final column widths come from this
            // resize.
            grid.AutoResizeColumns();
        }

        /// <summary>
        ///     Function for formating the campaign grid.
        /// </summary>
        /// <param name="grid">The grid to format.</param>
        private static void FormatStatisticsListCampaignGrid(B1Grid grid)
        {
            var campaignBusinessPartner = grid.EditTextColumns[DataTable.StatisticsCampaign.Columns.BusinessPartener];
            campaignBusinessPartner.TitleObject.Caption = Translation.BusinessPartner;
            campaignBusinessPartner.Width = 125;

            var campaignEmail = grid.EditTextColumns[DataTable.StatisticsCampaign.Columns.Email];
            campaignEmail.TitleObject.Caption = Translation.Email;
            campaignEmail.Width = 155;

            var campaignTimestamp = grid.EditTextColumns[DataTable.StatisticsCampaign.Columns.Time];
            campaignTimestamp.TitleObject.Caption = Translation.Time;
            campaignTimestamp.Width = 115;
            campaignTimestamp.TitleObject.Sortable = true;

            var campaignAction = grid.EditTextColumns[DataTable.StatisticsCampaign.Columns.Action];
            campaignAction.TitleObject.Caption = Translation.Action;
            campaignAction.Width = 50;

            var campaignUrl = grid.EditTextColumns[DataTable.StatisticsCampaign.Columns.Url];
            campaignUrl.TitleObject.Caption = Translation.Url;
            campaignUrl.Width = 181;

            grid.CollapseLevel = 2;
            grid.Enabled = false;

            grid.AutoResizeColumns();
        }

        /// <summary>
        /// Builds the campaign lists for the selected partner. For each of the partner's emails it
        /// asks which campaigns that email is in. It returns the distinct campaign ids in
        /// first-seen order, and through the out parameter it maps each id to the partner emails it
        /// reached, without duplicates. With emails a and b, where a is in c1 and c2 and b is in
        /// c2, the list is [c1, c2] and the map is c1:[a], c2:[a, b].
        /// </summary>
        private static List<string> GetCampaignsIdsAndEmails(B1Form eventForm, out Dictionary<string, List<string>> emailsForCampaignId)
        {
            var emails = ContactsController.GetEmailsFromBusinessPartner(
                            eventForm.UserDatasources[UserDataSource.CardCode].ValueAsString);

            var campaignIds = new List<string>();
            // Assigned before the loop, so the caller gets an empty map rather than null when the
            // partner has no emails.
            emailsForCampaignId = new Dictionary<string, List<string>>();
            foreach (var email in emails)
            {
                var ids = CampaignController.GetCampaignIdsFromEmail(email);

                foreach (var id in ids)
                {
                    // Creates the list the first time an id appears, so later emails for the same
                    // campaign are added to it.
                    if (!emailsForCampaignId.ContainsKey(id))
                        emailsForCampaignId.Add(id, new List<string>());

                    var emailList = emailsForCampaignId[id];
                    // Skips an email that is already in the list, so a campaign id returned twice
                    // for one address adds that address only once.
                    if (!emailList.Contains(email))
                        emailList.Add(email);
                }

                // Appended in order of first appearance; Contains makes this a linear search per
                // id.
                foreach (var id in ids)
                    if (!campaignIds.Contains(id))
                        campaignIds.Add(id);
            }
            return campaignIds;
        }

        #region EmbeddedClasses

        /// <summary>
        /// One row on the partner side: the campaign title and the activity fields, all as strings,
        /// including the time.
        /// </summary>
        private class StatsAction
        {
            public StatsAction(string campaign, string email, string time, string action, string url)
            {
                Campaign = campaign;
                Email = email;
                Time = time;
                Action = action;
                Url = url;
            }

            public string Campaign { get; set; }
            public string Email { get; set; }
            public string Time { get; set; }
            public string Action { get; set; }
            public string Url { get; set; }
        }

        /// <summary>
        /// One row on the campaign side: the partner name and the activity fields, all as strings,
        /// written in order into the campaign data table.
        /// </summary>
        private class CampaignStatics
        {
            public CampaignStatics(string businessPartner, string email, string time, string action,
                string url)
            {
                BusinessPartner = businessPartner;
                Email = email;
                Time = time;
                Action = action;
                Url = url;
            }

            public string BusinessPartner { get; set; }
            public string Email { get; set; }
            public string Time { get; set; }
            public string Action { get; set; }
            public string Url { get; set; }
        }

        #endregion
    }
}
