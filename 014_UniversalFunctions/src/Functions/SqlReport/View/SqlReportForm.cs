/*
 * Runs the SQL of a stored SQL report configuration and shows the result in a grid form, either as
 * an ordinary window or as a dashboard widget. OpenForm gets the layout from DesignForm, then
 * PresentData sizes the form, places buttons through PlaceButtonsOnReport, runs the query in
 * ShowResultData and records the executed SQL, the universal function code, the parent form UID
 * and the widget flag in the form's user datasources. The static event handlers read those
 * datasources back and reload the configuration through GetSqlReportConfiguration. They use it to
 * refresh, resize, select rows, follow link arrows in ActivateLinkedButton or copy chosen rows
 * into the parent form. Two static fields are shared by all report forms: _openingForm suppresses
 * resize handling while a form opens, and Timers ties auto-refresh timers to form unique IDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Timers;
using SAPbouiCOM;
using SBO;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.LRF;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.View;
using SBO.Businesslogic;
using SBO.DataAccess;
using SBO.ID;
using SBO.Logging;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.Control;
using UniversalFunctions.Control;
using UniversalFunctions.Functions.SqlReport.Model;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;
using AdditionalSuperUserController = Shared.Control.AdditionalSuperUserController;
using ConfigurationController = UniversalFunctions.Control.ConfigurationController;
using ConfigurationForm = UniversalFunctions.View.ConfigurationForm;
using ConfigurationSqlReport = UniversalFunctions.Model.ConfigurationSqlReport;
using RightClickController = Shared.Control.RightClickController;
using UniversalFunctionController = UniversalFunctions.Control.UniversalFunctionController;

namespace UniversalFunctions.Functions.SqlReport.View
{
    /// <summary>
    /// All helpers are static and keep no per-form fields; whatever a later event needs is stored
    /// on the form itself, in its user datasources, grid and buttons. This class's own item
    /// handling applies only to form types listed in Module.PossibleSqlReportFormTypes.
    /// </summary>
    public class SqlReportForm : ModuleFormAdapter
    {
        /// <summary>
        /// Base form type; DesignForm appends the report's suffix, so each suffix gets its own
        /// saved XML layout.
        /// </summary>
        public const string FormType = "BOY_41_SQLREPORT";

        /// <summary>
        /// Prefixes recognised inside a column's format parts. SetFormat and ActivateLinkedButton
        /// compare them with upper-cased parts, so they have to stay upper case. The text after
        /// CAP: and COMBO: is taken from the original part, keeping its case.
        /// </summary>
        private const string SpecialLinkButtonPrefix = "LB:";
        private const string SpecialCaptionPrefix = "CAP:";
        private const string SpecialWidthPrefix = "WIDTH:";
        private const string SpecialMultiLinkButtonPrefix = "MULTI:";
        private const string SpecialComboBoxPrefix = "COMBO:";

        /// <summary>
        /// Marks a format part such as OINV_DRAFT; ActivateLinkedButton strips it to get the table
        /// name used for the draft lookup.
        /// </summary>
        private const string DraftKeyword = "_DRAFT";
        /// <summary>
        /// True from the start of OpenForm until PresentData finishes; while it is set, resize
        /// events do not call ResizeForm. Being static, it is shared by all report forms.
        /// </summary>
        private static bool _openingForm;
        /// <summary>
        /// Pairs of form UniqueID and auto-refresh timer. PresentData adds them, and
        /// AutoRefreshElapsed removes them once the form is no longer open. Lookups go by the timer
        /// object, not by the key.
        /// </summary>
        private static readonly List<KeyValuePair<string, Timer>> Timers = new List<KeyValuePair<string, Timer>>();

        /// <summary>
        /// Item UIDs of the buttons DesignForm creates; the cancel button uses the literal UID "2"
        /// instead.
        /// </summary>
        private struct Buttons
        {
            public const string Collaps = "BOY_3";
            public const string Expand = "BOY_4";
            public const string Refresh = "BOY_6";
            public const string Select = "BOY_10";
            public const string SelectAll = "BOY_13";
            public const string SelectNone = "BOY_14";
        }

        private struct Datatables
        {
            public const string View = "BOY_2";
        }

        private struct Grids
        {
            public const string View = "BOY_1";
        }

        private struct StaticText
        {
            public const string SelectSqlReport = "BOY_S1";
        }

        /// <summary>
        /// UIDs of the user datasources that carry state between events: the SQL as executed
        /// (reused by Refresh), the parent form UID that selections are written to, the universal
        /// function code used to reload the configuration, and the one-character widget flag.
        /// </summary>
        private struct UserDatasource
        {
            public const string ExecutedSql = "BOY_7";
            public const string ParentFormUid = "BOY_11";
            public const string UniversalFunctionCode = "BOY_15";
            public const string IsWidget = "BOY_U1";
        }

        public SqlReportForm(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Dispatches item events in a fixed order: only the first matching branch runs, and
        /// Collapse and Expand return straight away. Both the Select button and a double-click on a
        /// data row end in SelectValueFromSqlReport.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            // Forms of any other type get only the base handling.
            if (Module.PossibleSqlReportFormTypes != null &&
                Module.PossibleSqlReportFormTypes.Contains(pVal.FormTypeEx))
            {
                if (pVal.IsItemPressed(Buttons.Collaps))
                {
                    eventForm.Grids[Grids.View].Rows.CollapseAll();
                    return;
                }
                if (pVal.IsItemPressed(Buttons.Expand))
                {
                    eventForm.Grids[Grids.View].Rows.ExpandAll();
                    return;
                }

                if (pVal.IsItemPressed(Buttons.Select))
                {
                    SelectValueFromSqlReport(eventForm);
                }
                else if (pVal.EventType == BoEventTypes.et_DOUBLE_CLICK && !pVal.BeforeAction &&
                         pVal.ItemUID == Grids.View && pVal.Row != -1)
                {
                    // A double-click on a data row, after the event, behaves like the Select
                    // button; Row -1 is the column header.
                    SelectValueFromSqlReport(eventForm);
                }
                else if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED && !pVal.BeforeAction && pVal.ItemUID == Grids.View &&
                         pVal.Row != -1 && pVal.ColUID != "RowsHeader")
                {
                    // A press on a data cell, but not on the row header column, makes that row the
                    // selection unless the report uses a checkbox column.
                    SelectLine(pVal, eventForm);
                }
                else if (!_openingForm && pVal.IsFormResized(eventForm))
                {
                    // Resize events raised while a form is still being opened are ignored, because
                    // PresentData sets the sizes itself.
                    ResizeForm(eventForm);
                }
                else if (pVal.IsItemPressed(Buttons.Refresh))
                {
                    // Reruns the SQL stored in the form.
                    Refresh(eventForm);
                }
                else if (pVal.EventType == BoEventTypes.et_MATRIX_LINK_PRESSED && pVal.BeforeAction &&
                         pVal.ItemUID == Grids.View)
                {
                    try
                    {
                        // ActivateLinkedButton parses the format string again, and a malformed
                        // entry, such as one without '[' or with a non-numeric column number,
                        // throws. The log gets the whole exception, the user only its message.
                        ActivateLinkedButton(pVal, eventForm, AddonData);
                    }
                    catch (Exception ex)
                    {
                        var message = Translation.CouldNotActivateTheUniversalLinkButtonGoldenArrowDueToAnIncorrectConfiguration;
                        Log.WriteDefaultLogEntry(string.Format(message, ex));
                        Notification.MessageBox(string.Format(message, ex.Message));
                    }
                }
                else if (pVal.ItemUID == Grids.View && pVal.EventType == BoEventTypes.et_CLICK && pVal.BeforeAction)
                {
                    // Before a click: on the header (Row -1), row selection is switched off so
                    // that the header click selects nothing. A click on a data row turns single
                    // selection back on when it was off.
                    DynamicallyEnableAndDisableSelectionMode(pVal, eventForm);
                }
                else if (pVal.IsItemPressed(Buttons.SelectAll))
                {
                    SelectAll(eventForm);
                }
                else if (pVal.IsItemPressed(Buttons.SelectNone))
                {
                    SelectNone(eventForm);
                }
                else if (pVal.IsWidgetAboutPressed())
                {
                    Notification.MessageBox(
                        "This widget can display UF - SQL reports. Press settings to choose what SQL report among the defined it should show");
                }
                else if (pVal.IsWidgetSettingsPressed())
                {
                    // Opens the settings form with this widget's UID and its current universal
                    // function code.
                    SqlReportWidgetSettingsForm.OpenForm(eventForm.UniqueID,
                                                         eventForm.UserDatasources[UserDatasource.
                                                                                       UniversalFunctionCode].
                                                             ValueAsString);
                }
            }
        }

        /// <summary>
        /// Only widget forms get their grid resized here. The grid keeps a margin of 25 pixels in
        /// width and 70 in height, and gains 22 pixels when the refresh option is NoRefresh,
        /// matching PresentData. Example: a 400 x 300 widget gives a 375 x 230 grid, or 375 x 252
        /// with NoRefresh. Ordinary forms, and widgets without a code, only have their columns
        /// auto-sized.
        /// </summary>
        private static void ResizeForm(B1Form eventForm)
        {
            try
            {
                // The finally block unfreezes the form even when loading the configuration throws.
                eventForm.Freeze();
                var grid = eventForm.Grids[Grids.View];
                if (eventForm.UserDatasources[UserDatasource.IsWidget].ValueAsBoolean)
                {
                    var value = eventForm.UserDatasources[UserDatasource.UniversalFunctionCode].ValueAsString;
                    if (!String.IsNullOrEmpty(value))
                    {
                        var configurationSqlReport = GetSqlReportConfiguration(value);
                        if (configurationSqlReport.Refresh == RefreshOption.NoRefresh)
                        {
                            grid.Width = eventForm.Width - 25;
                            grid.Height = eventForm.Height - 70 + 22; // Ekstra 22 til at dække over det manglende knappebåd
                        }
                        else
                        {
                            grid.Width = eventForm.Width - 25;
                            grid.Height = eventForm.Height - 70;
                        }

                        // Buttons are placed as for a widget, so only Expand, Collapse and Refresh
                        // can become visible.
                        PlaceButtonsOnReport(true, configurationSqlReport, eventForm);
                    }
                }
                if (grid.Columns.Count > 0)
                {
                    grid.AutoResizeColumns();
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// For users that AdditionalSuperUserController recognises, the BOY_41_EQSLR menu entry is
        /// added before the context menu opens on a report form and removed afterwards. EventMenu
        /// reacts to the same UID.
        /// </summary>
        public override void EventRightClick(B1RightClickEvent pVal, B1Form eventForm)
        {
            base.EventRightClick(pVal, eventForm);

            if (AdditionalSuperUserController.IsCurrentUserSOLVABEXSuperUser())
            {
                string formUniqueId = eventForm.TypeEx;
                if (Module.PossibleSqlReportFormTypes != null &&
                    Module.PossibleSqlReportFormTypes.Contains(formUniqueId))
                {
                    if (pVal.BeforeAction)
                    {
                        var assemblyFolder = AddonData.GetAddonResourceFolder();
                        // The icon is read from the add-on resource folder.
                        string menuItemImage = String.Format("{0}\\edit_sql_report.bmp", assemblyFolder);
                        RightClickController.GetRightClickMenuItemParent().
                            AddMenuItem("BOY_41_EQSLR", Translation.EditThisSqlReportConfiguration, menuItemImage);
                    }
                    else
                    {
                        B1MenuItem.RemoveMenuItem("BOY_41_EQSLR");
                    }
                }
            }
        }

        /// <summary>
        /// After the BOY_41_EQSLR entry is chosen, opens the configuration form of the report
        /// shown.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);

            const string menuUid = "BOY_41_EQSLR";
            if (menuUid == pVal.MenuUID && !pVal.BeforeAction)
            {
                OpenUniversalFunction(eventForm);
            }
        }

        /// <summary>
        /// Uses the code stored on the form, so it opens the configuration that produced this
        /// report.
        /// </summary>
        private static void OpenUniversalFunction(B1Form eventForm)
        {
            var ufCode = eventForm.UserDatasources[UserDatasource.UniversalFunctionCode].ValueAsString;
            ConfigurationForm.OpenForm(ufCode);
        }

        /// <summary>
        /// In checkbox mode, clears column 0 in every data table row. Otherwise it clears the
        /// grid's row selection, first setting single selection in case a header click had switched
        /// selection off.
        /// </summary>
        private static void SelectNone(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                var sqlReport = GetSqlReportConfiguration(
                    eventForm.UserDatasources[UserDatasource.UniversalFunctionCode].ValueAsString);
                var grid = eventForm.Grids[Grids.View];
                if (sqlReport.FirstColumnIsSelectionCheckbox)
                {
                    foreach (B1DataRow b1DataRow in grid.DataTable.Rows)
                    {
                        b1DataRow.SetValue(0, false);
                    }
                }
                else
                {
                    grid.SelectionMode = BoMatrixSelect.ms_Single;
                    grid.Rows.SelectedRows.Clear();
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Counterpart of SelectNone. In checkbox mode, column 0 is set in every data table row.
        /// Otherwise selection is switched back on, all groups are expanded, and a range starting
        /// at row 0 with grid.Rows.Count is added to the selected rows.
        /// </summary>
        private static void SelectAll(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                var sqlReport = GetSqlReportConfiguration(
                    eventForm.UserDatasources[UserDatasource.UniversalFunctionCode].ValueAsString);

                var grid = eventForm.Grids[Grids.View];

                if (sqlReport.FirstColumnIsSelectionCheckbox)
                {
                    foreach (B1DataRow b1DataRow in grid.DataTable.Rows)
                    {
                        b1DataRow.SetValue(0, true);
                    }
                }
                else
                {
                    grid.SelectionMode = BoMatrixSelect.ms_Single;
                    grid.Rows.ExpandAll();
                    grid.Rows.SelectedRows.AddRange(0, grid.Rows.Count);
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// In plain row mode, makes the pressed row the only selected one; in checkbox mode the
        /// checkboxes carry the selection and nothing changes here.
        /// </summary>
        private static void SelectLine(B1ItemEvent pVal, B1Form eventForm)
        {
            var sqlReport = GetSqlReportConfiguration(
                eventForm.UserDatasources[UserDatasource.UniversalFunctionCode].ValueAsString);
            if (!sqlReport.FirstColumnIsSelectionCheckbox)
            {
                var grid = eventForm.Grids[Grids.View];
                grid.SelectionMode = BoMatrixSelect.ms_Single;
                grid.Rows.SelectedRows.Clear();
                grid.Rows.SelectedRows.Add(pVal.Row);
            }
        }

        /// <summary>
        /// Only switches between none and single; any other selection mode is left as it is for
        /// data-row clicks.
        /// </summary>
        private static void DynamicallyEnableAndDisableSelectionMode(B1ItemEvent pVal, B1Form eventForm)
        {
            var grid = eventForm.Grids[Grids.View];
            if (pVal.Row == -1)
            {
                grid.SelectionMode = BoMatrixSelect.ms_None;
            }
            else if (grid.SelectionMode == BoMatrixSelect.ms_None)
            {
                grid.SelectionMode = BoMatrixSelect.ms_Single;
            }
        }

        /// <summary>
        /// Loads the configuration for the code on every call, so edits to the configuration apply
        /// from the next event. It throws when the configuration's Function no longer equals 3. It
        /// returns Clone() of the SqlReport, and ShowResultData makes its changes to
        /// FirstColumnIsSelectionCheckbox and CollapseLevel on that clone.
        /// </summary>
        private static ConfigurationSqlReport GetSqlReportConfiguration(string ufCode)
        {
            var configuration = ConfigurationController.GetConfiguration(ufCode);
            if (Convert.ToInt32(configuration.Function) != 3)
            {
                throw new Exception(Translation.TheConfigurationBehindIsNoLongerAUfSqlReportCantContinue);
            }
            return configuration.SqlReport.Clone();
        }

        /// <summary>
        /// Reruns the SQL text stored in ExecutedSql, so keywords replaced when the form opened
        /// keep the values they had then; the configuration is reloaded for the layout settings.
        /// The form is unfrozen only on success, because on a failed query ShowResultData has
        /// already closed it. AutoRefreshElapsed calls this too.
        /// </summary>
        private static void Refresh(B1Form eventForm)
        {
            eventForm.Freeze();

            var sqlString = eventForm.UserDatasources[UserDatasource.ExecutedSql].ValueAsString;
            var universalFunctionCode = eventForm.UserDatasources[UserDatasource.UniversalFunctionCode].ValueAsString;
            var isWidget = eventForm.UserDatasources[UserDatasource.IsWidget].ValueAsBoolean;
            var sqlReport = GetSqlReportConfiguration(universalFunctionCode);
            if (ShowResultData(sqlString, sqlReport, eventForm, eventForm.Grids[Grids.View], isWidget))
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Loads the layout for FormType plus suffix from XML when it was saved before; otherwise
        /// builds it, saves it as XML and returns it. Widget forms get a new GUID as unique ID,
        /// while other forms use the constructor without one. Sizes start at 10 x 10 because
        /// PresentData sets the real ones.
        /// </summary>
        private static B1Form DesignForm(string formTypeSuffix, bool widget)
        {
            var f = B1Form.GetFromXml(FormType + formTypeSuffix);

            if (f == null)
            {
                if (widget)
                {
                    f = new B1Form(Guid.NewGuid().ToString("N"), Translation.Result,
                                 FormType + formTypeSuffix, BoFormBorderStyle.fbs_Fixed, 10, 10);
                }
                else
                {
                    f = new B1Form(Translation.Result,
                                   FormType + formTypeSuffix, BoFormBorderStyle.fbs_Fixed, 10, 10, false);
                }

                // Sizes: long text for the SQL, 254 characters for the parent form UID, 30 for the
                // code and 1 for the widget flag.
                f.UserDatasources.Add(UserDatasource.ExecutedSql, BoDataType.dt_LONG_TEXT);
                f.UserDatasources.Add(UserDatasource.ParentFormUid, BoDataType.dt_SHORT_TEXT, 254);
                f.UserDatasources.Add(UserDatasource.UniversalFunctionCode, BoDataType.dt_SHORT_TEXT, 30);
                f.UserDatasources.Add(UserDatasource.IsWidget, BoDataType.dt_SHORT_TEXT, 1);

                // Hint shown instead of the grid when no report code is set; PresentData switches
                // between the two.
                var staticText = f.StaticTexts.Add(StaticText.SelectSqlReport,
                                                       Translation.PleaseSelectYourSqlReportViaSettingsInTopRightCorner,
                                                       400);
                staticText.Visible = false;
                f.AddUniversalLinkButton();

                // All buttons start hidden. PlaceButtonsOnReport decides per report which ones are
                // shown and where, and recaptions "2" to Close when there is no select target.
                var cancelButton = f.Buttons.Add("2", SboTranslation.Cancel);
                var selectButton = f.Buttons.Add(Buttons.Select, SboTranslation.Select);
                var selectAllButton = f.Buttons.Add(Buttons.SelectAll, SboTranslation.SelectAll);
                var selectNoneButton = f.Buttons.Add(Buttons.SelectNone, SboTranslation.SelectNone);
                var expandButton = f.Buttons.Add(Buttons.Expand, SboTranslation.Expand);
                var collapseButton = f.Buttons.Add(Buttons.Collaps, SboTranslation.Collapse);
                var refreshButton = f.Buttons.Add(Buttons.Refresh, SboTranslation.Refresh);
                cancelButton.Visible = false;
                selectButton.Visible = false;
                selectAllButton.Visible = false;
                selectNoneButton.Visible = false;
                expandButton.Visible = false;
                collapseButton.Visible = false;
                refreshButton.Visible = false;

                var dt = f.DataTables.Add(Datatables.View);
                // The grid is bound to the View data table, which ShowResultData fills with
                // ExecuteQuery.
                var grid = f.Grids.Add(Grids.View, dt, 10, 10, BoMatrixSelect.ms_Single);
                grid.Move(5, 5);

                staticText.Move(5, 5);

                // Only a newly built layout is saved, so later opens with the same form type take
                // the XML branch.
                f.SaveToXML();
            }

            return f;
        }

        /// <summary>
        /// Maps the FormState codes RE, MI and MA to form states; any other value gives restore.
        /// _openingForm is set before the form is designed and is cleared by PresentData.
        /// SendExternalEventOnLoadOfXmlForm is off while the layout loads and is turned back on in
        /// finally, even on an exception. PresentData sends the external load event itself for
        /// non-widget forms once the data step ends.
        /// </summary>
        public static B1Form OpenForm(string sql, string title, string selectDataParentFormUid,
                                      string universalFunctionCode, string formTypeSuffix, bool widget,
                                      ConfigurationSqlReport sqlReport)
        {
            BoFormStateEnum formState;
            switch (sqlReport.FormState)
            {
                case "RE":
                    formState = BoFormStateEnum.fs_Restore;
                    break;
                case "MI":
                    formState = BoFormStateEnum.fs_Minimized;
                    break;
                case "MA":
                    formState = BoFormStateEnum.fs_Maximized;
                    break;
                default:
                    formState = BoFormStateEnum.fs_Restore;
                    break;
            }

            _openingForm = true;
            try
            {
                B1Form.SendExternalEventOnLoadOfXmlForm = false;
                var f = DesignForm(formTypeSuffix, widget);
                PresentData(sql, title, selectDataParentFormUid, universalFunctionCode, widget, sqlReport, f, formState);
                return f;
            }
            finally
            {
                B1Form.SendExternalEventOnLoadOfXmlForm = true;
            }
        }

        /// <summary>
        /// Fills an existing report form in this order: title, freeze, widget flag, grid or hint
        /// visibility, sizes, selection mode, buttons, then the query. A non-widget form takes
        /// FormWidth and FormHeight from the configuration, and its grid gets 25 and 70 pixels
        /// less, so 800 x 600 gives a 775 x 530 grid. A widget keeps its current size.
        /// </summary>
        internal static void PresentData(string sql, string title, string selectDataParentFormUid,
                                         string universalFunctionCode, bool widget,
                                         ConfigurationSqlReport sqlReport, B1Form f, BoFormStateEnum state)
        {
            f.Title = title;
            var dataShownCorrectly = false;
            try
            {
                f.Freeze();

                f.UserDatasources[UserDatasource.IsWidget].ValueAsBoolean = widget;
                var grid = f.Grids[Grids.View];
                var text = f.StaticTexts[StaticText.SelectSqlReport];
                if (!string.IsNullOrEmpty(universalFunctionCode))
                {
                    grid.Visible = true;
                    text.Visible = false;
                }
                else
                {
                    grid.Visible = false;
                    text.Visible = true;
                }

                if (!widget)
                {
                    f.Width = sqlReport.FormWidth;
                    f.Height = sqlReport.FormHeight;
                    grid.Width = sqlReport.FormWidth - 25;
                    grid.Height = sqlReport.FormHeight - 70;
                }
                else
                {
                    grid.Width = f.Width - 25;
                    grid.Height = f.Height - 70;
                }

                // Checkbox mode turns row selection off, and the checkbox column holds the choice
                // instead.
                if (sqlReport.FirstColumnIsSelectionCheckbox)
                {
                    grid.SelectionMode = BoMatrixSelect.ms_None;
                }

                PlaceButtonsOnReport(widget, sqlReport, f);
                // The same 22-pixel gain as in ResizeForm, for widgets whose refresh option is
                // NoRefresh.
                if (sqlReport.Refresh == RefreshOption.NoRefresh & widget)
                {
                    grid.Height += 22; // Ekstra Højde til at dække knappebåden
                }

                if (Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew)
                {
                    f.AddSupportForHebrewLanguage();
                }

                // The query runs only when a code is given. On success, the code and parent UID
                // are stored and the window state is applied to non-widget forms. If
                // AutoRefreshSeconds is positive, a timer is started: 30 seconds gives an interval
                // of 30000 ms. The timer is registered under the form's UniqueID for
                // AutoRefreshElapsed.
                if (!string.IsNullOrEmpty(universalFunctionCode))
                {
                    dataShownCorrectly = ShowResultData(sql, sqlReport, f, grid, widget);
                    if (dataShownCorrectly)
                    {
                        f.UserDatasources[UserDatasource.UniversalFunctionCode].ValueAsString = universalFunctionCode;
                        f.UserDatasources[UserDatasource.ParentFormUid].ValueAsString = selectDataParentFormUid;
                        if (!widget)
                        {
                            f.State = state;
                        }

                        if (sqlReport.AutoRefreshSeconds > 0)
                        {
                            var timer = new Timer(sqlReport.AutoRefreshSeconds * 1000);
                            timer.Elapsed += AutoRefreshElapsed;
                            timer.Start();
                            Timers.Add(new KeyValuePair<string, Timer>(f.UniqueID, timer));
                        }
                    }
                }
                else
                {
                    // Without a code there is nothing to run, so the form counts as shown and is
                    // unfrozen with the hint visible.
                    dataShownCorrectly = true;
                }
            }
            finally
            {
                // A failed query has already closed the form, so the form is unfrozen only on
                // success. _openingForm is cleared either way, and non-widget forms send the
                // external load event even after a failure.
                if (dataShownCorrectly)
                {
                    f.UnFreeze();
                }
                _openingForm = false;
                if (!widget)
                {
                    ElderixExternalEventSender.InformEventToElderixAddonLoad(Connection.SboApplication.AppId, f.UniqueID, Addon.CurrentUsername, Environment.UserName);
                }
            }
        }

        /// <summary>
        /// Hides every button, then shows and places them by report settings. A non-widget form
        /// with no select target only shows Close in the default position. With a target, Select
        /// takes the default position and Cancel sits next to it, while Select None and Select All
        /// sit on the right. A non-zero CollapseLevel puts Expand at the bottom right, with
        /// Collapse and then Refresh to its left; otherwise Refresh alone goes to the bottom right.
        /// Example with a target, CollapseLevel 2 and refresh: Select All, Select None, Refresh,
        /// Collapse and Expand run left to right at the bottom right.
        /// </summary>
        private static void PlaceButtonsOnReport(bool widget, ConfigurationSqlReport sqlReport, B1Form f)
        {
            var colapseBtn = f.Buttons[Buttons.Collaps];
            var expandBtn = f.Buttons[Buttons.Expand];
            var selectBtn = f.Buttons[Buttons.Select];
            var selectAllBtn = f.Buttons[Buttons.SelectAll];
            var selectNoneBtn = f.Buttons[Buttons.SelectNone];
            var refreshBtn = f.Buttons[Buttons.Refresh];
            var cancelBtn = f.Buttons["2"];

            cancelBtn.Visible = false;
            selectBtn.Visible = false;
            selectAllBtn.Visible = false;
            selectNoneBtn.Visible = false;
            expandBtn.Visible = false;
            colapseBtn.Visible = false;
            refreshBtn.Visible = false;

            if (!widget)
            {
                if (sqlReport.SelectDataTarget == string.Empty)
                {
                    cancelBtn.Visible = true;
                    PlaceInAddOkPosition(cancelBtn, f);
                    cancelBtn.Caption = SboTranslation.Close;
                }
                else
                {
                    selectBtn.Visible = true;
                    PlaceInAddOkPosition(selectBtn, f);
                    cancelBtn.Visible = true;
                    PlaceInCancelPosition(cancelBtn, f);
                    selectNoneBtn.Visible = true;
                    PlaceInBottomRightPosition(selectNoneBtn, f);
                    selectAllBtn.Visible = true;
                }
            }

            if (sqlReport.CollapseLevel != 0)
            {
                expandBtn.Visible = true;
                PlaceInBottomRightPosition(expandBtn, f);

                colapseBtn.Visible = true;
                colapseBtn.PlaceLeftTo(expandBtn);

                if (sqlReport.Refresh != RefreshOption.NoRefresh)
                {
                    refreshBtn.Visible = true;
                    refreshBtn.PlaceLeftTo(colapseBtn);
                }
            }
            else if (sqlReport.Refresh != RefreshOption.NoRefresh)
            {
                refreshBtn.Visible = true;
                PlaceInBottomRightPosition(refreshBtn, f);
            }

            // Select None moves left of Refresh only when both select buttons show and the option
            // is exactly RefreshOption.Refresh; otherwise, with grouping on, it goes left of
            // Collapse. Select All always follows Select None, whether visible or not.
            if (selectAllBtn.Visible && selectNoneBtn.Visible && sqlReport.Refresh == RefreshOption.Refresh)
            {
                selectNoneBtn.PlaceLeftTo(refreshBtn);
            }
            else if (selectNoneBtn != null && sqlReport.CollapseLevel != 0)
            {
                selectNoneBtn.PlaceLeftTo(colapseBtn);
            }

            if (selectAllBtn != null)
            {
                selectAllBtn.PlaceLeftTo(selectNoneBtn);
            }
        }

        /// <summary>
        /// Bottom right: 5 pixels above the client area's bottom edge and 20 pixels in from the
        /// form width. With ClientHeight 400 and a 20-pixel button, Top is 375.
        /// </summary>
        private static void PlaceInBottomRightPosition(B1Button button, B1Form f)
        {
            button.Top = f.ClientHeight - 5 - button.Height;
            button.Left = f.Width - button.Width - 20;
        }

        /// <summary>
        /// Second from the left, assuming the button in the default position has the same width: a
        /// 65-pixel button lands at 75.
        /// </summary>
        private static void PlaceInCancelPosition(B1Button button, B1Form f)
        {
            button.Left = 5 + button.Width + 5;
            button.Top = f.ClientHeight - 5 - button.Height;
        }

        /// <summary>
        /// First position on the left at the bottom; the button also becomes the form's default
        /// button.
        /// </summary>
        private static void PlaceInAddOkPosition(B1Button button, B1Form f)
        {
            button.Left = 5;
            button.Top = f.ClientHeight - 5 - button.Height;
            f.DefButton = button.UniqueID;
        }

        /// <summary>
        /// Finds the pair for the timer that fired. When its form is still open, the report is
        /// refreshed; otherwise the timer is closed and the pair is removed. The loop runs
        /// backwards so that removing an entry does not skip the next one.
        /// </summary>
        private static void AutoRefreshElapsed(object sender, ElapsedEventArgs e)
        {
            for (var i = Timers.Count - 1; i >= 0; i--)
            {
                var keyValuePair = Timers[i];
                if (keyValuePair.Value == sender)
                {
                    string uniqueId = keyValuePair.Key;

                    if (B1Form.IsFormOpen(uniqueId, false))
                    {
                        var f = B1Form.GetForm(uniqueId);
                        // Refresh værdien
                        Refresh(f);
                    }
                    else
                    {
                        keyValuePair.Value.Close();
                        Timers.Remove(keyValuePair);
                    }
                }
            }
        }

        /// <summary>
        /// Executes the query with named parsing. If it throws, the SQL error form is shown, the
        /// report form is closed and false is returned, so callers must not touch the form after
        /// that. On success it sets up columns, grouping, fixed columns, format, widths and
        /// banding, saves the SQL to ExecutedSql for Refresh, and returns true.
        /// </summary>
        private static bool ShowResultData(string sql, ConfigurationSqlReport sqlReport, B1Form f, B1Grid grid, bool widget)
        {
            var dt = f.DataTables[Datatables.View];

            try
            {
                dt.ExecuteQuery(sql, QueryParsingOptions.Named);
            }
            catch (Exception exception)
            {
                SqlErrorForm.OpenForm(new SqlErrorException("Error showing SQL Report", sql, exception));
                f.Close();
                return false;
            }

            // For widgets, checkbox mode is cleared on the configuration clone, so widgets always
            // use plain rows. Checkbox mode itself turns grouping off on both the grid and the
            // clone.
            if (widget)
            {
                //Hvis man ikke specifikt har sat det til selection checkbox er det ikke angivet, men slettes på widget så 
                sqlReport.FirstColumnIsSelectionCheckbox = false;
            }

            if (sqlReport.FirstColumnIsSelectionCheckbox)
            {
                grid.CollapseLevel = 0;
                sqlReport.CollapseLevel = 0;
            }


            // Indstil kolonner
            var colCount = grid.Columns.Count;

            // In checkbox mode, column 0 becomes an editable checkbox; all other columns are
            // read-only. Every column is sortable.
            for (int i = 0; i < colCount; i++)
            {
                if (sqlReport.FirstColumnIsSelectionCheckbox && i == 0)
                {
                    var col = grid.CheckBoxColumns[i];
                    col.Editable = true;
                    col.TitleObject.Sortable = true;
                }
                else
                {
                    grid.Columns[i].Editable = false;
                    grid.Columns[i].TitleObject.Sortable = true;
                }
            }

            // CollapseLevel is clamped to 0 through the column count, and FixedColumnCount to 1
            // through the column count, the latter applied only above 1. With 5 columns,
            // CollapseLevel 7 becomes 5 and FixedColumnCount 0 becomes 1, so no fixed columns are
            // set.
            var collapse = sqlReport.CollapseLevel;
            if (collapse > colCount)
            {
                collapse = colCount;
            }

            var fixedColumns = sqlReport.FixedColumnCount;
            if (fixedColumns > colCount)
            {
                fixedColumns = colCount;
            }

            if (collapse < 0)
            {
                collapse = 0;
            }

            if (fixedColumns < 1)
            {
                fixedColumns = 1;
            }

            grid.CollapseLevel = collapse;

            if (fixedColumns > 1)
            {
                grid.FixedColumnsCount = fixedColumns;
            }

            if (sqlReport.StartCollapsed)
            {
                grid.Rows.CollapseAll();
            }

            // SetFormat sets customWidths when a WIDTH: part is applied; auto-sizing is then
            // skipped so those widths remain.
            bool customWidths = false;
            if (sqlReport.Format != String.Empty)
            {
                // Any error while applying the format is rethrown with the translated message,
                // keeping the original as the inner exception.
                try
                {
                    SetFormat(grid, sqlReport, ref customWidths);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format(Translation.ErrorSettingFormatOfSqlReport, ex.Message), ex);
                }
            }

            if (!customWidths)
            {
                grid.AutoResizeColumns();
            }

            Notification.StatusbarSuccess(Translation.DataLoaded);

            // Gem sql
            f.UserDatasources[UserDatasource.ExecutedSql].ValueAsString = sql;

            // Every second data table row, starting with index 0, gets a grey background. Index i
            // is passed as grid row i + 1, so indexes 0, 2 and 4 colour rows 1, 3 and 5.
            if (sqlReport.BandedRowColors)
            {
                var rowCount = dt.Rows.Count;
                for (var i = 0; i < rowCount; i++)
                {
                    if (i % 2 == 0)
                    {
                        grid.SetRowBackColor(i + 1, Color.Gainsboro);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the format string. Entries are separated by ';', and each is a one-based column
        /// number followed by '|'-separated parts in square brackets. Example:
        /// "2[OCRD|RIGHT];3[WIDTH:80|CAP:Total]" gives column index 1 a link object type and right
        /// alignment, and gives column index 2 width 80 and the caption Total. Only one trailing
        /// ';' is removed, and an entry without '[' or with a non-numeric number throws.
        /// </summary>
        private static void SetFormat(B1Grid grid, ConfigurationSqlReport sqlReport, ref bool customWidths)
        {
            var format = sqlReport.Format;
            if (format.EndsWith(";"))
            {
                format = format.Substring(0, format.Length - 1);
            }
            var formatArray = format.Split(';');
            foreach (var formatString in formatArray)
            {
                // The parts are the text between '[' and the last character. For "2[OCRD|RIGHT]",
                // which is 13 characters long with a 1-character number, 13 - 1 - 2 = 10
                // characters are taken from index 2, giving OCRD|RIGHT. This assumes '[' directly
                // follows the number and ']' ends the entry.
                var columnNumberStr = formatString.Substring(0, formatString.IndexOf("[", StringComparison.Ordinal));
                var formats = formatString.Substring(formatString.IndexOf("[", StringComparison.Ordinal) + 1,
                                                     formatString.Length - columnNumberStr.Length - 2);

                // Format numbers are one-based, while the grid's column collections are
                // zero-based.
                var colIndex = (Convert.ToInt32(columnNumberStr) - 1);

                // For the checkbox column only a CAP: part is used, and all other parts are
                // ignored.
                if (colIndex == 0 && sqlReport.FirstColumnIsSelectionCheckbox)
                {
                    foreach (var stylePart in formats.Split('|'))
                    {
                        var col = grid.CheckBoxColumns[colIndex];
                        if (stylePart.ToUpperInvariant().StartsWith(SpecialCaptionPrefix))
                        {
                            col.TitleObject.Caption = stylePart.Substring(SpecialCaptionPrefix.Length);
                        }
                    }
                }
                else
                {
                    // Each part is matched in upper case. Table names set the column's link object
                    // type, and every name that maps to "143" is handled by ActivateLinkedButton
                    // instead of the grid's own link arrow. RIGHT, EDIT and HIDE change alignment,
                    // editability and visibility, and SUM turns on totals. Parts that match no
                    // case fall through to the prefix checks in default.
                    var parmColumn = grid.EditTextColumns[colIndex];
                    foreach (var stylePart in formats.Split('|'))
                    {
                        var toUpperInvariant = stylePart.ToUpperInvariant();
                        switch (toUpperInvariant)
                        {
                            case "OCRD":
                                parmColumn.LinkedObjectType = "2";
                                break;
                            case "OITM":
                                parmColumn.LinkedObjectType = "4";
                                break;
                            case "OACT":
                                parmColumn.LinkedObjectType = "1";
                                break;
                            case "OOPR":
                                parmColumn.LinkedObjectType = "97";
                                break;
                            case "OCLG":
                                parmColumn.LinkedObjectType = "33";
                                break;
                            case "OPKL":
                                parmColumn.LinkedObjectType = "156";
                                break;
                            case "OHEM":
                                parmColumn.LinkedObjectType = "171";
                                break;
                            case "OSCL":
                                parmColumn.LinkedObjectType = "191";
                                break;
                            case "OCTR":
                                parmColumn.LinkedObjectType = "190";
                                break;
                            case "OSLT":
                                parmColumn.LinkedObjectType = "189";
                                break;
                            case "OINS":
                                parmColumn.LinkedObjectType = "176";
                                break;
                            case "OFCT":
                                parmColumn.LinkedObjectType = "198";
                                break;
                            case "OCPN":
                                parmColumn.LinkedObjectType = "1320000012";
                                break;
                            case "DRAFT_ENTRY":
                                parmColumn.LinkedObjectType = "112";
                                break;
                            case "OJDT":
                            case "OQUT":
                            case "ORDR":
                            case "ODLN":
                            case "ORDN":
                            case "OINV":
                            case "ORIN":
                            case "OPQT":
                            case "OPOR":
                            case "OPDN":
                            case "ORPD":
                            case "OPCH":
                            case "ORPC":
                            case "OPRQ":
                            case "ORCT":
                            case "OVPM":
                            case "OIGN":
                            case "OIGE":
                            case "OWOR":
                            case "OWTR":
                            case "OWTQ":
                                parmColumn.LinkedObjectType = "143";
                                break;
                            case "OCPR":
                                parmColumn.LinkedObjectType = "143";
                                break;
                            case "ODPI":
                            case "ODPO":
                                parmColumn.LinkedObjectType = "143";
                                break;
                            case "OIPF":
                                parmColumn.LinkedObjectType = "143";
                                break;
                            case "RIGHT":
                                parmColumn.RightJustified = true;
                                break;
                            case "EDIT":
                                parmColumn.Editable = true;
                                break;
                            case "HIDE":
                                parmColumn.Visible = false;
                                break;
                            case "CHECK":
                                var chkColumn = grid.CheckBoxColumns[colIndex];
                                break;
                            case "SUM":
                                SetSumInformation(grid, colIndex);
                                break;

                            // Den sidste værdi, der indikerer hvilke gridlinkbuttons der skal være tilgængligt
                            case "OJDT_ENTRY":
                                parmColumn.LinkedObjectType = "30";
                                break;
                            case "OQUT_ENTRY":
                                parmColumn.LinkedObjectType = "23";
                                break;
                            case "ORDR_ENTRY":
                                parmColumn.LinkedObjectType = "17";
                                break;
                            case "ODLN_ENTRY":
                                parmColumn.LinkedObjectType = "15";
                                break;
                            case "ORDN_ENTRY":
                                parmColumn.LinkedObjectType = "16";
                                break;
                            case "OINV_ENTRY":
                                parmColumn.LinkedObjectType = "13";
                                break;
                            case "ORIN_ENTRY":
                                parmColumn.LinkedObjectType = "14";
                                break;
                            case "OPOR_ENTRY":
                                parmColumn.LinkedObjectType = "22";
                                break;
                            case "OPRQ_ENTRY":
                                parmColumn.LinkedObjectType = "1470000113";
                                break;
                            case "OPQT_ENTRY":
                                parmColumn.LinkedObjectType = "540000006";
                                break;
                            case "OPDN_ENTRY":
                                parmColumn.LinkedObjectType = "20";
                                break;
                            case "ORPD_ENTRY":
                                parmColumn.LinkedObjectType = "21";
                                break;
                            case "OPCH_ENTRY":
                                parmColumn.LinkedObjectType = "18";
                                break;
                            case "ORPC_ENTRY":
                                parmColumn.LinkedObjectType = "19";
                                break;
                            case "ORCT_ENTRY":
                                parmColumn.LinkedObjectType = "24";
                                break;
                            case "OVPM_ENTRY":
                                parmColumn.LinkedObjectType = "46";
                                break;
                            case "OIGN_ENTRY":
                                parmColumn.LinkedObjectType = "59";
                                break;
                            case "OIGE_ENTRY":
                                parmColumn.LinkedObjectType = "60";
                                break;
                            case "OWTR_ENTRY":
                                parmColumn.LinkedObjectType = "67";
                                break;
                            case "OWTQ_ENTRY":
                                parmColumn.LinkedObjectType = "1250000001";
                                break;
                            case "OWOR_ENTRY":
                                parmColumn.LinkedObjectType = "202";
                                break;

                            // DRAFTS
                            case "OCRD_DRAFT":
                            case "OITM_DRAFT":
                            case "OACT_DRAFT":
                            case "OOPR_DRAFT":
                            case "OCLG_DRAFT":
                            case "OPKL_DRAFT":
                            case "OHEM_DRAFT":
                            case "OSCL_DRAFT":
                            case "OCTR_DRAFT":
                            case "OSLT_DRAFT":
                            case "OINS_DRAFT":
                            case "OFCT_DRAFT":
                            case "OJDT_DRAFT":
                            case "OQUT_DRAFT":
                            case "ORDR_DRAFT":
                            case "ODLN_DRAFT":
                            case "ORDN_DRAFT":
                            case "OINV_DRAFT":
                            case "ORIN_DRAFT":
                            case "OPRQ_DRAFT":
                            case "OPQT_DRAFT":
                            case "OPOR_DRAFT":
                            case "OPDN_DRAFT":
                            case "ORPD_DRAFT":
                            case "OPCH_DRAFT":
                            case "ORPC_DRAFT":
                            case "ORCT_DRAFT":
                            case "OVPM_DRAFT":
                            case "OIGN_DRAFT":
                            case "OIGE_DRAFT":
                            case "OWTR_DRAFT":
                            case "OWOR_DRAFT":
                            case "OCPR_DRAFT":
                            case "ODPI_DRAFT":
                            case "ODPO_DRAFT":
                            case "OIPF_DRAFT":
                                // Every _DRAFT part gets "143", so ActivateLinkedButton resolves
                                // the draft itself.
                                parmColumn.LinkedObjectType = "143";
                                break;

                            default:
                                // LB: and MULTI: parts also get "143", so that
                                // ActivateLinkedButton handles their clicks. This check stands
                                // apart from the chain below.
                                if (toUpperInvariant.StartsWith(SpecialLinkButtonPrefix) || toUpperInvariant.StartsWith(SpecialMultiLinkButtonPrefix))
                                {
                                    parmColumn.LinkedObjectType = "143";
                                }
                                // COMBO: turns the column into a combo box shown by description.
                                // Its valid values come from the text after the prefix, taken with
                                // its original case and parsed with named options.
                                if (toUpperInvariant.StartsWith(SpecialComboBoxPrefix))
                                {
                                    var col = grid.ComboBoxColumns[colIndex];
                                    var validValues = ValidValuesHelper.Common.GenerateValidValues(
                                        stylePart.Substring(SpecialComboBoxPrefix.Length), QueryParsingOptions.Named);

                                    col.DisplayType = BoComboDisplayType.cdt_Description;
                                    col.SetValidValues(validValues, true);
                                }
                                else if (toUpperInvariant.StartsWith(SpecialWidthPrefix))
                                {
                                    // WIDTH: sets a fixed width and tells ShowResultData to skip
                                    // auto-sizing. WIDTH:80 gives 80, and a non-numeric value
                                    // throws.
                                    parmColumn.Width = Convert.ToInt32(toUpperInvariant.Substring(SpecialWidthPrefix.Length));
                                    customWidths = true;
                                }
                                else if (toUpperInvariant.StartsWith(SpecialCaptionPrefix))
                                {
                                    // The caption text keeps the case it was written in.
                                    parmColumn.TitleObject.Caption = stylePart.Substring(SpecialCaptionPrefix.Length);
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hjælpemetode til at indsætte "SUM" i grid
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="colIndex"></param>
        private static void SetSumInformation(B1Grid grid, int colIndex)
        {
            // The column type is changed through the SDK grid first. The sum is set, as automatic,
            // only when the column can then be cast to EditTextColumn.
            grid.InnerGrid.Columns.Item(colIndex).Type = BoGridColumnType.gct_EditText;
            var column = (grid.InnerGrid.Columns.Item(colIndex) as EditTextColumn);
            if (column != null)
            {
                // The sum type used is the automatic total.
                column.ColumnSetting.SumType = BoColumnSumType.bst_Auto;
            }
        }

        /// <summary>
        /// Handles link-arrow presses before the action, but only on columns whose link object type
        /// is "143", which SetFormat gives to table, draft, LB: and MULTI: parts. It finds the
        /// one-based column number and reads that column's parts from the configuration again. Then
        /// it takes the clicked row's cell and opens a universal function, a form, a draft or a
        /// linked entry. Presses with other link types are left to SAP Business One.
        /// </summary>
        private static void ActivateLinkedButton(B1ItemEvent pVal, B1Form eventForm, AddonData addonData)
        {
            // Activate unsupported linked button
            var grid = eventForm.Grids[Grids.View];
            var toLowerInvariant = grid.EditTextColumns[pVal.ColUID].LinkedObjectType;
            if (toLowerInvariant == "143")
            {
                // 1) Find index på den valgte kolonne
                var colClicked = 0;
                var formatColumn = -1;
                bool columnFound = false;
                // Turns the column UID into the one-based number used in the format string, so the
                // third column gives formatColumn 3. If no column matches, formatColumn stays -1
                // and nothing opens.
                while (!columnFound && colClicked < grid.Columns.Count)
                {
                    if (grid.Columns[colClicked].UniqueID == pVal.ColUID)
                    {
                        columnFound = true;
                        formatColumn = colClicked + 1;
                    }
                    else
                    {
                        colClicked++;
                    }
                }
                if (formatColumn != -1)
                {
                    // 2) Slå format op i UF
                    var formats =
                        GetSqlReportConfiguration(
                            eventForm.UserDatasources[UserDatasource.UniversalFunctionCode].ValueAsString).Format.Split(
                                new[] {';'}, StringSplitOptions.RemoveEmptyEntries);
                    // Unlike in SetFormat, empty entries are dropped here. For the matching entry,
                    // LB: gives a universal function code, MULTI: a "type column,number column"
                    // pair, and a part containing _DRAFT a table name (OINV_DRAFT gives OINV). Any
                    // other part not named in the switch becomes the linked entry format. A later
                    // part of the same kind overwrites an earlier one.
                    var linkedEntryFormat = string.Empty;
                    var draftForEntryFormat = string.Empty;
                    var uFToLink = string.Empty;
                    var formsToLink = string.Empty;
                    foreach (var format in formats)
                    {
                        var columnNumberStr = format.Substring(0, format.IndexOf("[", StringComparison.Ordinal));
                        var style = format.Substring(format.IndexOf("[", StringComparison.Ordinal) + 1,
                                                     format.Length - columnNumberStr.Length - 2);
                        if (Convert.ToInt32(columnNumberStr) == formatColumn)
                        {
                            foreach (
                                var stylePart in
                                    style.Split('|').Select(
                                        stylePart => stylePart.ToUpperInvariant()))
                            {
                                // Reading stops at the first CAP: part, so parts written after a
                                // caption are not seen here.
                                if(stylePart.ToUpperInvariant().StartsWith(SpecialCaptionPrefix))
                                {
                                    break;
                                }
                                switch (stylePart)
                                {
                                    case "OCRD":
                                        break;
                                    case "OITM":
                                        break;
                                    case "OACT":
                                        break;
                                    case "OOPR":
                                        break;
                                    case "OCLG":
                                        break;
                                    case "OPKL":
                                        break;
                                    case "OHEM":
                                        break;
                                    case "OSCL":
                                        break;
                                    case "OCTR":
                                        break;
                                    case "OSLT":
                                        break;
                                    case "SUM":
                                        break;
                                    case "RIGHT":
                                        break;
                                    case "OINS":
                                        break;
                                    case "DRAFT_ENTRY":
                                        break;
                                    default:
                                        if (stylePart.StartsWith(SpecialLinkButtonPrefix))
                                        {
                                            uFToLink = stylePart.Substring(SpecialLinkButtonPrefix.Length);
                                        }
                                        else if (stylePart.StartsWith(SpecialMultiLinkButtonPrefix))
                                        {
                                            formsToLink = stylePart.Substring(SpecialMultiLinkButtonPrefix.Length);
                                        }
                                        else if (stylePart.ToUpperInvariant().Contains(DraftKeyword.ToUpperInvariant()))
                                        {
                                            draftForEntryFormat = stylePart.Replace(DraftKeyword, string.Empty);
                                        }
                                        else
                                        {
                                            linkedEntryFormat = stylePart;
                                        }
                                        break;
                                }
                            }
                        }
                    }

                    // 3) Find UF og find række med doc (pVal.Row)
                    var dataTableRowIndex = grid.GetDataTableRowIndex(pVal.Row);
                    // A group header has no data table row (-1), so CorrectIndexIfNotBeingALeaf
                    // moves to the first leaf below it.
                    dataTableRowIndex = CorrectIndexIfNotBeingALeaf(grid, pVal, dataTableRowIndex);
                    var dt = eventForm.DataTables[Datatables.View];
                    var valueAsInteger = dt.GetValueAsString(pVal.ColUID, dataTableRowIndex);
                    // An empty cell opens nothing, but the event is still stopped below.
                    if (valueAsInteger != string.Empty)
                    {
                        // 4)  Åbn valgt UF / Form
                        if (!String.IsNullOrEmpty(uFToLink) && 
                            UniversalFunctionController.ExistUniversalFunction(uFToLink))
                        {
                            // A universal function opens only when the LB: code exists. This does
                            // not keep one of the MULTI:, draft or entry branches below from
                            // running as well.
                            Module.ActivateUniversalFunction(addonData, pVal, eventForm, uFToLink);
                        }
                        if (!string.IsNullOrEmpty(formsToLink))
                        {
                            var args = formsToLink.Split(',');
                            // MULTI: needs exactly two one-based column numbers. MULTI:1,2 opens
                            // the form whose type is in column index 0 and whose number is in
                            // column index 1 of the same row; any other count opens nothing.
                            if (args.Length == 2)
                            {
                                var doctypecol = Convert.ToInt32(args[0]);
                                var docnumcol = Convert.ToInt32(args[1]);
                                var doctype = dt.GetValueAsString(doctypecol - 1, dataTableRowIndex);
                                var docnum = dt.GetValueAsString(docnumcol - 1, dataTableRowIndex);
                                Connection.SboApplication.OpenForm(doctype, docnum);
                            }
                        }
                        else if(!string.IsNullOrEmpty(draftForEntryFormat))
                        {
                            // Looks up the draft's DocEntry in ODRF, using the cell value as
                            // DocNum and the object type of the table name. Single quotes in the
                            // cell are doubled before the text goes into the query.
                            string query = string.Format("SELECT DocEntry FROM ODRF WHERE DocNum = '{0}' AND ObjType = '{1}'",  valueAsInteger.Replace("'", "''"), ObjectType.GetFromTable(draftForEntryFormat));
                            var draftEntry = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(query);
                            // Opens link type "112", the same code SetFormat uses for DRAFT_ENTRY.
                            eventForm.ActivateUniversalLinkButton("112", draftEntry);
                        }
                        else if (linkedEntryFormat != string.Empty)
                        {
                            // Function.GetLinkedButtonEntry turns the cell and the format into an
                            // entry and an object type; the link opens only when an entry comes
                            // back.
                            var value = Function.GetLinkedButtonEntry(valueAsInteger, linkedEntryFormat, out string objectType);
                            if (value != string.Empty  && toLowerInvariant != string.Empty)
                            {
                                eventForm.ActivateUniversalLinkButton(objectType, value);
                            }
                        }
                    }

                }
                // Every press on a "143" column is stopped, including ones that opened nothing, so
                // SAP Business One does not run its own link handling for it.
                pVal.BubbleEvent = false;
            }
        }

        /// <summary>
        /// Hvis en bruger valgte en UF med Gruppering, er det en disabled række, der jo ikke indeholder noget data.
        /// Derfor er man nødt til at søge nedefter for at finde første "rigtige" række.
        /// 
        /// Metoden inkrementerer den oprindelige row med index, indtil den rammer den første leaf-række.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="pVal"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private static int CorrectIndexIfNotBeingALeaf(B1Grid grid, B1ItemEvent pVal, int index)
        {
            // Example: if row 4 is a group header and row 5 is the first leaf under it, the loop
            // stops at 5 and returns that row's data table index. The walk assumes a leaf exists
            // below the header, and indexes other than -1 are returned unchanged.
            if (index == -1)
            {
                var row = pVal.Row;
                while (!grid.Rows.IsLeaf(row))
                {
                    row++;
                }
                index = grid.GetDataTableRowIndex(row);
            }
            return index;
        }

        /// <summary>
        /// Writes the chosen rows into the parent form as SelectDataTarget describes. With no
        /// target it returns at once, which matters for double-clicks because the Select button is
        /// hidden then. The parent form stays frozen while writing, and any exception shows a
        /// message and unfreezes it.
        /// </summary>
        private static void SelectValueFromSqlReport(B1Form eventForm)
        {
            var ufCode = eventForm.UserDatasources[UserDatasource.UniversalFunctionCode].ValueAsString;

            var sqlReport = GetSqlReportConfiguration(ufCode);

            var targetArguments = sqlReport.SelectDataTarget;

            // Hvis vi ikke skal sætte noget valgt ind i et felt, return.
            if (string.IsNullOrEmpty(targetArguments))
            {
                return;
            }

            var parentFormUid = eventForm.UserDatasources[UserDatasource.ParentFormUid].ValueAsString;
            B1Form targetForm = null;
            try
            {
                targetForm = B1Form.GetForm(parentFormUid);
                targetForm.Freeze();
                var grid = eventForm.Grids[Grids.View];
                var dt = grid.DataTable;

            

                // Checkbox mode visits every grid row and writes each one whose column 0 is true,
                // with multipleRows false. It reports progress on every tenth row and closes the
                // report even when no row was checked.
                if (sqlReport.FirstColumnIsSelectionCheckbox)
                {
                    var current = 1;
                    var currentTotal = dt.Rows.Count;
                    foreach (B1GridRow row in grid.Rows)
                    {
                        if (current % 10 == 0)
                        {
                            Notification.StatusbarWarning(string.Format("{0}... ({1}/{2})", Translation.SelectingDataPleaseWait, current,
                                                                                   currentTotal));
                        }
                        current++;
                        var index = grid.GetDataTableRowIndex(row.RowIndex);
                        if (dt.GetValueAsBoolean(0, index))
                        {
                            SelectValueFromSqlReportSetdata(targetForm, dt, index, false, targetArguments, sqlReport);
                        }
                    }
                    eventForm.Close();
                }
                else
                {
                    // In row mode, a single selected row is written with multipleRows false, so a
                    // configured target matrix row applies. Several rows are written with
                    // multipleRows true, so each uses the last-row logic. The report closes only
                    // when at least one row was selected, and progress shows for rows 1, 11, 21
                    // and so on.
                    var selectedRows = grid.Rows.SelectedRows;
                    var selectCount = selectedRows.Count;
                    if (selectCount > 0)
                    {
                        if (selectCount == 1)
                        {
                            var dtRow = grid.GetDataTableRowIndex(selectedRows.Item(0, BoOrderType.ot_SelectionOrder));
                            // Hvis "-1" er det fordi det er kolonneoverskriften der er valgt
                            if (dtRow != -1)
                            {
                                SelectValueFromSqlReportSetdata(targetForm, dt, dtRow, false, targetArguments, sqlReport);
                            }
                        }
                        else
                        {
                            for (var ix = 0; ix < selectCount; ix++)
                            {
                                if (ix % 10 == 0)
                                {
                                    Notification.StatusbarWarning(string.Format("{0}... ({1}/{2})", Translation.SelectingDataPleaseWait,
                                                                                   ix + 1,
                                                                                   selectCount));
                                }
                                var dtRow = grid.GetDataTableRowIndex(
                                    selectedRows.Item(ix, BoOrderType.ot_SelectionOrder));
                                // Hvis "-1" er det fordi det er kolonneoverskriften der er valgt
                                if (dtRow != -1)
                                {
                                    SelectValueFromSqlReportSetdata(targetForm, dt, dtRow, true, targetArguments,
                                                                    sqlReport);
                                }
                            }
                        }
                        eventForm.Close();
                    }
                }
                targetForm.UnFreeze();
                Notification.StatusbarClear();
            }
            catch (Exception exception)
            {
                Notification.MessageBox(Translation.ErrorSelectingData + ": " + exception.Message);
                if (targetForm != null)
                {
                    targetForm.UnFreeze();
                }
            }
        }

        /// <summary>
        /// Copies one data table row into the target form. Mapping entries are split on ';' and
        /// matched by position to result columns, starting at column 1 in checkbox mode. Empty
        /// entries still move to the next column, so "A;;B" without checkbox mode writes column 0
        /// to A and column 2 to B. DynamicItemData.GetItemColumnAndTypeByKeyword splits each entry
        /// into item, matrix column, type and matrix row, and a matrix column of "0" means a plain
        /// item.
        /// </summary>
        private static void SelectValueFromSqlReportSetdata(
            B1Form targetForm, B1DataTable dt, int selectedIndex, bool multipleRows, string targetArguments,
            ConfigurationSqlReport sqlReport)
        {
            var valuesForFields = targetArguments.Split(';');
            int currentColumn = 0;
            if (sqlReport.FirstColumnIsSelectionCheckbox)
            {
                currentColumn++;
            }
            // Flag benyttes til kun at finde kolonne én gang under loopet.
            bool columnFoundAndSet = true;

            foreach (var fieldMapping in valuesForFields)
            {
                if (!string.IsNullOrEmpty(fieldMapping))
                {
                    string column, item, type, colForMatrix, matrixRow;
                    DynamicItemData.GetItemColumnAndTypeByKeyword(fieldMapping, out column, out item, out colForMatrix, out type, out matrixRow);
                    object value;
                    // The value is read with the type the entry names, so dates and numbers are
                    // not parsed from text.
                    switch (type)
                    {
                        // Anvend celle direkte, da sapbouiCOM ikke altid eksekverer converter 
                        case "DATE":
                            value = dt.GetValueAsDateTime(currentColumn, selectedIndex);
                            break;
                        case "NUMBER":
                        case "CURRENCY":
                            value = dt.GetValueAsDouble(currentColumn, selectedIndex);
                            break;
                        default:
                            value = dt.GetValueAsString(currentColumn, selectedIndex);
                            break;
                    }
                    // Her får vi fat i den dynamiske del - det som SAP skal trigges med.
                    try
                    {
                        // An empty value writes nothing, but the column still advances so that
                        // later entries stay aligned.
                        if (String.IsNullOrEmpty(value.ToString()))
                        {
                            currentColumn++;
                            continue;
                        }
                        if (item != string.Empty)
                        {
                            var b1Item = targetForm.Items[item];
                            if (colForMatrix != "0")
                            {
                                switch (b1Item.Type)
                                {
                                    case BoFormItemTypes.it_MATRIX:
                                        var matrix = new B1Matrix(b1Item.InnerItem, targetForm);
                                        var l0 = -1;
                                        // When a matrix row is given and a single source row is
                                        // being written: FIRST is 1, LAST is the visual row count
                                        // and LAST-1 is one less. SELECTED is the first selected
                                        // row, FOCUSED is the focused cell's row, and a number is
                                        // used as it stands.
                                        if (matrixRow != string.Empty && !multipleRows)
                                        {
                                            switch (matrixRow)
                                            {
                                                case "FIRST":
                                                    l0 = 1;
                                                    break;
                                                case "LAST":
                                                    l0 = matrix.VisualRowCount;
                                                    break;
                                                case "LAST-1":
                                                    l0 = matrix.VisualRowCount - 1;
                                                    break;
                                                case "SELECTED":
                                                    var selected = matrix.GetNextSelectedRow(-1,
                                                                                             BoOrderType.ot_SelectionOrder);
                                                    if (selected != -1)
                                                    {
                                                        l0 = selected;
                                                    }
                                                    break;
                                                case "FOCUSED":
                                                    var cellFocus = matrix.GetCellFocus();
                                                    if (cellFocus != null)
                                                    {
                                                        l0 = cellFocus.RowIndex;
                                                    }
                                                    break;
                                                default:
                                                    int how;
                                                    if (int.TryParse(matrixRow, out how))
                                                    {
                                                        l0 = how;
                                                    }
                                                    break;
                                            }
                                        }
                                        else if (l0 == -1)
                                        {
                                            // Without a given row, or when writing several rows,
                                            // the last visual row is used. For the second and
                                            // later matrix fields of the same source row it moves
                                            // up one, unless AutoLineAdded returns false. Example:
                                            // with 3 rows, the first field goes to row 3; if a row
                                            // 4 has been added after it, the next field still
                                            // targets row 3.
                                            l0 = matrix.VisualRowCount;
                                            if (!columnFoundAndSet && AutoLineAdded(targetForm, item))
                                            {
                                                l0--;
                                            }
                                        }
                                        switch (type.ToUpperInvariant())
                                        {
                                            // Matrix cells receive text: dates as yyyyMMdd, and
                                            // numbers in invariant culture, so 1234.5 is written
                                            // with a dot whatever the user's separator.
                                            case "DATE":
                                                var date = Convert.ToDateTime(value);
                                                matrix.Columns[colForMatrix].SetValue(l0, date.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                                                break;
                                            case "NUMBER":
                                            case "CURRENCY":
                                                var numberValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                                                matrix.Columns[colForMatrix].SetValue(l0, numberValue.ToString(CultureInfo.InvariantCulture));
                                                break;
                                            default:
                                                matrix.Columns[colForMatrix].SetValue(l0, value.ToString());
                                                break;
                                        }
                                        // For forms whose type starts with UDO_, a new row is
                                        // added after the first matrix field of a source row. Its
                                        // LineId is set to the highest existing LineId plus one,
                                        // in the data source bound to matrix column 1; with
                                        // LineIds 1 to 3, the new row gets 4.
                                        if (columnFoundAndSet && targetForm.TypeEx.StartsWith("UDO_"))
                                        {
                                            var tableName = matrix.Columns[1].DataBind.TableName;
                                            var dbds = targetForm.DBDatasources[tableName];
                                            var maxLineNumber = dbds.Rows.Max(x => x.GetValueAsInteger("LineId"));
                                            matrix.AddRow();
                                            var newRow = matrix.VisualRowCount;
                                            matrix.GetLineData(newRow);
                                            dbds.SetValue("LineId", maxLineNumber + 1);
                                            matrix.SetLineData(newRow);
                                        }
                                        break;
                                    case BoFormItemTypes.it_GRID:
                                        // Dette er der ikke taget højde for.
                                        break;
                                }
                                // Later matrix fields of this source row no longer count as the
                                // first one.
                                columnFoundAndSet = false;
                            }
                            else
                            {
                                switch (b1Item.Type)
                                {
                                    // Plain items: edit fields use typed setters. Check boxes and
                                    // option buttons change only when the value equals their on or
                                    // off value, combo boxes select by value, and pictures take
                                    // the value as a path.
                                    case BoFormItemTypes.it_EXTEDIT:
                                    case BoFormItemTypes.it_EDIT:
                                        var edit = new B1EditText(b1Item.InnerItem, targetForm);
                                        switch (type)
                                        {
                                            case "DATE":
                                                edit.ValueAsDateTime = Convert.ToDateTime(value);
                                                break;
                                            case "NUMBER":
                                            case "CURRENCY":
                                                edit.ValueAsDouble = Convert.ToDouble(value);
                                                break;
                                            default:
                                                edit.ValueAsString = value.ToString();
                                                break;
                                        }
                                        break;
                                    case BoFormItemTypes.it_CHECK_BOX:
                                        var checkBox = new B1CheckBox(b1Item.InnerItem, targetForm);
                                        if (value.ToString() == checkBox.ValOn)
                                        {
                                            checkBox.Checked = true;
                                        }
                                        else if (value.ToString() == checkBox.ValOff)
                                        {
                                            checkBox.Checked = false;
                                        }
                                        break;
                                    case BoFormItemTypes.it_COMBO_BOX:
                                        var combobox = new B1ComboBox(b1Item.InnerItem, targetForm);
                                        combobox.SelectByValue(value.ToString());
                                        break;
                                    case BoFormItemTypes.it_OPTION_BUTTON:
                                        var optionButton = new B1OptionBtn(b1Item.InnerItem, targetForm);
                                        if (value.ToString() == optionButton.ValOn)
                                        {
                                            optionButton.Selected = true;
                                        }
                                        else if (value.ToString() == optionButton.ValOff)
                                        {
                                            optionButton.Selected = false;
                                        }
                                        break;
                                    case BoFormItemTypes.it_PICTURE:
                                        var picture = new B1PictureBox(b1Item.InnerItem, targetForm);
                                        // Her adskiller vi os fra arketypen.
                                        picture.Picture = value.ToString();
                                        break;
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // An error on one field only shows a message; the remaining entries are
                        // still written.
                        Notification.MessageBox(Translation.ErrorSelectingData + ": " + exception.Message);
                    }
                    // The column advances once per entry, including failed ones, which keeps
                    // entries aligned with columns.
                    currentColumn++;
                }
                else
                {
                    currentColumn++;
                }
            }
        }

        /// <summary>
        /// Tester om der sidste gang var tilføjet en ny række. Denne må nemlig ikke tælles med, da den baseres på sidste række i matricen.
        /// </summary>
        /// <param name="targetForm"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        private static bool AutoLineAdded(B1Form targetForm, string item)
        {
            // Hvis det er Abonnementsformen og feltet er "Udløst af"
            if (targetForm.TypeEx == "BOY_ABON_MAIN" && item == "BOY_46")
            {
                return false;
            }
            // Form type "134" with item "107" or "178" is the other exception. Every other form
            // and item returns true, so the caller steps back one row.
            if (targetForm.TypeEx == "134" && (item == "107" || item == "178"))
            {
                return false;
            }
            return true;
        }

        #region ISAPWindow Members

        /// <summary>
        /// Handles the widget BOY_41_WID_SQL. On creation it skips loading while a modal form is
        /// active and reads the UF_CODE key, where an empty key gives an empty configuration and
        /// the hint text. It then builds the form type suffix, replaces keywords in the SQL using
        /// the active form, and opens the report as a widget with no parent form. On save, it
        /// stores the form's current code under UF_CODE.
        /// </summary>
        public override void EventWidget(B1WidgetEvent pVal)
        {
            base.EventWidget(pVal);

            if (pVal.IsWidgetCreated("BOY_41_WID_SQL"))
            {
                if (ModalFormIsActive())
                {
                    var message = Translation.CouldNotLoadSQLReportWidget;
                    Notification.StatusbarWarning(message);
                    Log.WriteDefaultLogEntry(message);
                    return;
                }

                var ufCode = pVal.GetWidgetKeyValue("UF_CODE");
                Configuration ufConfig = !string.IsNullOrEmpty(ufCode) ? ConfigurationController.GetConfiguration(ufCode) : Configuration.CreateEmptyInstance();
                var sqlReport = ufConfig.SqlReport.Clone();
                var parentFormUid = string.Empty;
                var formTypeSuffix = string.Empty;
                if (!string.IsNullOrEmpty(ufConfig.SqlReport.FormTypeSuffix))
                {
                    // A suffix S makes the form type FormType_S, for example BOY_41_SQLREPORT_S.
                    formTypeSuffix = "_" + sqlReport.FormTypeSuffix;
                }
                var sql = sqlReport.Sql;
                // Keywords are replaced once here, and Refresh reuses the resulting text.
                sql = Module.ReplaceSpecialKeywords(sql, true);
                sql = DynamicItemData.ReplaceDynamicKeywordsWithData(0, B1Form.ActiveForm, sql, string.Empty);

                pVal.B1Form = OpenForm(sql, sqlReport.FormTitle, parentFormUid, ufConfig.Code, formTypeSuffix, true, sqlReport);
            }
            else if (pVal.IsWidgetContentSaved("BOY_41_WID_SQL"))
            {
                try
                {
                    pVal.SetWidgetKeyValue("UF_CODE", pVal.B1Form.UserDatasources[UserDatasource.UniversalFunctionCode].ValueAsString);
                }
                catch (Exception exception)
                {
                    Log.WriteDefaultLogEntry(exception.ToString());
                    Notification.StatusbarWarning(
                        "Could not save UF code. SAP Business One threw an exception: " + exception.Message);
                }
            }
        }

        /// <summary>
        /// Any failure while reading the active form is logged as a warning and counted as modal,
        /// so the widget is not loaded.
        /// </summary>
        private static bool ModalFormIsActive()
        {
            try
            {
                return B1Form.ActiveForm.Modal;
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry("Error checking for modal form in B1 Search (" + ex.Message + ")", LogEntryType.Warning);
                return true;
            }
        }
        #endregion
    }
}
