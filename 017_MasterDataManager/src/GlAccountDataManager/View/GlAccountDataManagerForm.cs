/*
 * Bulk-updates general-ledger accounts. The user narrows accounts by drawer, level and an optional
 * SQL condition, ticks rows in a result grid, and picks new header, detail, UDF and advanced
 * property values before running the update. EventMenu opens the form, and EventItem sends each
 * item event of this form type to one static handler. Those handlers read and write state held in
 * the form's user data sources and its three data tables. Condition text can be saved, reloaded
 * and removed through ConditionController. On Execute, GetSelectedAccounts and GetSettings copy
 * the form into plain objects, and a background WorkerClass passes them to
 * GlAccountUpdateController while the action buttons are disabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using MasterDataManager.GlAccountDataManager.Control;
using MasterDataManager.GlAccountDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.View;
using SAPbobsCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.AddonLogic.Model;
using SBO.Businesslogic;
using SBO.DI;
using SBO.Feedback.Control;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace MasterDataManager.GlAccountDataManager.View
{
    /// <summary>
    /// The class has no fields and every handler is static and takes the B1Form it works on, so all
    /// state lives in the form passed in rather than in this object.
    /// </summary>
    public class GlAccountDataManagerForm : ModuleFormAdapter
    {
        /// <summary>
        /// Serves three purposes at once: the menu UID that EventMenu reacts to, the form type
        /// filter in EventItem, and the type passed to GetFromXml and new B1Form in DesignForm.
        /// </summary>
        public const string FormType = "BOY_81_GLADM";

        public GlAccountDataManagerForm(AddonData addonData)
            : base(addonData) { }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            // Base handling runs first. The form opens only in the after-action phase, so the menu
            // click itself is neither blocked nor altered.
            base.EventMenu(pVal, eventForm);
            switch (pVal.MenuUID)
            {
                case FormType:
                    if (!pVal.BeforeAction)
                    {
                        OpenForm();
                    }
                    break;
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Base handling runs for every form, but everything after this check reacts only to
            // events raised by forms of this type.
            if (pVal.FormTypeEx != FormType)
                return;

            // Runs for every event of this form type before the chain below. It is given the same
            // folder prefix DesignForm uses for the folder items, so it can recognise them.
            pVal.HandleFolderPaneSwitch(eventForm, Folder.FolderPrefix);

            // The else-if chain means each event runs at most one of the handlers below, in the
            // order they are tested.
            if (pVal.IsItemPressed(Button.Find))
            {
                FindAccount(eventForm);
            }
            else if (pVal.IsItemPressed(Button.SaveCondition))
            {
                AddOrUpdateCondition(eventForm);
            }
            else if (pVal.IsItemPressed(Button.DeleteCondition))
            {
                DeleteCondition(eventForm);
            }
            else if (pVal.IsComboSelect(ComboBox.Drawer))
            {
                // The drawer is read from its bound data source, not from the combo. An empty
                // selection leaves the level combo as it was.
                string selectedDrawer = eventForm.UserDatasources[UserDataSource.Drawer].ValueAsString;
                if (!String.IsNullOrEmpty(selectedDrawer))
                    PopulateLevelComboBox(eventForm, selectedDrawer);
            }
            else if (pVal.IsComboSelect(ComboBox.CategorySource))
            {
                string selectedSource = eventForm.UserDatasources[UserDataSource.CategorySource].ValueAsString;
                // An empty category source is replaced with "X", the same argument OpenForm passes
                // when it first fills the category combo, so clearing the source restores the
                // opening list.
                if (String.IsNullOrEmpty(selectedSource))
                    selectedSource = "X";
                PopulateCategoryComboBox(eventForm, selectedSource);
            }
            else if (pVal.IsComboSelect(ComboBox.SavedConditions))
            {
                // Picking a saved condition copies its SQL into the SQL field and its displayed
                // description into the name field. AddOrUpdateCondition later compares that name
                // with the combo description to choose between update and insert.
                string conditionId = eventForm.UserDatasources[UserDataSource.SavedCondition].ValueAsString;
                Condition condition = ConditionController.GetCondition(conditionId);
                eventForm.UserDatasources[UserDataSource.ConditionSql].ValueAsString = condition.ConditionValue;
                eventForm.UserDatasources[UserDataSource.ConditionName].ValueAsString = eventForm.ComboBoxes[ComboBox.SavedConditions].SelectedDescription;
            }
            else if (pVal.IsItemPressed(Button.Execute))
            {
                ExecuteUpdate(eventForm);
            }
            else if (pVal.IsItemPressed(Grid.GlAccount, DataTable.GlAccount.Columns.Select) && pVal.Row == -1)
            {
                B1Grid grid = eventForm.Grids[pVal.ItemUID];
                Module.HandleSelectAll(eventForm, pVal.ColUID, grid.DataTable);
            }
            else if (pVal.IsItemPressed(Button.ResetSettings))
            {
                // Reset asks first. Declining the prompt leaves every setting untouched.
                if (Notification.Prompt(Translation.ResetAllSelectedSettings + "?"))
                    ResetAllSelectedSettings(eventForm);
            }
            else if (pVal.IsValidate(Grid.Advanced, DataTable.Advanced.Columns.Value)
                     && pVal.ItemChanged)
            {
                // Runs only after a real change to a Value cell. The finally block unfreezes the
                // form even if validation throws, so the form is never left frozen.
                try
                {
                    eventForm.Freeze();
                    ValidateAndSetChangedOnAdvancedGrid(eventForm, pVal);
                }
                finally
                {
                    eventForm.UnFreeze();
                }
            }
            else if (pVal.IsDoubleClick(Grid.Advanced, DataTable.Advanced.Columns.Value))
            {
                // A double-click offers a pick list only on rows that carry a valid-values string,
                // which PopulateAdvancedGrid writes for enum-typed properties.
                ChooseValue(eventForm, pVal);
            }
            else if (pVal.IsValidate(Grid.Udf, DataTable.Udf.Columns.Value)
                     && pVal.ItemChanged)
            {
                // Same freeze pattern as the advanced grid, but UDF values get no validation here.
                // Their valid-value check is deferred to GetChangedUdfs.
                try
                {
                    eventForm.Freeze();
                    SetChangedOnUdfGrid(eventForm, pVal);
                }
                finally
                {
                    eventForm.UnFreeze();
                }
            }
            else if (pVal.IsItemPressed(Button.Import))
            {
                // Import opens a separate form and passes it nothing from this form.
                GlAccountImportForm.OpenForm();
            }
        }

        /// <summary>
        /// Builds a dictionary from the row's pipe-separated valid values, using each name as both
        /// key and description. It then opens ChooseValidValueForm with this form's UID, the table
        /// id, the Value and Change column ids and the data-table row, which together identify the
        /// cell and its flag. Rows without a string, such as Integer or String properties, do
        /// nothing.
        /// </summary>
        private static void ChooseValue(B1Form eventForm, B1ItemEvent pVal)
        {
            var grid = eventForm.Grids[Grid.Advanced];
            var dt = grid.DataTable;
            // Grid row indexes are converted with GetDataTableRowIndex before the data table is
            // read, as every grid handler in this form does.
            int row = grid.GetDataTableRowIndex(pVal.Row);

            string validValuesString = dt.GetValueAsString(DataTable.Advanced.Columns.ValidValuesString, row);

            if (!String.IsNullOrEmpty(validValuesString))
            {
                // Example: "Yes||No" gives {Yes: Yes, No: No}, because RemoveEmptyEntries drops
                // the empty piece. Enum names are unique, so strings written by
                // PopulateAdvancedGrid never give ToDictionary duplicate keys.
                Dictionary<string, string> validValues =
                        validValuesString
                            .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                            .ToDictionary(x => x, y => y);

                ChooseValidValueForm.OpenForm(eventForm.UniqueID, DataTable.Advanced.Uid, DataTable.Advanced.Columns.Value, DataTable.Advanced.Columns.Change, row, validValues);
            }
        }

        /// <summary>
        /// Keeps the Change flag in step with the Value cell. Any non-empty text marks the UDF row
        /// "Y" and clearing the text sets it back to "N". GetChangedUdfs later collects exactly the
        /// rows flagged "Y".
        /// </summary>
        private static void SetChangedOnUdfGrid(B1Form eventForm, B1ItemEvent pVal)
        {
            B1Grid grid = eventForm.Grids[Grid.Udf];
            B1DataTable dt = grid.DataTable;

            int row = grid.GetDataTableRowIndex(pVal.Row);

            if (String.IsNullOrEmpty(dt.GetValueAsString(DataTable.Udf.Columns.Value, row)))
            {
                dt.SetValue(DataTable.Udf.Columns.Change, row, "N");
            }
            else
            {
                dt.SetValue(DataTable.Udf.Columns.Change, row, "Y");
            }
        }

        /// <summary>
        /// An empty value clears the Change flag. Otherwise the value must match one of the row's
        /// pipe-separated valid values, ignoring case, unless the row has no list or the value
        /// starts with "SQL:". Example: with the list "Yes|No", the entry "no" is accepted and
        /// Change becomes "Y". The entry "Maybe" shows a status-bar error listing the allowed
        /// values and sets BubbleEvent false, which cancels the validate and leaves the Change flag
        /// as it was.
        /// </summary>
        private static void ValidateAndSetChangedOnAdvancedGrid(B1Form eventForm, B1ItemEvent pVal)
        {
            B1Grid grid = eventForm.Grids[Grid.Advanced];
            B1DataTable dt = grid.DataTable;

            int row = grid.GetDataTableRowIndex(pVal.Row);

            string value = dt.GetValueAsString(DataTable.Advanced.Columns.Value, row);

            if (String.IsNullOrEmpty(value))
            {
                dt.SetValue(DataTable.Advanced.Columns.Change, row, "N");
            }
            else
            {
                var validValues = dt.GetValueAsString(DataTable.Advanced.Columns.ValidValuesString, row);
                // StartsWith here is case-sensitive, so only the exact prefix "SQL:" skips the
                // list check. A value such as "sql:..." is still compared against the valid
                // values.
                if (!String.IsNullOrEmpty(validValues) && !value.StartsWith("SQL:")
                    && !validValues.Split('|').Any(x => String.Equals(x, value, StringComparison.OrdinalIgnoreCase)))
                {
                    Notification.StatusbarError(
                        Translation.ValueEnteredIsNotAValidValueForThisFieldErrorMessage,
                        validValues);
                    pVal.BubbleEvent = false;
                }
                else
                {
                    dt.SetValue(DataTable.Advanced.Columns.Change, row, "Y");
                }
            }
        }

        /// <summary>
        /// Uses the same XResults format that DesignForm applies with 0 for the label's first
        /// caption.
        /// </summary>
        private static void DisplaySearchFeedback(B1Form eventForm, int noOfAccounts)
        {
            eventForm.StaticTexts[StaticText.NoOfAccounts].Caption = String.Format(Translation.XResults, noOfAccounts);
        }

        /// <summary>
        /// Does nothing unless a saved condition is selected. After removal, the name and SQL
        /// fields are cleared and the saved-condition combo is rebuilt, so the removed entry
        /// disappears from the list.
        /// </summary>
        private static void DeleteCondition(B1Form eventForm)
        {
            var selectedConditionId = eventForm.UserDatasources[UserDataSource.SavedCondition].ValueAsString;
            if (String.IsNullOrEmpty(selectedConditionId))
                return;

            if (Notification.Prompt(Translation.AreYouSureYouWishToRemoveTheSelectedCondition))
            {
                ConditionController.RemoveCondition(ConditionController.GetCondition(selectedConditionId));

                ClearConditionFields(eventForm);
                ClearAndFillSavedConditions(eventForm);
            }
        }

        /// <summary>
        /// Takes a snapshot of the ticked rows first. With none ticked, it shows a status-bar error
        /// and stops. For one account the prompt uses the singular translation. For more it uses
        /// the counted format; for example, 3 accounts give the plural text with 3 filled in.
        /// </summary>
        private static void ExecuteUpdate(B1Form eventForm)
        {
            List<GlAccountGridObject> selectedAccounts = GetSelectedAccounts(eventForm);
            int count = selectedAccounts.Count;
            if (count > 0)
            {
                string message = count == 1
                    ? Translation.AreYouSureYouWishToUpdateTheSelectedGlAccount
                    : String.Format(Translation.AreYouSureYouWishToUpdateTheSelectedGlAccounts, count);

                if (Notification.Prompt(message))
                {
                    // Settings are read on this thread before the worker starts, so the prompts
                    // raised in GetChangedUdfs appear here and the worker receives fixed lists.
                    GlAccountSettings settings = GetSettings(eventForm);
                    try
                    {
                        var worker = new WorkerClass(eventForm, selectedAccounts, settings);
                        // The update runs on a new thread, so this event handler returns at once
                        // while GlAccountUpdateController works. The catch below covers only
                        // creating and starting the thread. Errors during the update are handled
                        // inside WorkerClass.
                        var thread = new Thread(worker.ExecuteUpdate);
                        thread.Start();
                    }
                    catch (Exception ex)
                    {
                        Notification.MessageBox(string.Format("Unexpected error: {0}", ex));
                    }
                }
            }
            else
            {
                Notification.StatusbarError(Translation.NoItemsSelected);
            }
        }

        /// <summary>
        /// Carries the form, the captured account list and the settings into the background thread.
        /// The fields are set once in the constructor and never reassigned.
        /// </summary>
        private sealed class WorkerClass
        {
            private readonly List<GlAccountGridObject> _selectedAccounts;
            private readonly GlAccountSettings _settings;
            private readonly B1Form _eventForm;

            public WorkerClass(B1Form eventForm, List<GlAccountGridObject> selectedAccounts, GlAccountSettings settings)
            {
                _eventForm = eventForm;
                _selectedAccounts = selectedAccounts;
                _settings = settings;
            }

            /// <summary>
            /// Disables the action controls, runs the update, opens UpdateResultForm with the
            /// results and clears the status bar. Any exception is passed to Addon.ShowError
            /// instead of escaping the thread, where nothing would catch it.
            /// </summary>
            public void ExecuteUpdate()
            {
                try {
                    EnableOrDisableComponents(_eventForm, false);

                    var results = GlAccountUpdateController.UpdateAccounts(_settings, _selectedAccounts);
                    UpdateResultForm.OpenForm(results, "1");

                    Notification.StatusbarClear();
                }
                catch (Exception ex)
                {
                    Addon.ShowError(ex, ErrorSource.External, SendErrorCategory.NotWorking);
                }
                finally
                {
                    // The controls are re-enabled only if the form is still open, because the user
                    // may have closed it while the update ran. In that case its items can no
                    // longer be addressed.
                    if (B1Form.IsFormOpen(_eventForm.UniqueID, false))
                    {
                        EnableOrDisableComponents(_eventForm, true);
                    }
                }
            }

            /// <summary>
            /// Toggles the search, condition, execute and reset-free buttons, the item "2", and the
            /// transactions checkbox. While they are disabled, another run cannot be started from
            /// this form.
            /// </summary>
            private void EnableOrDisableComponents(B1Form eventForm, bool enable)
            {
                eventForm.Buttons[Button.Find].Enabled = enable;
                eventForm.Buttons[Button.SaveCondition].Enabled = enable;
                eventForm.Buttons[Button.DeleteCondition].Enabled = enable;
                eventForm.Buttons[Button.Execute].Enabled = enable;
                eventForm.Buttons["2"].Enabled = enable;
                eventForm.CheckBoxes[CheckBox.UseTransactions].Enabled = enable;
            }
        }

        /// <summary>
        /// Hides row headers and the raw Account column, and shows the formatted number and the
        /// name read-only. The raw number stays in the table because GetSelectedAccounts reads it
        /// for the update. The Select column gets an empty caption and is not made read-only, so
        /// rows can still be ticked.
        /// </summary>
        private static void FormatGlAccountGrid(B1Form eventForm)
        {
            var grid = eventForm.Grids[Grid.GlAccount];
            grid.RowHeaders.Width = 0;

            var columnSelect = grid.CheckBoxColumns[DataTable.GlAccount.Columns.Select];
            columnSelect.TitleObject.Caption = String.Empty;
            columnSelect.TitleObject.Sortable = true;

            var columnNumber = grid.EditTextColumns[DataTable.GlAccount.Columns.AccountFormatted];
            columnNumber.Editable = false;
            columnNumber.TitleObject.Caption = Translation.GlAccount;
            columnNumber.TitleObject.Sortable = true;
            columnNumber.LinkedObjectType = "1";

            var columnAcc = grid.EditTextColumns[DataTable.GlAccount.Columns.Account];
            columnAcc.Editable = false;
            columnAcc.Visible = false;

            var columnName = grid.EditTextColumns[DataTable.GlAccount.Columns.Name];
            columnName.Editable = false;
            columnName.TitleObject.Caption = Translation.Name;
            columnName.TitleObject.Sortable = true;

            grid.AutoResizeColumns();
        }

        /// <summary>
        /// Rebuilds the level list for one drawer. The combo is cleared, the drawer's levels are
        /// fetched, and an entry with an empty key and the All caption is put first. Choosing that
        /// empty entry makes FindAccount fall back to the drawer itself.
        /// </summary>
        private static void PopulateLevelComboBox(B1Form eventForm, string drawer)
        {
            eventForm.ComboBoxes[ComboBox.Level].Clear();
            B1ComboBox comboLevel = eventForm.ComboBoxes[ComboBox.Level];

            var levels = GlAccountLevelController.GetLevels(drawer);
            ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(string.Empty, SboTranslation.All), ref levels);
            comboLevel.SetValidValues(levels);
        }

        /// <summary>
        /// OpenForm selects the first entry of this list right after this call.
        /// </summary>
        private static void PopulateAcccountDrawer(B1Form eventForm)
        {
            eventForm.ComboBoxes[ComboBox.Drawer].SetValidValues(GlAccountDrawerController.GetDrawers());
        }

        /// <summary>
        /// Reduces drawer and level to one levelValue for the search. Examples: drawer D with no
        /// level gives D; level L gives L; a level reading "all" in any letter case gives D; no
        /// drawer and no level leaves the value empty. The Level combo's own All entry has an empty
        /// key, so it goes through the first branch.
        /// </summary>
        private static void FindAccount(B1Form eventForm)
        {
            string drawer = eventForm.ComboBoxes[ComboBox.Drawer].GetDataSourceValueAsString();
            string level = eventForm.ComboBoxes[ComboBox.Level].GetDataSourceValueAsString();
            string levelValue = "";

            if (!String.IsNullOrEmpty(drawer) && String.IsNullOrEmpty(level))
            {
                levelValue = drawer;
            }
            else if (!String.IsNullOrEmpty(level) && level.ToUpperInvariant() != "ALL")
            {
                levelValue = level;
            }
            else if (!String.IsNullOrEmpty(level) && level.ToUpperInvariant() == "ALL") {
                levelValue = drawer;
            }

            // The condition SQL is read from the edit text's data source and passed unchanged to
            // the search controller. Which query the controller uses depends on
            // Addon.IsHanaConnection below.
            string sql = eventForm.EditTexts[EditText.ConditionSql].GetDataSourceValueAsString();

            int noOfAccounts = 0;
            // Any exception from either search, such as an invalid condition, is shown in a
            // message box together with its message. noOfAccounts then stays 0,
            // PopulateAccountGrid is not reached, and the results label reports 0.
            try
            {
                List<GlAccountGridObject> accountItems;
                if (Addon.IsHanaConnection)
                {
                    accountItems =
                        GlAccountSearchController.SearchGlAccountsByLevelForHana(
                            levelValue, sql);
                }
                else {
                    accountItems =
                        GlAccountSearchController.SearchGlAccountsByLevel(
                            levelValue, sql);
                }

                noOfAccounts = PopulateAccountGrid(eventForm, accountItems);
            }
            catch (Exception ex)
            {
                Notification.MessageBox(Translation.AnErrorWasFoundInTheConditionSqlPleaseCorrectIt + System.Environment.NewLine + ex.Message);
            }

            DisplaySearchFeedback(eventForm, noOfAccounts);
        }

        /// <summary>
        /// Replaces the table's rows with one row per search result and ticks every row, so Execute
        /// would update all the accounts found unless the user unticks some. Returns the count for
        /// the results label. An empty list leaves the table with no rows.
        /// </summary>
        private static int PopulateAccountGrid(B1Form eventForm, List<GlAccountGridObject> accountItems)
        {
            eventForm.Freeze();
            int count = accountItems.Count;
            B1DataTable dt = eventForm.DataTables[DataTable.GlAccount.Uid];
            dt.Rows.Clear();
            // Rows are added in one call after the clear, so index i in the loop below addresses
            // the row for the i-th result.
            dt.Rows.Add(count);
            int i = 0;
            foreach (var item in accountItems)
            {
                dt.SetValue(DataTable.GlAccount.Columns.Select, i, true);
                dt.SetValue(DataTable.GlAccount.Columns.Account, i, item.Number);
                dt.SetValue(DataTable.GlAccount.Columns.AccountFormatted, i, item.NumberFormatted);
                dt.SetValue(DataTable.GlAccount.Columns.Name, i, item.Name);
                i++;
            }

            eventForm.Grids[Grid.GlAccount].AutoResizeColumns();
            eventForm.UnFreeze();
            return count;
        }

        /// <summary>
        /// Public and static. It clears the category combo and refills it with the categories for
        /// the given source through Module.PopulateComboBoxAsInteger. The finally block unfreezes
        /// the form even if fetching the categories throws.
        /// </summary>
        public static void PopulateCategoryComboBox(B1Form eventForm, string source)
        {
            try
            {
                eventForm.Freeze();
                eventForm.ComboBoxes[ComboBox.Category].Clear();
                var categories = ValidValuesHelper.Common.GetGlAccountCategoryAsValidValues(source);
                Module
                    .PopulateComboBoxAsInteger(eventForm,
                                               ComboBox.Category,
                                               categories,
                                               true);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Hides the metadata columns, which GetChangedUdfs needs to rebuild each Udf object but
        /// the user does not edit. The Change flag, alias, value and description stay visible, and
        /// of those the alias and description are made read-only.
        /// </summary>
        private static void FormatUdfGrid(B1Form eventForm)
        {
            var grid = eventForm.Grids[Grid.Udf];

            var childControls = grid.Columns;
            // hide columns
            childControls[DataTable.Udf.Columns.Table].Visible = false;
            childControls[DataTable.Udf.Columns.EditType].Visible = false;
            childControls[DataTable.Udf.Columns.Id].Visible = false;
            childControls[DataTable.Udf.Columns.LinkedTable].Visible = false;

            childControls[DataTable.Udf.Columns.SizeId].Visible = false;
            childControls[DataTable.Udf.Columns.Type].Visible = false;

            grid.CheckBoxColumns[DataTable.Udf.Columns.Change].TitleObject.Caption = Translation.Change;

            var columnNumber = grid.EditTextColumns[DataTable.Udf.Columns.Alias];
            columnNumber.TitleObject.Caption = SboTranslation.Udf;
            columnNumber.TitleObject.Sortable = true;
            columnNumber.Editable = false;

            var columnValue = grid.EditTextColumns[DataTable.Udf.Columns.Value];
            columnValue.TitleObject.Caption = SboTranslation.Value;
            columnValue.TitleObject.Sortable = true;

            var columnDescription = grid.EditTextColumns[DataTable.Udf.Columns.Description];
            columnDescription.TitleObject.Caption = SboTranslation.Description;
            columnDescription.TitleObject.Sortable = true;
            columnDescription.Editable = false;

            grid.AutoResizeColumns();
        }

        /// <summary>
        /// Adds one row per UDF of the OACT table. Each row gets the UDF's metadata in hidden
        /// columns, Change set to "N" and an empty value. The rows are added to whatever the table
        /// already holds, without clearing it first.
        /// </summary>
        private static void PopulateUdfGrid(B1Form eventForm)
        {
            List<UdfHelper.Udf> udfs = UdfHelper.GetUdfsFromTable("OACT");

            B1DataTable dt = eventForm.DataTables[DataTable.Udf.Uid];
            dt.Rows.Add(udfs.Count);

            for (int i = 0; i < udfs.Count; i++)
            {
                dt.SetValue(DataTable.Udf.Columns.Table, i, udfs[i].Table);
                dt.SetValue(DataTable.Udf.Columns.Alias, i, udfs[i].Alias);
                dt.SetValue(DataTable.Udf.Columns.EditType, i, udfs[i].EditType);
                dt.SetValue(DataTable.Udf.Columns.Id, i, udfs[i].FieldId);
                dt.SetValue(DataTable.Udf.Columns.LinkedTable, i, udfs[i].LinkedTable);
                dt.SetValue(DataTable.Udf.Columns.Description, i, udfs[i].Description);
                dt.SetValue(DataTable.Udf.Columns.SizeId, i, udfs[i].SizeId);
                dt.SetValue(DataTable.Udf.Columns.Type, i, udfs[i].Type);
                dt.SetValue(DataTable.Udf.Columns.Change, i, "N");
                dt.SetValue(DataTable.Udf.Columns.Value, i, string.Empty);
            }

            // Formatting runs after the rows exist, and its hidden columns are exactly the
            // metadata written above.
            FormatUdfGrid(eventForm);
        }

        /// <summary>
        /// Titles and sizes the advanced columns. The Description column is captioned as the type
        /// because PopulateAdvancedGrid writes type hints there. The valid-values column is hidden
        /// because it only feeds validation and the pick list.
        /// </summary>
        private static void FormatAdvancedGrid(B1Form eventForm)
        {
            var grid = eventForm.Grids[Grid.Advanced];

            var columnChecked = grid.CheckBoxColumns[DataTable.Advanced.Columns.Change];
            columnChecked.TitleObject.Sortable = true;
            columnChecked.TitleObject.Caption = Translation.Change;
            columnChecked.Width = 50;

            var columnProperty = grid.Columns[DataTable.Advanced.Columns.Property];
            columnProperty.TitleObject.Sortable = true;
            columnProperty.TitleObject.Caption = Translation.Property;
            columnProperty.Editable = false;
            columnProperty.Width = 145;

            var columnValue = grid.Columns[DataTable.Advanced.Columns.Value];
            columnValue.TitleObject.Sortable = true;
            columnValue.TitleObject.Caption = SboTranslation.Value;
            columnValue.Width = 195;

            var columnDescription = grid.Columns[DataTable.Advanced.Columns.Description];
            columnDescription.TitleObject.Sortable = true;
            columnDescription.Editable = false;
            columnDescription.TitleObject.Caption = SboTranslation.Type;
            columnDescription.Width = 95;

            var columnValidValues = grid.Columns[DataTable.Advanced.Columns.ValidValuesString];
            columnValidValues.Visible = false;
        }

        /// <summary>
        /// Lists every settable property of the IChartOfAccounts interface by reflecting its set_
        /// accessor methods, sorted by name, with one row per method. The property name is the
        /// method name minus its first four characters, so a method named set_Abc becomes the row
        /// Abc. GetChangedAdvancedProperties later returns these names together with the typed
        /// values.
        /// </summary>
        private static void PopulateAdvancedGrid(B1Form eventForm)
        {
            B1DataTable dt = eventForm.DataTables[DataTable.Advanced.Uid];
            MethodInfo[] methods = typeof(IChartOfAccounts).GetMethods().Where(x => x.Name.StartsWith("set_"))
                            .OrderBy(x => x.Name)
                            .ToArray();

            dt.Rows.Add(methods.Length);
            int i = 0;
            foreach (var method in methods)
            {
                dt.SetValue(DataTable.Advanced.Columns.Change, i, "N");
                dt.SetValue(DataTable.Advanced.Columns.Property, i, method.Name.Remove(0, 4));

                var parameters = method.GetParameters();
                // Only single-parameter setters get a type hint. Setters with any other parameter
                // count keep an empty description and no valid-values string.
                if (parameters.Length == 1)
                {
                    Type paramType = parameters[0].ParameterType;
                    if (paramType.IsEnum)
                    {
                        // Enum setters store their member names joined by "|". ChooseValue and
                        // ValidateAndSetChangedOnAdvancedGrid read that string back as the allowed
                        // values.
                        dt.SetValue(DataTable.Advanced.Columns.ValidValuesString, i, string.Join("|", Enum.GetNames(paramType)));
                        dt.SetValue(DataTable.Advanced.Columns.Description, i, "Dbl. click to choose");
                    }
                    else if (paramType == typeof(Int32))
                    {
                        dt.SetValue(DataTable.Advanced.Columns.Description, i, "Integer");
                    }
                    else if (paramType == typeof(Double))
                    {
                        // The descriptions are hints shown to the user only. The value typed in
                        // stays text and is not converted here.
                        dt.SetValue(DataTable.Advanced.Columns.Description, i, "Double (x.xx)");
                    }
                    else if (paramType == typeof(DateTime))
                    {
                        dt.SetValue(DataTable.Advanced.Columns.Description, i, "Date (yyyy-MM-dd)");
                    }
                    else
                    {
                        dt.SetValue(DataTable.Advanced.Columns.Description, i, "String");
                    }
                }
                // i advances once per method, so row i always matches the i-th sorted setter,
                // whether or not it received a hint.
                i++;
            }

            FormatAdvancedGrid(eventForm);
        }

        /// <summary>
        /// Reads the five parts of the update request from the form. GetChangedUdfs may prompt the
        /// user, and ExecuteUpdate calls this before the worker thread starts.
        /// </summary>
        public static GlAccountSettings GetSettings(B1Form eventForm)
        {
            var header = GetHeaderSettings(eventForm);
            var details = GetDetailsSettings(eventForm);
            var udfs = GetChangedUdfs(eventForm);
            SettingsAdvanced advanced = GetChangedAdvancedProperties(eventForm);
            bool useTransactions = eventForm.UserDatasources[UserDataSource.UseTransactions].ValueAsBoolean;

            return new GlAccountSettings(header, details, advanced, udfs, useTransactions);
        }

        /// <summary>
        /// Passes the category source, category and budget relevance exactly as they sit in the
        /// data sources. After a reset they hold the values ResetDetailsSettings wrote.
        /// </summary>
        private static GlAccountSettingsDetails GetDetailsSettings(B1Form eventForm)
        {
            return new GlAccountSettingsDetails(eventForm.UserDatasources[UserDataSource.CategorySource].ValueAsString,
                                                eventForm.UserDatasources[UserDataSource.Category].ValueAsInteger,
                                                eventForm.UserDatasources[UserDataSource.RelevantToBudget].ValueAsInteger);
        }

        /// <summary>
        /// Header values come straight from the user data sources. After ResetHeaderSettings they
        /// carry -999 for confidential and account type and "X" for the project and the five
        /// dimensions, and GlAccountSettingsHeader receives them unchanged.
        /// </summary>
        private static GlAccountSettingsHeader GetHeaderSettings(B1Form eventForm)
        {
            return new GlAccountSettingsHeader(eventForm.UserDatasources[UserDataSource.Confidential].ValueAsInteger,
                                               eventForm.UserDatasources[UserDataSource.AccountType].ValueAsInteger,
                                               eventForm.UserDatasources[UserDataSource.Project].ValueAsString,
                                               eventForm.UserDatasources[UserDataSource.Dimension1].ValueAsString,
                                               eventForm.UserDatasources[UserDataSource.Dimension2].ValueAsString,
                                               eventForm.UserDatasources[UserDataSource.Dimension3].ValueAsString,
                                               eventForm.UserDatasources[UserDataSource.Dimension4].ValueAsString,
                                               eventForm.UserDatasources[UserDataSource.Dimension5].ValueAsString);
        }

        /// <summary>
        /// Collects each advanced row whose Change flag is set as a pair of property name and raw
        /// text value. An empty value can be included if the Change box was ticked by hand.
        /// </summary>
        private static SettingsAdvanced GetChangedAdvancedProperties(B1Form eventForm)
        {
            var changed = new List<AdvancedProperty>();
            var dt = eventForm.DataTables[DataTable.Advanced.Uid];

            int rows = dt.Rows.Count;
            for (int i = 0; i < rows; i++)
            {
                if (dt.GetValueAsBoolean(DataTable.Advanced.Columns.Change, i))
                {
                    var property = dt.GetValueAsString(DataTable.Advanced.Columns.Property, i);
                    var value = dt.GetValueAsString(DataTable.Advanced.Columns.Value, i);

                    changed.Add(new AdvancedProperty(property, value));
                }
            }
            return new SettingsAdvanced(changed);
        }

        /// <summary>
        /// First gathers every UDF row flagged Change, rebuilding a Udf from the hidden metadata
        /// columns plus the typed value. Then each one is checked against its UDF's valid values,
        /// and a list whose keys lack the value triggers a prompt. Example: with a list of keys A
        /// and B, the value C prompts. A UDF with no valid values never prompts.
        /// </summary>
        private static ManagerSettingsUdf GetChangedUdfs(B1Form eventForm)
        {
            var changed = new List<UdfHelper.Udf>();
            var dt = eventForm.DataTables[DataTable.Udf.Uid];

            int rows = dt.Rows.Count;
            for (int i = 0; i < rows; i++)
            {
                if (dt.GetValueAsBoolean(DataTable.Udf.Columns.Change, i))
                {
                    string table = dt.GetValueAsString(DataTable.Udf.Columns.Table, i);
                    int id = dt.GetValueAsInteger(DataTable.Udf.Columns.Id, i);
                    string alias = dt.GetValueAsString(DataTable.Udf.Columns.Alias, i);
                    string description = dt.GetValueAsString(DataTable.Udf.Columns.Description, i);
                    string type = dt.GetValueAsString(DataTable.Udf.Columns.Type, i);
                    string editType = dt.GetValueAsString(DataTable.Udf.Columns.EditType, i);
                    int sizeId = dt.GetValueAsInteger(DataTable.Udf.Columns.SizeId, i);
                    string linkedTable = dt.GetValueAsString(DataTable.Udf.Columns.LinkedTable, i);
                    string value = dt.GetValueAsString(DataTable.Udf.Columns.Value, i);

                    changed.Add(new UdfHelper.Udf(table, id, alias, description, type, editType, sizeId,
                                        linkedTable, true, value, string.Empty));
                }
            }

            // The loop walks a copy made by ToList because changed may lose items inside the loop,
            // and removing from a List while enumerating that same List throws.
            foreach (var udf in changed.ToList())
            {
                var validValues = UdfHelper.GetValidValuesFromUdf(udf.Table, udf.Alias);
                bool hasIssueWithValidValue = validValues.Count != 0 && !validValues.ContainsKey(udf.Value);
                if (hasIssueWithValidValue)
                {
                    // Declining the prompt leaves this UDF out of the returned settings. The
                    // remaining UDFs are still checked.
                    bool shouldContinue = Notification
                        .Prompt(string.Format(Translation
                            .SettingTheValueOfUdfToMayGiveIssuesAsItIsNotAValidValueContinueAnyway, udf.Alias, udf.Value));
                    if (!shouldContinue)
                        changed.Remove(udf);
                }
            }
            ManagerSettingsUdf udfs = new ManagerSettingsUdf(changed);
            return udfs;
        }

        /// <summary>
        /// Returns one GlAccountGridObject per ticked row, in table order, holding the raw account,
        /// the formatted number and the name. An empty table or no ticks gives an empty list, which
        /// ExecuteUpdate reports as nothing selected.
        /// </summary>
        public static List<GlAccountGridObject> GetSelectedAccounts(B1Form eventForm)
        {
            List<GlAccountGridObject> selectedAccounts = new List<GlAccountGridObject>();
            var gridRows = eventForm.DataTables[DataTable.GlAccount.Uid].Rows;

            foreach (B1DataRow row in gridRows)
            {
                if (row.GetValueAsBoolean(DataTable.GlAccount.Columns.Select))
                {
                    var account = row.GetValueAsString(DataTable.GlAccount.Columns.Account);
                    var accountNumber = row.GetValueAsString(DataTable.GlAccount.Columns.AccountFormatted);
                    var accountName = row.GetValueAsString(DataTable.GlAccount.Columns.Name);

                    selectedAccounts.Add(new GlAccountGridObject(account, accountNumber, accountName));
                }
            }
            return selectedAccounts;
        }

        /// <summary>
        /// Adds an entry with an empty key, captioned with the RemoveValue text in brackets, unless
        /// such a key already exists. Calling it twice therefore adds no duplicate. The dictionary
        /// passed in is itself modified and then returned.
        /// </summary>
        private static Dictionary<string, string> AddRemoveValueToValidValues(Dictionary<string, string> validValues)
        {
            if (!validValues.ContainsKey(string.Empty))
            {
                validValues.Add(string.Empty, String.Format("[{0}]", Translation.RemoveValue));
            }
            return validValues;
        }

        /// <summary>
        /// Requires both SQL and a name, and warns and returns if either is missing. If the typed
        /// name equals the selected saved condition's description, ignoring case, that condition is
        /// overwritten with the new SQL. Any other name inserts a new condition with a null id into
        /// the condition user table. Example: with "Assets" selected, typing "ASSETS" updates it,
        /// while typing "Assets 2" adds a new entry. Both paths end by clearing the fields and
        /// refilling the list.
        /// </summary>
        private static void AddOrUpdateCondition(B1Form eventForm)
        {
            var sqlCondition = eventForm.UserDatasources[UserDataSource.ConditionSql].ValueAsString;
            var conditionName = eventForm.UserDatasources[UserDataSource.ConditionName].ValueAsString;
            var selectedConditionId = eventForm.UserDatasources[UserDataSource.SavedCondition].ValueAsString;
            var selectedConditionName = eventForm.ComboBoxes[ComboBox.SavedConditions].SelectedDescription;

            if (String.IsNullOrEmpty(sqlCondition))
            {
                Notification.StatusbarWarning(Translation.NoSQLEntered);
                return;
            }

            if (String.IsNullOrEmpty(conditionName))
            {
                Notification.StatusbarWarning(Translation.NoNameEntered);
                return;
            }

            // The update keeps selectedConditionName, so a change of letter case alone in the
            // typed name is not stored.
            if (conditionName.ToUpperInvariant() == selectedConditionName.ToUpperInvariant())
            {
                ConditionController.UpdateCondition(
                    new Condition(selectedConditionId,
                                  selectedConditionName,
                                  "1",
                                  sqlCondition));
                Notification.StatusbarSuccess(Translation.ConditionUpdated);
                ClearConditionFields(eventForm);
                return;
            }

            // The third argument "1" is the same value ClearAndFillSavedConditions filters on, so
            // a condition added here appears in this form's saved-condition list.
            var newCondition = new Condition(null, conditionName, "1", sqlCondition);
            var tableToSaveTo = new B1UserTable("BOY_81_CONDITION");
            ConditionController.AddCondition(ref tableToSaveTo, newCondition);

            Notification.StatusbarSuccess(Translation.ConditionAdded);
            ClearConditionFields(eventForm);
        }

        /// <summary>
        /// Refills the saved-condition combo first, then blanks the name and SQL fields bound to
        /// it.
        /// </summary>
        public static void ClearConditionFields(B1Form eventForm)
        {
            ClearAndFillSavedConditions(eventForm);

            eventForm.UserDatasources[UserDataSource.ConditionSql].ValueAsString = String.Empty;
            eventForm.UserDatasources[UserDataSource.ConditionName].ValueAsString = String.Empty;
        }

        /// <summary>
        /// Clears the combo before adding values, so repeated calls do not stack entries.
        /// </summary>
        private static void ClearAndFillSavedConditions(B1Form eventForm)
        {
            eventForm.ComboBoxes[ComboBox.SavedConditions].Clear();
            eventForm.ComboBoxes[ComboBox.SavedConditions]
                .SetValidValues(ConditionController.GetConditionsAsValidValues("1"));
        }

        /// <summary>
        /// Resets header, details, UDF and advanced settings plus the transactions checkbox inside
        /// one freeze. The search grid, drawer, level and condition fields are left as they are.
        /// </summary>
        private static void ResetAllSelectedSettings(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                ResetHeaderSettings(eventForm);

                ResetDetailsSettings(eventForm);

                ResetUdfSettings(eventForm);

                ResetAdvancedSettings(eventForm);

                // reset USE TRANSACTIONS
                eventForm.CheckBoxes[CheckBox.UseTransactions].SetDatasourceValue("N");
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Combos bound to numeric data sources get -999 and those bound to text sources get "X".
        /// GetHeaderSettings then reads these values back.
        /// </summary>
        private static void ResetHeaderSettings(B1Form eventForm)
        {
            var headerCC = eventForm.ComboBoxes;

            // reset CONFIDENTIAL
            headerCC[ComboBox.Confidential].SetDatasourceValue(-999);

            // reset ACCOUNT TYPE
            headerCC[ComboBox.AccountType].SetDatasourceValue(-999);

            // reset PROJECT
            headerCC[ComboBox.Project].SetDatasourceValue("X");

            // reset DIMENSIONS
            headerCC[ComboBox.Dimension1].SetDatasourceValue("X");
            headerCC[ComboBox.Dimension2].SetDatasourceValue("X");
            headerCC[ComboBox.Dimension3].SetDatasourceValue("X");
            headerCC[ComboBox.Dimension4].SetDatasourceValue("X");
            headerCC[ComboBox.Dimension5].SetDatasourceValue("X");
        }

        /// <summary>
        /// Empties the category source and sets category and budget relevance to -999. The category
        /// list itself is left as it is.
        /// </summary>
        private static void ResetDetailsSettings(B1Form eventForm)
        {
            var detailsCC = eventForm.ComboBoxes;

            // reset CATEGORY (SOURCE)
            detailsCC[ComboBox.CategorySource].SetDatasourceValue(String.Empty);

            // reset CATEGORY
            detailsCC[ComboBox.Category].SetDatasourceValue(-999);

            // reset RELEVANT TO BUDGET
            detailsCC[ComboBox.RelevantToBudget].SetDatasourceValue(-999);
        }

        /// <summary>
        /// Clears every advanced row's value and Change flag, and leaves the property names and
        /// valid-values strings in place for the next edit.
        /// </summary>
        private static void ResetAdvancedSettings(B1Form eventForm)
        {
            var advancedDt = eventForm.DataTables[DataTable.Advanced.Uid];

            // reset ADVANCED
            int rowsValue = advancedDt.Rows.Count;
            for (int i = 0; i < rowsValue; i++)
            {
                advancedDt.SetValue(DataTable.Advanced.Columns.Change, i, "N");
                advancedDt.SetValue(DataTable.Advanced.Columns.Value, i, string.Empty);
            }
        }

        /// <summary>
        /// Clears every UDF row's value and Change flag, and keeps the hidden metadata that
        /// GetChangedUdfs needs.
        /// </summary>
        private static void ResetUdfSettings(B1Form eventForm)
        {
            var udfDt = eventForm.DataTables[DataTable.Udf.Uid];

            // reset UDF
            int rowsUdf = udfDt.Rows.Count;
            for (int i = 0; i < rowsUdf; i++)
            {
                udfDt.SetValue(DataTable.Udf.Columns.Change, i, "N");
                udfDt.SetValue(DataTable.Udf.Columns.Value, i, string.Empty);
            }
        }

        /// <summary>
        /// Designs or loads the form, then fills every combo and grid while frozen. The drawer list
        /// is filled before index 0 is selected. The category combo is set up as an integer combo
        /// with no values before PopulateCategoryComboBox fills it for source "X". The grids are
        /// filled only after DesignForm or the loaded XML has provided their data tables. The
        /// finally block unfreezes the form even if a step throws.
        /// </summary>
        private static void OpenForm()
        {
            B1Form eventForm = DesignForm();
            try
            {
                eventForm.Freeze();
                // configure Drawer combobox
                eventForm.ComboBoxes[ComboBox.Drawer].ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;
                PopulateAcccountDrawer(eventForm);
                // The level combo gets values only through the Drawer branch of EventItem, not
                // here.
                eventForm.ComboBoxes[ComboBox.Drawer].SelectByIndex(0);

                // configure Saved Conditions combobox
                eventForm.ComboBoxes[ComboBox.SavedConditions].ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;
                ClearAndFillSavedConditions(eventForm);

                // configure Header combobox
                Module.PopulateComboBoxSpecialIgnoreYesNo(eventForm, ComboBox.Confidential);
                // Each dimension combo receives that dimension's distribution rules plus the empty
                // entry from AddRemoveValueToValidValues, and so does the project combo.
                Module.PopulateComboBoxAsInteger(eventForm, ComboBox.AccountType,
                                                 GlAccountTypeController.ValidValues(),
                                                 true);
                Module.PopulateComboBoxAsString(eventForm,
                                                ComboBox.Project,
                                                AddRemoveValueToValidValues(ValidValuesHelper.Common.Projects),
                                                false);
                Module.PopulateComboBoxAsString(eventForm,
                                                ComboBox.Dimension1,
                                                AddRemoveValueToValidValues(ValidValuesHelper.Common.GetDistributionRuleForDimension(1)),
                                                false);
                Module.PopulateComboBoxAsString(eventForm,
                                                ComboBox.Dimension2,
                                                AddRemoveValueToValidValues(ValidValuesHelper.Common.GetDistributionRuleForDimension(2)),
                                                false);
                Module.PopulateComboBoxAsString(eventForm,
                                                ComboBox.Dimension3,
                                                AddRemoveValueToValidValues(ValidValuesHelper.Common.GetDistributionRuleForDimension(3)),
                                                false);
                Module.PopulateComboBoxAsString(eventForm,
                                                ComboBox.Dimension4,
                                                AddRemoveValueToValidValues(ValidValuesHelper.Common.GetDistributionRuleForDimension(4)),
                                                false);
                Module.PopulateComboBoxAsString(eventForm,
                                                ComboBox.Dimension5,
                                                AddRemoveValueToValidValues(ValidValuesHelper.Common.GetDistributionRuleForDimension(5)),
                                                false);

                // configure Details combobox
                eventForm.ComboBoxes[ComboBox.CategorySource]
                    .SetValidValues(ValidValuesHelper.Common.GetGlAccountCategorySourceAsValidValues(true), true);
                eventForm.ComboBoxes[ComboBox.CategorySource].ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;
                Module.PopulateComboBoxAsInteger(eventForm,
                                                 ComboBox.Category,
                                                 new Dictionary<string, string>(),
                                                 true);
                PopulateCategoryComboBox(eventForm, "X");
                Module.PopulateComboBoxSpecialIgnoreYesNo(eventForm, ComboBox.RelevantToBudget);

                // The UDF and advanced grids are filled here and format themselves afterwards. The
                // account grid is only formatted here, because its rows come from FindAccount.
                PopulateUdfGrid(eventForm);
                FormatGlAccountGrid(eventForm);
                PopulateAdvancedGrid(eventForm);

                ((B1Item)eventForm.Folders[Folder.FolderPrefix + "_" + 1.ToString(System.Globalization.CultureInfo.InvariantCulture)])
                    .Click();
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Uses the form loaded by GetFromXml when one is returned. Otherwise it builds the tables,
        /// data sources, items and layout in code and saves the result with SaveToXML so later
        /// calls can load it. Every item id comes from the nested id structs that the handlers use
        /// to find the same items.
        /// </summary>
        private static B1Form DesignForm()
        {
            B1Form eventForm = B1Form.GetFromXml(FormType);
            if (eventForm == null)
            {
                // Create the form
                eventForm = new B1Form(Translation.GlAccountDataManager, FormType,
                                       SAPbouiCOM.BoFormBorderStyle.fbs_Fixed, 1000, 540);

                // Datatable
                B1DataTable glAccountDt = eventForm.DataTables.Add(DataTable.GlAccount.Uid);
                // The column ids here must match those used by the populate, format, read and
                // reset methods. Select is a one-character column that GetSelectedAccounts reads
                // back with GetValueAsBoolean.
                glAccountDt.Columns.Add(DataTable.GlAccount.Columns.Select, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 1);
                glAccountDt.Columns.Add(DataTable.GlAccount.Columns.AccountFormatted, SAPbouiCOM.BoFieldsType.ft_Text, 254);
                glAccountDt.Columns.Add(DataTable.GlAccount.Columns.Account, SAPbouiCOM.BoFieldsType.ft_Text, 254);
                glAccountDt.Columns.Add(DataTable.GlAccount.Columns.Name, SAPbouiCOM.BoFieldsType.ft_Text, 254);
                var glGrid = eventForm.Grids.Add(Grid.GlAccount, glAccountDt, 0, 350, 420,
                                                 SAPbouiCOM.BoMatrixSelect.ms_NotSupported);

                B1DataTable udfDt = eventForm.DataTables.Add(DataTable.Udf.Uid);
                udfDt.Columns.Add(DataTable.Udf.Columns.Alias, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 20);
                udfDt.Columns.Add(DataTable.Udf.Columns.Description, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 100);
                udfDt.Columns.Add(DataTable.Udf.Columns.Change, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 1);
                udfDt.Columns.Add(DataTable.Udf.Columns.Value, SAPbouiCOM.BoFieldsType.ft_Text, 254);
                udfDt.Columns.Add(DataTable.Udf.Columns.Table, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 20);
                udfDt.Columns.Add(DataTable.Udf.Columns.EditType, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 20);
                udfDt.Columns.Add(DataTable.Udf.Columns.Id, SAPbouiCOM.BoFieldsType.ft_Integer, 11);
                udfDt.Columns.Add(DataTable.Udf.Columns.LinkedTable, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 20);
                udfDt.Columns.Add(DataTable.Udf.Columns.SizeId, SAPbouiCOM.BoFieldsType.ft_Integer, 11);
                udfDt.Columns.Add(DataTable.Udf.Columns.Type, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 20);
                // The UDF and advanced grids are added to folder panes, so each shows only while
                // its folder is active. The account grid belongs to the form body.
                var udfGrid = eventForm.Grids.AddToPane(PaneLevel.Udf, Grid.Udf, udfDt, 525,
                                                        420 - 60, SAPbouiCOM.BoMatrixSelect.ms_None);

                B1DataTable advancedDt = eventForm.DataTables.Add(DataTable.Advanced.Uid);
                advancedDt.Columns.Add(DataTable.Advanced.Columns.Change, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 1);
                advancedDt.Columns.Add(DataTable.Advanced.Columns.Property, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 254);
                advancedDt.Columns.Add(DataTable.Advanced.Columns.Description, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 254);
                advancedDt.Columns.Add(DataTable.Advanced.Columns.Value, SAPbouiCOM.BoFieldsType.ft_Text, 254);
                advancedDt.Columns.Add(DataTable.Advanced.Columns.ValidValuesString,
                                       SAPbouiCOM.BoFieldsType.ft_Text, 254);
                var advancedGrid = eventForm.Grids.AddToPane(PaneLevel.Advanced, Grid.Advanced,
                                                             advancedDt, 525, 360, SAPbouiCOM.BoMatrixSelect.ms_None);

                // User Datasource
                eventForm.UserDatasources.Add(UserDataSource.Drawer, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 30);
                eventForm.UserDatasources.Add(UserDataSource.SavedCondition, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 30);
                eventForm.UserDatasources.Add(UserDataSource.ConditionName, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 50);
                eventForm.UserDatasources.Add(UserDataSource.ConditionSql, SAPbouiCOM.BoDataType.dt_LONG_TEXT);
                eventForm.UserDatasources.Add(UserDataSource.Level, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 30);

                eventForm.UserDatasources.Add(UserDataSource.Confidential, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
                eventForm.UserDatasources.Add(UserDataSource.AccountType, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
                eventForm.UserDatasources.Add(UserDataSource.Project, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 30);
                eventForm.UserDatasources.Add(UserDataSource.Dimension1, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 8);
                eventForm.UserDatasources.Add(UserDataSource.Dimension2, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 8);
                eventForm.UserDatasources.Add(UserDataSource.Dimension3, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 8);
                eventForm.UserDatasources.Add(UserDataSource.Dimension4, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 8);
                eventForm.UserDatasources.Add(UserDataSource.Dimension5, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 8);

                eventForm.UserDatasources.Add(UserDataSource.Category, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 50);
                eventForm.UserDatasources.Add(UserDataSource.CategorySource, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 50);
                eventForm.UserDatasources.Add(UserDataSource.RelevantToBudget, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
                eventForm.UserDatasources.Add(UserDataSource.UseTransactions, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);

                B1StaticText lblDrawer = eventForm.StaticTexts.Add(StaticText.Drawer, Translation.Drawer);
                B1StaticText lblSavedConditions = eventForm.StaticTexts.Add(StaticText.SavedConditions, Translation.SavedConditions);
                B1StaticText lblLevel = eventForm.StaticTexts.Add(StaticText.Level, Translation.Level);
                B1StaticText lblConditionSql = eventForm.StaticTexts.Add(StaticText.ConditionSql, Translation.ConditionSql);
                B1StaticText lblNoOfAccounts = eventForm.StaticTexts.Add(StaticText.NoOfAccounts, String.Format(Translation.XResults, 0), 200);

                B1StaticText lblConfidential = eventForm.StaticTexts.AddToPane(PaneLevel.Header, StaticText.Confidential, Translation.Confidential, 200);
                B1StaticText lblAccountType = eventForm.StaticTexts.AddToPane(PaneLevel.Header, StaticText.AccountType, Translation.AccountType, 200);
                B1StaticText lblProject = eventForm.StaticTexts.AddToPane(PaneLevel.Header, StaticText.Project, Translation.Project, 200);
                B1StaticText lblDimension1 = eventForm.StaticTexts.AddToPane(PaneLevel.Header, StaticText.Dimension1, Translation.Dimension1, 200);
                B1StaticText lblDimension2 = eventForm.StaticTexts.AddToPane(PaneLevel.Header, StaticText.Dimension2, Translation.Dimension2, 200);
                B1StaticText lblDimension3 = eventForm.StaticTexts.AddToPane(PaneLevel.Header, StaticText.Dimension3, Translation.Dimension3, 200);
                B1StaticText lblDimension4 = eventForm.StaticTexts.AddToPane(PaneLevel.Header, StaticText.Dimension4, Translation.Dimension4, 200);
                B1StaticText lblDimension5 = eventForm.StaticTexts.AddToPane(PaneLevel.Header, StaticText.Dimension5, Translation.Dimension5, 200);

                B1StaticText lblCategory = eventForm.StaticTexts.AddToPane(PaneLevel.Details, StaticText.Category, Translation.Category, 200);
                B1StaticText lblRelevantToBudget = eventForm.StaticTexts.AddToPane(PaneLevel.Details, StaticText.RelevantToBudget,
                                                                                   Translation.RelevantToBudget, 200);

                B1StaticText udfTip1 = eventForm.StaticTexts.AddToPane(PaneLevel.Udf, StaticText.UdfTipUdfUseProperty, Translation.TipUseProperty, 525);
                udfTip1.ForeColorEx = Color.Maroon;
                B1StaticText udfTip2 = eventForm.StaticTexts.AddToPane(PaneLevel.Udf, StaticText.UdfTipUdfUseSql, Translation.TipUseSql, 525);
                udfTip2.ForeColorEx = Color.Maroon;

                B1StaticText advancedTip1 = eventForm.StaticTexts.AddToPane(PaneLevel.Advanced, StaticText.AdvancedTipUdfUseProperty,
                                                                            Translation.TipUseProperty, 525);
                advancedTip1.ForeColorEx = Color.Maroon;
                B1StaticText advancedTip2 = eventForm.StaticTexts.AddToPane(PaneLevel.Advanced, StaticText.AdvancedTipUdfUseSql,
                                                                            Translation.TipUseSql, 525);
                advancedTip2.ForeColorEx = Color.Maroon;

                B1ComboBox ccDrawer = eventForm.ComboBoxes.Add(ComboBox.Drawer, true, UserDataSource.Drawer, 200);
                B1ComboBox ccSavedConditions = eventForm.ComboBoxes.Add(ComboBox.SavedConditions, true, UserDataSource.SavedCondition, 200);
                B1ComboBox ccLevel = eventForm.ComboBoxes.Add(ComboBox.Level, true, UserDataSource.Level, 200);

                B1ComboBox ccConfidential = eventForm.ComboBoxes.AddToPane(PaneLevel.Header, ComboBox.Confidential, true, UserDataSource.Confidential, 250);
                B1ComboBox ccAccountType = eventForm.ComboBoxes.AddToPane(PaneLevel.Header, ComboBox.AccountType, true, UserDataSource.AccountType, 250);
                B1ComboBox ccProject = eventForm.ComboBoxes.AddToPane(PaneLevel.Header, ComboBox.Project, true, UserDataSource.Project, 250);
                B1ComboBox ccDimension1 = eventForm.ComboBoxes.AddToPane(PaneLevel.Header, ComboBox.Dimension1, true, UserDataSource.Dimension1, 250);
                B1ComboBox ccDimension2 = eventForm.ComboBoxes.AddToPane(PaneLevel.Header, ComboBox.Dimension2, true, UserDataSource.Dimension2, 250);
                B1ComboBox ccDimension3 = eventForm.ComboBoxes.AddToPane(PaneLevel.Header, ComboBox.Dimension3, true, UserDataSource.Dimension3, 250);
                B1ComboBox ccDimension4 = eventForm.ComboBoxes.AddToPane(PaneLevel.Header, ComboBox.Dimension4, true, UserDataSource.Dimension4, 250);
                B1ComboBox ccDimension5 = eventForm.ComboBoxes.AddToPane(PaneLevel.Header, ComboBox.Dimension5, true, UserDataSource.Dimension5, 250);

                B1ComboBox ccCategory = eventForm.ComboBoxes.AddToPane(PaneLevel.Details, ComboBox.Category, true, UserDataSource.Category, 250);
                B1ComboBox ccCategorySource = eventForm.ComboBoxes.AddToPane(PaneLevel.Details, ComboBox.CategorySource, true, UserDataSource.CategorySource, 80);
                B1ComboBox ccRelevantToBudget = eventForm.ComboBoxes.AddToPane(PaneLevel.Details, ComboBox.RelevantToBudget, true, UserDataSource.RelevantToBudget, 250);

                B1EditText edcCondition = eventForm.EditTexts.Add(EditText.ConditionName, "EditTextSavedConditions", UserDataSource.ConditionName, 200);
                B1EditText edcConditionSql = eventForm.EditTexts.Add(EditText.ConditionSql, "EditTextConditioinsSql", UserDataSource.ConditionSql, 450 - 49);
                
                B1Button btnSaveCondition = eventForm.Buttons.Add(Button.SaveCondition, Translation.SaveCondition, 80, 14);
                B1Button btnDeleteCondition = eventForm.Buttons.Add(Button.DeleteCondition, Translation.DeleteCondition, 80, 14);

                B1Button btnFind = eventForm.Buttons.Add(Button.Find, Translation.Find, 60, 30);
                B1Button btnExecute = eventForm.Buttons.Add(Button.Execute, Translation.Execute);
                eventForm.Buttons.AddBottomRight(Button.ResetSettings,
                                                 Translation.ResetAllSelectedSettings, 150);
                B1Button importButton = eventForm.Buttons.AddToPane(PaneLevel.ImportExport, Button.Import, Translation.Import, 250);
                B1Button exportButton = eventForm.Buttons.AddToPane(PaneLevel.ImportExport, Button.Export, Translation.Export, 250);
                B1CheckBox chkUseTransactionRollback = eventForm.CheckBoxes.Add(CheckBox.UseTransactions,
                                                                                Translation
                                                                                    .UseTransactionsRollbackIfOneOrMoreFails,
                                                                                UserDataSource.UseTransactions,
                                                                                400);

                // Folder captions keyed by pane number. AddRangeEx turns them into the folders
                // opened by HandleFolderPaneSwitch and OpenForm.
                var folderTexts = new Dictionary<int, string>();
                folderTexts.Add(PaneLevel.Header, Translation.Header);
                folderTexts.Add(PaneLevel.Details, Translation.Details);
                folderTexts.Add(PaneLevel.Udf, Translation.UDF);
                folderTexts.Add(PaneLevel.Advanced, Translation.Advanced);

                var pane3 = eventForm.Folders.AddRangeEx(Folder.FolderPrefix, folderTexts,
                                                         525 + 90, 420 - 22, 360, 40);

                // The top area is laid out in four columns, and the remaining items are positioned
                // relative to those already placed.
                lblDrawer.Move(5, 5);
                eventForm.PlaceItems(4, true, lblDrawer, ccDrawer, lblSavedConditions,
                                     ccSavedConditions, lblLevel, ccLevel,
                                     lblConditionSql, edcConditionSql);
                edcCondition.PlaceRightTo(ccSavedConditions, 1);
                btnSaveCondition.PlaceRightTo(edcCondition, 1);
                btnDeleteCondition.PlaceBelow(btnSaveCondition, 1);
                btnFind.PlaceRightTo(btnSaveCondition);
                lblNoOfAccounts.PlaceBelow(lblLevel);
                glGrid.PlaceBelow(lblNoOfAccounts);

                // The header pane is laid out as label and combo pairs in two columns. The
                // category source combo is then set to the left of the category combo.
                pane3.PlaceItems(2,
                                 true,
                                 lblConfidential,
                                 ccConfidential,
                                 lblAccountType,
                                 ccAccountType,
                                 lblProject,
                                 ccProject,
                                 lblDimension1,
                                 ccDimension1,
                                 lblDimension2,
                                 ccDimension2,
                                 lblDimension3,
                                 ccDimension3,
                                 lblDimension4,
                                 ccDimension4,
                                 lblDimension5,
                                 ccDimension5);

                pane3.PlaceItems(2,
                                 true,
                                 lblCategory,
                                 ccCategory,
                                 lblRelevantToBudget,
                                 ccRelevantToBudget);
                ccCategorySource.PlaceLeftTo(ccCategory);

                pane3.PlaceItems(1, false, importButton, exportButton);
                pane3.PlaceItems(1, false, udfGrid);
                udfTip1.PlaceBelow(udfGrid);
                udfTip2.PlaceBelow(udfTip1);
                pane3.PlaceItems(1, false, advancedGrid);
                advancedTip1.PlaceBelow(advancedGrid);
                advancedTip2.PlaceBelow(advancedTip1);

                B1Button btnCancel = eventForm.Buttons.AddCancel();
                // Execute sits left of the cancel button and the transactions checkbox to its
                // right.
                btnExecute.PlaceLeftTo(btnCancel);
                chkUseTransactionRollback.PlaceRightTo(btnCancel);

                // The tab order follows the workflow: search fields first, then condition, header
                // and detail combos.
                eventForm.SetTabOrder(ccDrawer,
                                      ccLevel,
                                      ccSavedConditions,
                                      edcCondition,
                                      edcConditionSql,
                                      ccConfidential,
                                      ccAccountType,
                                      ccProject,
                                      ccDimension1,
                                      ccDimension2,
                                      ccDimension3,
                                      ccDimension4,
                                      ccDimension5,
                                      ccCategorySource,
                                      ccCategory,
                                      ccRelevantToBudget);

                eventForm.SaveToXML();
            }
            return eventForm;
        }

        #region Nested Type: Button

        /// <summary>
        /// Item UIDs for the buttons. EventItem matches presses against these, and
        /// EnableOrDisableComponents toggles four of them.
        /// </summary>
        private struct Button
        {
            public const string SaveCondition = "BOY_B1";
            public const string DeleteCondition = "BOY_B2";
            public const string Find = "BOY_B3";
            public const string Execute = "BOY_B4";
            public const string ResetSettings = "BOY_B5";
            public const string Import = "BOY_B6";
            public const string Export = "BOY_B7";
        }

        #endregion

        #region Nested Type: CheckBox

        /// <summary>
        /// UID of the checkbox bound to the UseTransactions data source, which GetSettings reads.
        /// </summary>
        private struct CheckBox
        {
            public const string UseTransactions = "BOY_CK1";
        }

        #endregion

        #region Nested Type: ComboBox

        /// <summary>
        /// Item UIDs for all combos. Each one is bound in DesignForm to the UserDataSource entry of
        /// the same name.
        /// </summary>
        private struct ComboBox
        {
            public const string Drawer = "BOY_CB1";
            public const string SavedConditions = "BOY_CB2";
            public const string Level = "BOY_CB3";
            public const string Confidential = "BOY_CB4";
            public const string AccountType = "BOY_CB5";
            public const string Project = "BOY_CB6";
            public const string Dimension1 = "BOY_CB7";
            public const string Dimension2 = "BOY_CB8";
            public const string Dimension3 = "BOY_CB9";
            public const string Dimension4 = "BOY_CB10";
            public const string Dimension5 = "BOY_CB11";
            public const string Category = "BOY_CB12";
            public const string CategorySource = "BOY_CB13";
            public const string RelevantToBudget = "BOY_CB14";
        }

        #endregion

        #region Nested Type: DataTable

        /// <summary>
        /// Ids for the three data tables and their columns. DesignForm creates the columns under
        /// these ids, and every populate, read and reset method addresses cells through them.
        /// </summary>
        private struct DataTable
        {
            public struct Advanced
            {
                public struct Columns
                {
                    public const string Change = "BOY_DT3A";
                    public const string Property = "BOY_DT3B";
                    public const string Value = "BOY_DT3C";
                    public const string ValidValuesString = "BOY_DT3D";
                    public const string Description = "BOY_DT3E";
                }

                public const string Uid = "BOY_DT3";
            }

            public struct GlAccount
            {
                public struct Columns
                {
                    public const string Select = "BOY_DT1A";
                    public const string Account = "BOY_DT1B";
                    public const string Name = "BOY_DT1C";
                    public const string AccountFormatted = "BOY_DT1D";
                }

                public const string Uid = "BOY_DT1";
            }

            public struct Udf
            {
                public struct Columns
                {
                    public const string Table = "BOY_DT2A";
                    public const string Id = "BOY_DT2B";
                    public const string Description = "BOY_DT2C";
                    public const string Alias = "BOY_DT2D";
                    public const string Type = "BOY_DT2E";
                    public const string EditType = "BOY_DT2F";
                    public const string SizeId = "BOY_DT2G";
                    public const string LinkedTable = "BOY_DT2H";
                    public const string Value = "BOY_DT2I";
                    public const string Change = "BOY_DT2J";
                }

                public const string Uid = "BOY_DT2";
            }
        }

        #endregion

        #region Nested Type: EditText

        /// <summary>
        /// UIDs of the condition name and SQL edit texts. FindAccount reads the SQL through its
        /// data source.
        /// </summary>
        private struct EditText
        {
            public const string ConditionName = "BOY_E1";
            public const string ConditionSql = "BOY_E2";
        }

        #endregion

        #region Nested Type: Folder

        /// <summary>
        /// Folder items get ids built from this prefix, as OpenForm's click on the prefix plus "_1"
        /// shows.
        /// </summary>
        private struct Folder
        {
            public const string FolderPrefix = "BOY_F1";
        }

        #endregion

        #region Nested Type: Grid

        /// <summary>
        /// Grid UIDs used by EventItem to route clicks, validates and double-clicks to the right
        /// handler.
        /// </summary>
        private struct Grid
        {
            public const string GlAccount = "BOY_G1";
            public const string Udf = "BOY_G2";
            public const string Advanced = "BOY_G3";
        }

        #endregion

        #region Nested Type: PaneLevel

        /// <summary>
        /// Pane numbers used when adding items to folder panes and as keys of the folder captions.
        /// The first four get folder tabs.
        /// </summary>
        private struct PaneLevel
        {
            public const int Header = 1;
            public const int Details = 2;
            public const int Udf = 3;
            public const int Advanced = 4;
            public const int ImportExport = 5;
        }

        #endregion

        #region Nested Type: StaticText

        /// <summary>
        /// Label UIDs. Only NoOfAccounts is changed after design, by DisplaySearchFeedback.
        /// </summary>
        private struct StaticText
        {
            public const string Drawer = "BOY_S1";
            public const string SavedConditions = "BOY_S2";
            public const string Level = "BOY_S3";
            public const string ConditionSql = "BOY_S4";
            public const string NoOfAccounts = "BOY_S5";
            public const string Confidential = "BOY_S6";
            public const string AccountType = "BOY_S7";
            public const string Project = "BOY_S8";
            public const string Dimension1 = "BOY_S9";
            public const string Dimension2 = "BOY_S10";
            public const string Dimension3 = "BOY_S11";
            public const string Dimension4 = "BOY_S12";
            public const string Dimension5 = "BOY_S13";
            public const string Category = "BOY_S14";
            public const string RelevantToBudget = "BOY_S15";
            public const string UdfTipUdfUseProperty = "BOY_S16";
            public const string UdfTipUdfUseSql = "BOY_S17";
            public const string AdvancedTipUdfUseProperty = "BOY_S18";
            public const string AdvancedTipUdfUseSql = "BOY_S19";
        }

        #endregion

        #region Nested Type: UserDataSource

        /// <summary>
        /// Names of the user data sources that hold every selection and setting value. DesignForm
        /// binds combos, edit texts and the checkbox to them, and the handlers read them by these
        /// names.
        /// </summary>
        private struct UserDataSource
        {
            public const string Drawer = "BOY_U1";
            public const string SavedCondition = "BOY_U2";
            public const string ConditionName = "BOY_U3";
            public const string Level = "BOY_U4";
            public const string ConditionSql = "BOY_U5";

            public const string Confidential = "BOY_U6";
            public const string AccountType = "BOY_U7";
            public const string Project = "BOY_U8";
            public const string Dimension1 = "BOY_U9";
            public const string Dimension2 = "BOY_U10";
            public const string Dimension3 = "BOY_U11";
            public const string Dimension4 = "BOY_U12";
            public const string Dimension5 = "BOY_U13";

            public const string Category = "BOY_U14";
            public const string CategorySource = "BOY_U15";
            public const string RelevantToBudget = "BOY_U16";
            public const string UseTransactions = "BOY_U17";
        }

        #endregion
    }
}
