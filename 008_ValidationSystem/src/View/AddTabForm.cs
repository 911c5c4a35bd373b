/*
 * Shows a dialog for adding a new tab to another SAP Business One form, letting the user choose
 * which user-defined fields of the parent form's table go on it and in what order. OpenForm loads
 * or builds the dialog, stores facts about the parent form in user datasources, and fills a
 * three-column data table with one row per non-memo field. Event handling reorders rows, sets
 * every include flag at once, and on OK collects the included rows in data table order. It then
 * hands them, with the stored placement values, to AddTabController.AddTab. The user datasources
 * are the only state passed from OpenForm to AddTab, so OpenForm must have filled them before OK
 * is pressed.
 */
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.Control;
using Shared.Model;
using System.Collections.Generic;
using System.Linq;
using UniversalFunctions.View;
using ValidationSystem.Control;
using ValidationSystem.LRF;
using ValidationSystem.Model;
using Elderix.Utilities;
using Udf = SBO.Businesslogic.UdfHelper.Udf;

namespace ValidationSystem.View
{
    public class AddTabForm : ModuleFormAdapter
    {
        /// <summary>
        /// Used both to load the saved dialog layout and to ignore item events that belong to other
        /// forms.
        /// </summary>
        public const string FormType = "BOY_40_ADDTAB";

        /// <summary>
        /// Pixel gap added below the parent's main tab when working out the new tab's top position
        /// in OpenForm.
        /// </summary>
        private const int TAB_TO_MAINTAB = 10;
        /// <summary>
        /// Lowest pane level PaneLevel will settle on before adding one, so the new tab's pane is
        /// always at least 21.
        /// </summary>
        private const int PANE_LIMIT = 20;
        /// <summary>
        /// Vertical spacing used when placing the content label below the tab name label.
        /// </summary>
        private const int V_SEPERATOR = 10;

        public AddTabForm(AddonData addonData) : base(addonData) {}

        #region Event Handling

        /// <summary>
        /// The base handler and the grid column-select setting run for every event; the button
        /// handling below runs only for this dialog's form type.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            pVal.DisableGridColumnSelect(AddTabForm.FormType, Grids.Content);

            if (pVal.FormTypeEx == FormType)
            {
                // The OK button is handled in the before phase so that AddTab can set BubbleEvent
                // to false and keep the dialog open when no tab name was entered.
                if (pVal.IsItemPressed(Button.AddOk, EventState.Before))
                    AddTab(pVal, eventForm);
                else if (pVal.IsItemPressed(Button.GridDown))
                    MoveDown(eventForm);
                else if (pVal.IsItemPressed(Button.GridUp))
                    MoveUp(eventForm);

                // A separate if chain, so the All and None buttons are checked whatever the first
                // chain matched.
                if (pVal.IsItemPressed(Button.All))
                    IncludeExcludeAll(eventForm, true);
                else if (pVal.IsItemPressed(Button.None))
                    IncludeExcludeAll(eventForm, false);
            }
        }

        /// <summary>
        /// Writes "Y" or "N" into the Include column of every row; the finally block unfreezes the
        /// form even if a write throws.
        /// </summary>
        private static void IncludeExcludeAll(B1Form eventForm, bool include)
        {
            try
            {
                eventForm.Freeze();

                B1DataTable dtContent = eventForm.DataTables[DataTable.Content.Uid];

                for (int i = 0; i < dtContent.Rows.Count; i++)
                {
                    dtContent.SetValue(DataTable.Content.Column.Include, i, include ? "Y" : "N");
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Swaps the selected row with the row above it by reading both rows as UdfField values and
        /// writing them back crosswise.
        /// </summary>
        private static void MoveUp(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                B1Grid grdContent = eventForm.Grids[Grids.Content];

                if (grdContent.Rows.SelectedRows.Count > 0)
                {
                    // The grid row is mapped to its data table index, and all reads and writes
                    // below use that index.
                    int rowID = grdContent.Rows.SelectedRows.Item(0, BoOrderType.ot_RowOrder);
                    int dtIndex = grdContent.GetDataTableRowIndex(rowID);

                    // Row 0 has nothing above it, so nothing is swapped; the mode switch below
                    // still runs because a row is selected.
                    if (dtIndex > 0)
                    {
                        B1DataTable dtContent = eventForm.DataTables[DataTable.Content.Uid];

                        // Worked example: with data table row 3 selected, row 2 receives row 3's
                        // values, row 3 receives row 2's values, and row 2 is selected.
                        var currentElement = GetDatatableRowAsSelectionOrderElement(dtContent, dtIndex - 1);
                        var changingElement = GetDatatableRowAsSelectionOrderElement(dtContent, dtIndex);

                        SetDataTableRowFromSelectionOrderElement(dtContent, dtIndex - 1, changingElement);
                        SetDataTableRowFromSelectionOrderElement(dtContent, dtIndex, currentElement);

                        // Selecting the moved row lets repeated presses keep moving the same
                        // entry.
                        grdContent.Rows.SelectedRows.Add(dtIndex - 1);
                    }
                
                    // The form is put into update mode after the reorder check, whether or not a
                    // swap took place.
                    if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                        eventForm.SwitchToUpdate();
                }
                else
                    Notification.StatusbarError(SboTranslation.NoLineSelected);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Mirror of MoveUp: swaps the selected row with the row below it.
        /// </summary>
        private static void MoveDown(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                B1Grid grdContent = eventForm.Grids[Grids.Content];

                if (grdContent.Rows.SelectedRows.Count > 0)
                {
                    int rowID = grdContent.Rows.SelectedRows.Item(0, BoOrderType.ot_RowOrder);
                    int dtIndex = grdContent.GetDataTableRowIndex(rowID);

                    B1DataTable dtContent = eventForm.DataTables[DataTable.Content.Uid];

                    // The last row has no successor, so no swap is made for it.
                    if (dtIndex < dtContent.Rows.Count - 1)
                    {
                        var currentElement = GetDatatableRowAsSelectionOrderElement(dtContent, dtIndex + 1);
                        var changingElement = GetDatatableRowAsSelectionOrderElement(dtContent, dtIndex);

                        SetDataTableRowFromSelectionOrderElement(dtContent, dtIndex + 1, changingElement);
                        SetDataTableRowFromSelectionOrderElement(dtContent, dtIndex, currentElement);

                        grdContent.Rows.SelectedRows.Add(dtIndex + 1);
                    }
                    
                    if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                        eventForm.SwitchToUpdate();
                }
                else
                    Notification.StatusbarError(SboTranslation.NoLineSelected);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Writes a UdfField back into one data table row, turning the bool into the "Y"/"N" form
        /// the Include column stores.
        /// </summary>
        private static void SetDataTableRowFromSelectionOrderElement(B1DataTable dt, int dtIndex, UdfField udfField)
        {
            dt.SetValue(DataTable.Content.Column.Include, dtIndex, udfField.Include ? "Y" : "N");
            dt.SetValue(DataTable.Content.Column.UdfUid, dtIndex, udfField.Alias);
            dt.SetValue(DataTable.Content.Column.Description, dtIndex, udfField.Description);
        }

        /// <summary>
        /// Reads one row into a UdfField; any Include value other than "Y" counts as not included.
        /// </summary>
        private static UdfField GetDatatableRowAsSelectionOrderElement(B1DataTable dt, int dtIndex)
        {
            bool include = dt.GetValueAsString(DataTable.Content.Column.Include, dtIndex) == "Y";
            string alias = dt.GetValueAsString(DataTable.Content.Column.UdfUid, dtIndex);
            string description = dt.GetValueAsString(DataTable.Content.Column.Description, dtIndex);
            return new UdfField(include, alias, description);
        }

        /// <summary>
        /// Creates the tab from the dialog's state; with an empty name it only reports an error and
        /// cancels the OK press.
        /// </summary>
        private static void AddTab(B1ItemEvent pVal, B1Form eventForm)
        {
            string tabName = eventForm.UserDatasources[UserDatasource.TabName].ValueAsString;
            if (!string.IsNullOrEmpty(tabName))
            {
                Notification.StatusbarWarning(Translation.CreatingConfigurationPleaseWait);
                string parentFormTypeEx = eventForm.UserDatasources[UserDatasource.ParentFormType].ValueAsString;
                // Pane level, left and top placement were computed from the parent form in
                // OpenForm and are read back here.
                int maxPane = eventForm.UserDatasources[UserDatasource.ParentMaxPane].ValueAsInteger;
                WindowData parentWindowData = WindowDataController.GetWindowData(parentFormTypeEx);

                // Every user-defined field of the parent's table, memo fields included; the grid
                // never lists memo fields, so none of them can be selected.
                List<Udf> parentTableUdfs = UdfHelper.GetUdfsFromTable(parentWindowData.Table).ToList();
                List<Udf> selectedUdfs = new List<Udf>();
                B1DataTable contentDataTable = eventForm.DataTables[DataTable.Content.Uid];
                for (int i = 0; i < contentDataTable.Rows.Count; i++)
                {
                    if (contentDataTable.GetValueAsString(DataTable.Content.Column.Include, i) == "Y")
                    {
                        string itemUid = contentDataTable.GetValueAsString(DataTable.Content.Column.UdfUid, i);
                        // Each included alias adds every parent field with that alias; an alias
                        // with no match adds nothing. Order follows the data table rows, which the
                        // up and down buttons change.
                        selectedUdfs.AddRange(parentTableUdfs.Where(allUdf => allUdf.Alias == itemUid));
                    }
                }
                int tabPlaceLeft = eventForm.UserDatasources[UserDatasource.PlacementOfLeftTab].ValueAsInteger;
                int topPlacement = eventForm.UserDatasources[UserDatasource.TopPlacement].ValueAsInteger;
                AddTab addTab = new AddTab(tabName, parentWindowData, selectedUdfs, maxPane, tabPlaceLeft, topPlacement);
                string tabFormTypeEx = AddTabController.AddTab(addTab);

                // The one-character text datasource bound to the checkbox is read as a boolean
                // here.
                bool openConfig = eventForm.UserDatasources[UserDatasource.OpenConfiguration].ValueAsBoolean;
                if (openConfig)
                    ConfigurationForm.OpenForm(tabFormTypeEx);

                Notification.StatusbarSuccess(Translation.TabCreatedSuccessfullyPleaseCloseTheWindowWhereTheTabHasBeenCreated);
                // When we hit the OK button the close event will not be hit,
                // so we have to close the form here instead.
                eventForm.Close();
            }
            else
            {
                // BubbleEvent false stops the OK press, so the dialog stays open for the user to
                // enter a name.
                Notification.StatusbarError(Translation.PleaseEnterNameOfTab);
                pVal.BubbleEvent = false;
            }

        }
        #endregion

        /// <summary>
        /// Builds or loads the dialog and fills it from the parent form; the values stored here are
        /// the ones AddTab reads when OK is pressed.
        /// </summary>
        public static void OpenForm(B1Form parentForm)
        {
            B1Form eventForm = AddTabForm.DesignForm();

            try
            {
                eventForm.Freeze();

                eventForm.UserDatasources[UserDatasource.ParentFormType].ValueAsString = parentForm.TypeEx;
                int maxPane = PaneLevel(parentForm);
                eventForm.UserDatasources[UserDatasource.ParentMaxPane].ValueAsInteger = maxPane;
                WindowData windowData = WindowDataController.GetWindowData(parentForm.TypeEx);
                B1Item mainTabItem = parentForm.Items[windowData.MainTabUid];
                // The new tab's left position is one pixel right of the left edge of the parent's
                // last tab.
                eventForm.UserDatasources[UserDatasource.PlacementOfLeftTab].ValueAsInteger = ((B1Item)parentForm.Folders[windowData.LastTabUid]).Left + 1;
                // Worked example: a main tab at top 20 with height 19 gives a top placement of 20
                // + 19 + 10 = 49.
                eventForm.UserDatasources[UserDatasource.TopPlacement].ValueAsInteger = mainTabItem.Top + mainTabItem.Height + TAB_TO_MAINTAB;

                List<B1DataTableRow> values = new List<B1DataTableRow>();
                foreach (Udf udf in UdfHelper.GetUdfsFromTable(windowData.Table).ToList())
                {
                    // Memo fields are left out of the selectable list.
                    if (udf.UdfType != UdfType.Memo)
                    {
                        List<B1DataTableColumn> columns = new List<B1DataTableColumn>(3) {
                            new B1DataTableColumn(DataTable.Content.Column.Include, false), 
                            new B1DataTableColumn(DataTable.Content.Column.UdfUid, udf.Alias),
                            new B1DataTableColumn(DataTable.Content.Column.Description, udf.Description.ShortenString(250))};
                        values.Add(new B1DataTableRow(columns));
                    }
                }
                // Rows are loaded before FormatGrid, which needs the grid columns that hold this
                // data.
                eventForm.DataTables[DataTable.Content.Uid].LoadData(values);
                FormatGrid(eventForm);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        #region Designtime

        /// <summary>
        /// Returns the layout saved under FormType when there is one; otherwise builds it in code
        /// and saves it, so later opens reuse the saved XML.
        /// </summary>
        private static B1Form DesignForm()
        {
            B1Form eventForm = B1Form.GetFromXml(AddTabForm.FormType);

            if (eventForm == null)
            {
                // Fixed-border dialog, 590 by 420.
                eventForm = new B1Form(Translation.AddNewTab, FormType, BoFormBorderStyle.fbs_Fixed, 590, 420, false);
                eventForm.UserDatasources.Add(UserDatasource.ParentFormType, BoDataType.dt_SHORT_TEXT, 20);
                eventForm.UserDatasources.Add(UserDatasource.ParentMaxPane, BoDataType.dt_SHORT_NUMBER, 10);
                eventForm.UserDatasources.Add(UserDatasource.TabName, BoDataType.dt_SHORT_TEXT, 100);
                // One character is enough for the checkbox value that AddTab reads as a boolean.
                eventForm.UserDatasources.Add(UserDatasource.OpenConfiguration, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserDatasource.PlacementOfLeftTab, BoDataType.dt_SHORT_NUMBER, 10);
                eventForm.UserDatasources.Add(UserDatasource.TopPlacement, BoDataType.dt_SHORT_NUMBER, 10);

                B1StaticText tabNameLabel = eventForm.StaticTexts.Add(StaticText.TabName, Translation.NameOfTab, 100);
                B1StaticText contentLabel = eventForm.StaticTexts.Add(StaticText.AddContent, Translation.AddContent, 100);

                B1EditText tabName = eventForm.EditTexts.Add(EditText.TabName, Translation.TabName, UserDatasource.TabName, 335);

                // Grid add     
                B1Button gridUp = eventForm.Buttons.Add(Button.GridUp, SboTranslation.MoveUp);
                B1Button gridDown = eventForm.Buttons.Add(Button.GridDown, SboTranslation.MoveDown);

                B1CheckBox openConfig = eventForm.CheckBoxes.Add(CheckBox.OpenConfig, Translation.OpenConfigurationAfterCreateForAdvancedOptions, UserDatasource.OpenConfiguration, 300);

                B1DataTable dtContent = eventForm.DataTables.Add(DataTable.Content.Uid);
                // Holds "Y" or "N"; FormatGrid treats this column as the grid's checkbox column.
                dtContent.Columns.Add(DataTable.Content.Column.Include, BoFieldsType.ft_AlphaNumeric, 1);
                dtContent.Columns.Add(DataTable.Content.Column.UdfUid, BoFieldsType.ft_AlphaNumeric, 254);
                dtContent.Columns.Add(DataTable.Content.Column.Description, BoFieldsType.ft_AlphaNumeric, 254);

                B1Grid content = eventForm.Grids.Add(Grids.Content, dtContent, 350, 300, BoMatrixSelect.ms_Auto);

                tabNameLabel.Move(5, 5);
                contentLabel.PlaceBelow(tabNameLabel, V_SEPERATOR);
                tabName.PlaceRightTo(tabNameLabel);
                content.PlaceRightTo(contentLabel);

                // The up and down buttons are placed next to the content grid with a 5-pixel
                // spacing.
                content.PlaceRelatedButtons(5, gridUp, gridDown);
                openConfig.PlaceBelow(content);

                B1Button all = eventForm.Buttons.Add(Button.All, SboTranslation.All);
                // None is anchored bottom right and All is placed to its left.
                B1Button none = eventForm.Buttons.AddBottomRight(Button.None, SboTranslation.None);
                all.PlaceLeftTo(none);

                eventForm.Buttons.AddCancel();
                eventForm.Buttons.AddOk(Button.AddOk, SboTranslation.Ok);

                eventForm.AddSupportForHebrewLanguage();

                eventForm.SaveToXML();
            }
            return eventForm;
        }

        /// <summary>
        /// Sets column captions and makes the alias and description columns read-only, leaving only
        /// the include column editable.
        /// </summary>
        private static void FormatGrid(B1Form form)
        {
            try
            {
                form.Freeze();
                B1Grid grd = form.Grids[Grids.Content];
                grd.CheckBoxColumns[DataTable.Content.Column.Include].TitleObject.Caption = SboTranslation.Include;
                B1GridColumnEditText colUdf = grd.EditTextColumns[DataTable.Content.Column.UdfUid];
                colUdf.TitleObject.Caption = SboTranslation.GuiItemUid;
                colUdf.Editable = false;
                B1GridColumnEditText colDescription = grd.EditTextColumns[DataTable.Content.Column.Description];
                colDescription.TitleObject.Caption = SboTranslation.Description;
                colDescription.Editable = false;
                // Columns are resized after the captions are set, so the new captions count toward
                // the widths.
                grd.AutoResizeColumns();
            }
            finally
            {
                form.UnFreeze();
            }
        }
        #endregion

        #region Help methods

        /// <summary>
        /// Finds the highest ToPane among the parent form's items, skipping 999 and above, raises
        /// it to at least PANE_LIMIT, and adds one. Worked example: a highest pane of 7 gives 20 +
        /// 1 = 21, and a highest pane of 35 gives 36.
        /// </summary>
        private static int PaneLevel(B1Form eventForm)
        {
            IEnumerable<XmlItemInfo> allItems = XmlItemController.GetAllItems(eventForm);
            int maxPaneLevel = 0;
            foreach (XmlItemInfo xmlItem in allItems)
            {
                int paneLevel = xmlItem.ToPane;
                if (paneLevel > maxPaneLevel && paneLevel < 999)  // 999 = All formtypes
                    maxPaneLevel = paneLevel;
            }
            if (maxPaneLevel < PANE_LIMIT)
                maxPaneLevel = PANE_LIMIT;
            maxPaneLevel += 1;
            return maxPaneLevel;
        }
        #endregion

        #region LookupParams
        /// <summary>
        /// Item UIDs of the dialog; because the layout is saved to XML and reloaded, these must
        /// match the UIDs in the saved form.
        /// </summary>
        private struct Button
        {
            public const string GridUp = "BOY_40_10";
            public const string GridDown = "BOY_40_11";
            public const string AddOk = "BOY_40_13";
            public const string All = "BOY_40_17";
            public const string None = "BOY_40_18";
        }
        private struct CheckBox
        {
            public const string OpenConfig = "BOY_40_12";
        }

        /// <summary>
        /// UIDs of the content data table and its three columns, used by the grid, the reorder
        /// helpers and AddTab.
        /// </summary>
        private struct DataTable
        {
            public struct Content
            {
                public const string Uid = "BOY_40_03";
                public struct Column
                {
                    public const string Include = "BOY_40_03a";
                    public const string UdfUid = "BOY_40_03b";
                    public const string Description = "BOY_40_03c";
                }
            }
        }

        private struct EditText
        {
            public const string TabName = "BOY_40_08";
        }

        private struct Grids
        {
            public const string Content = "BOY_40_04";
        }

        private struct StaticText
        {
            public const string TabName = "BOY_40_06";
            public const string AddContent = "BOY_40_07";
        }

        /// <summary>
        /// UIDs of the user datasources that carry the parent's form type, pane level and placement
        /// from OpenForm to AddTab.
        /// </summary>
        private struct UserDatasource
        {
            public const string ParentFormType = "BOY_40_01";
            public const string ParentMaxPane = "BOY_40_02";
            public const string TabName = "BOY_40_05";
            public const string OpenConfiguration = "BOY_40_14";
            public const string PlacementOfLeftTab = "BOY_40_15";
            public const string TopPlacement = "BOY_40_16";
        }

        #endregion
    }
}
