/*
 * Builds and runs a Business One form for bulk changes to incoming or outgoing payments. A menu
 * event opens the form, where the user picks a payment table, writes or loads a saved SQL
 * condition, and presses Find to fill the result grid with matching documents, all ticked. Execute
 * collects header, UDF and advanced-property settings and passes them with the ticked DocEntry
 * values to PaymentUpdateController. The cancel button on the Special pane sends the same
 * selection to PaymentCancellationController. Both run asynchronously, with controls disabled
 * until the task finishes. State is shared through the form's user data sources and data tables,
 * keyed by the uid constants, and through the two static grid helpers.
 */
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Elderix.Utilities;
using System;
using System.Drawing;
using System.Linq;
using MasterDataManager.LRF;
using MasterDataManager.PaymentDataManager.Control;
using MasterDataManager.PaymentDataManager.Model;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.View;
using MasterDataManager.Shared.View.DataTables;
using SBO.ID;
using SBO.Businesslogic;
using MasterDataManager.Shared;
using Condition = MasterDataManager.Shared.Model.Condition;
using SboTranslation = SBO.AddonLogic.LRF.SboTranslation;

namespace MasterDataManager.PaymentDataManager.View
{
    /// <summary>
    /// Module form adapter for the payment manager. EventItem ignores events from any form whose
    /// type is not FormType, so one instance can handle the events of every form opened from it.
    /// </summary>
    public class PaymentManagerForm : ModuleFormAdapter
    {
        /// <summary>
        /// Serves as the key for loading the saved form XML in DesignForm and as the filter in
        /// EventItem. Changing it makes DesignForm build the form from code again.
        /// </summary>
        public const string FormType = "BOY_81_PM";
        /// <summary>
        /// Also used as the size of the PaymentType and CancelDateOption user data sources and as
        /// the offset of the cancel-date combo, not only as a check box width.
        /// </summary>
        private const int CheckBoxWidth = 20;
        private static readonly Color TipColor = Color.Maroon;
        /// <summary>
        /// Static, so every open copy of this form shares one helper. Its uid must equal
        /// DataTable.Udf.Uid, because GetUdfSettings reads the table through that constant.
        /// </summary>
        private static readonly UdfDataTable DataTableUdf = new UdfDataTable("BOY_DT2");
        /// <summary>
        /// Its uid must equal DataTable.Advanced.Uid, because GetAdvancedSettings reads the rows
        /// through that constant.
        /// </summary>
        private static readonly AdvancedDataTable<SAPbobsCOM.IPayments> DataTableAdvanced = new AdvancedDataTable<SAPbobsCOM.IPayments>("BOY_DT3");
        /// <summary>
        /// Width and height of the UDF and Advanced grids, so both panes have the same size.
        /// </summary>
        private const int FolderGridWidth = 440;
        private const int FolderGridHeight = 360;

        #region Constants

        /// <summary>
        /// Item uids of the form's buttons. The event handlers and EnableDisableItems look items up
        /// by these values.
        /// </summary>
        private struct Button
        {
            public const string SaveCondition = "BOY_B1";
            public const string DeleteCondition = "BOY_B2";
            public const string Find = "BOY_B3";
            public const string Execute = "BOY_B4";
            public const string ResetSettings = "BOY_B5";
            public const string CancelPayments = "BOY_B6";
        }

        private struct CheckBox
        {
            public const string DocumentDate = "BOY_CHK1";
            public const string Reference = "BOY_CHK2";
            public const string Remarks = "BOY_CHK3";
            public const string UseTransaction = "BOY_CHK4";
        }

        private struct ComboBox
        {
            public const string PaymentType = "BOY_CB1";
            public const string SavedConditions = "BOY_CB2";
            public const string CancelDateOption = "BOY_CB3";
        }

        /// <summary>
        /// Data table uids. The Result column uids are also the aliases that BuildQuery selects
        /// into, so ExecuteQuery fills each column by name.
        /// </summary>
        private struct DataTable
        {
            public struct Advanced
            {
                public const string Uid = "BOY_DT3";
            }

            public struct Result
            {
                public const string Uid = "BOY_DT1";

                /// <summary>
                /// Include holds 'Y' for ticked rows. DocEntry is hidden but read when documents
                /// are opened and when the selection is collected.
                /// </summary>
                public struct Columns
                {
                    public const string Include = "BOY_DT1A";
                    public const string BpCode = "BOY_DT1B";
                    public const string BpName = "BOY_DT1C";
                    public const string Type = "BOY_DT1D";
                    public const string DocEntry = "BOY_DT1E";
                    public const string DocNum = "BOY_DT1F";
                }
            }

            public struct Udf
            {
                public const string Uid = "BOY_DT2";
            }
        }

        private struct EditText
        {
            public const string ConditionName = "BOY_E1";
            public const string ConditionSql = "BOY_E2";
            public const string DocumentDate = "BOY_E3";
            public const string Reference = "BOY_E4";
            public const string Remarks = "BOY_E5";
        }

        /// <summary>
        /// Folder.Prefix is passed to AddRangeEx when the folders are created and to
        /// HandleFolderPaneSwitch when they are clicked. Both places must use the same value.
        /// </summary>
        private struct Folder
        {
            public const string Prefix = "BOY_F1";
        }

        private struct Grid
        {
            public const string Result = "BOY_G1";
            public const string Udf = "BOY_G2";
            public const string Advanced = "BOY_G3";
        }

        /// <summary>
        /// Pane levels used as keys of the folder dictionary in DesignForm and as the pane of each
        /// item added with AddToPane. Header is the pane shown when the form opens.
        /// </summary>
        private struct Panelevel
        {
            public const int Header = 1;
            public const int Udf = 2;
            public const int Advanced = 3;
            public const int Special = 4;
        }

        private struct StaticText
        {
            public const string PaymentType = "BOY_S1";
            public const string SavedCondition = "BOY_S2";
            public const string ConditionSql = "BOY_S3";
            public const string ResultCount = "BOY_S4";
            public const string DocumentDate = "BOY_S5";
            public const string Reference = "BOY_S6";
            public const string Remarks = "BOY_S7";
            public const string TipUdfUseProperty = "BOY_S8";
            public const string TipUdfUseSql = "BOY_S9";
            public const string TipAdvancedUseProperty = "BOY_S10";
            public const string TipAdvancedUseSql = "BOY_S11";
        }

        /// <summary>
        /// Names of the user data sources that hold the form's input. The settings builders, the
        /// reset methods and BuildQuery read and write values through these names.
        /// </summary>
        public struct UserDataSource
        {
            public const string PaymentType = "BOY_U1";
            public const string SavedCondition = "BOY_U2";
            public const string ConditionName = "BOY_U3";
            public const string ConditionSql = "BOY_U4";
            public const string DocumentDate = "BOY_U5";
            public const string Reference = "BOY_U6";
            public const string Remarks = "BOY_U7";
            public const string ChangeDocumentDate = "BOY_U8";
            public const string ChangeReference = "BOY_U9";
            public const string ChangeRemarks = "BOY_U10";
            public const string UseTransaction = "BOY_U11";
            public const string CancelDateOption = "BOY_U12";
        }

        #endregion
        
        /// <summary>
        /// Puts two maroon hint texts and the advanced-property grid on the Advanced pane. The grid
        /// is placed first in the folder area and the hints are stacked below it. The data table
        /// must be created before the grid is bound to it.
        /// </summary>
        private static void DesignAdvanced(B1Form f, B1Rectangle folderRectangle)
        {
            var tip1 = f.StaticTexts.AddToPane(Panelevel.Advanced, StaticText.TipAdvancedUseProperty, Translation.TipUseProperty, 525);
            tip1.ForeColorEx = TipColor;

            var tip2 = f.StaticTexts.AddToPane(Panelevel.Advanced, StaticText.TipAdvancedUseSql, Translation.TipUseSql, 525);
            tip2.ForeColorEx = TipColor;

            var dataTable = DataTableAdvanced.Create(f);

            var grid = f.Grids.AddToPane(Panelevel.Advanced, Grid.Advanced, dataTable, FolderGridWidth, FolderGridHeight);

            folderRectangle.PlaceItems(1, false, grid);
            tip1.PlaceBelow(grid);
            tip2.PlaceBelow(tip1);
        }
        
        /// <summary>
        /// Returns only the rows whose change column is ticked, each as a property path with its
        /// value kept as a string. If no row is ticked, the settings hold an empty list. No values
        /// are checked here.
        /// </summary>
        private SettingsAdvanced GetAdvancedSettings(B1Form eventForm)
        {
            var properties = eventForm.DataTables[DataTable.Advanced.Uid].Rows.Where(x => x.GetValueAsBoolean(DataTableAdvanced.ChangeColumn));
            var advancedProperties = new System.Collections.Generic.List<AdvancedProperty>();

            foreach (var property in properties)
            {
                var propertyPath = property.GetValueAsString(DataTableAdvanced.PropertyColumn);
                var valueAsString = property.GetValueAsString(DataTableAdvanced.ValueColumn);

                var advancedProperty =  new AdvancedProperty(
                    propertyPath,
                    valueAsString);

                advancedProperties.Add(advancedProperty);
            }

            var settings = new SettingsAdvanced(advancedProperties);

            return settings;
        }

        /// <summary>
        /// Runs for every item event of this form and handles at most one of delete, save, or
        /// selecting a saved condition.
        /// </summary>
        private void HandleConditionEvents(B1ItemEvent pVal, B1Form eventForm)
        {
            if (pVal.IsItemPressed(Button.DeleteCondition))
            {
                DeleteCondition(eventForm);
            }
            else if (pVal.IsItemPressed(Button.SaveCondition))
            {
                AddOrUpdateCondition(eventForm);
            }
            else if (pVal.IsComboSelect(ComboBox.SavedConditions))
            {
                ConditionSelected(eventForm);
            }
        }

        /// <summary>
        /// Does nothing when no saved condition is selected or when the user declines the prompt.
        /// The condition is identified only by its uid and object type, so the other fields are
        /// passed as null. Repopulating afterwards also clears the name and SQL fields.
        /// </summary>
        private void DeleteCondition(B1Form eventForm)
        {
            var objectType = GetObjectType(eventForm);
            var uid = eventForm.UserDatasources[UserDataSource.SavedCondition].ValueAsString;

            if (!String.IsNullOrEmpty(uid) &&
                Notification.Prompt(Translation.AreYouSureYouWishToRemoveTheSelectedCondition))
            {
                ConditionController.RemoveCondition(new Condition(uid, null, objectType, null));
                PopulateConditions(eventForm);
            }
        }

        /// <summary>
        /// Chooses between update and add by comparing the typed name with the description of the
        /// selected combo entry, ignoring case. Example: with "Open items" selected, the name "open
        /// ITEMS" updates that uid, while "Open items 2" adds a new condition with a null uid. An
        /// empty name saves nothing.
        /// </summary>
        private void AddOrUpdateCondition(B1Form eventForm)
        {
            var objectType = GetObjectType(eventForm);
            var uid = eventForm.UserDatasources[UserDataSource.SavedCondition].ValueAsString;
            var description = eventForm.ComboBoxes[ComboBox.SavedConditions].SelectedDescription;
            var name = eventForm.EditTexts[EditText.ConditionName].ValueAsString;

            if (!string.IsNullOrEmpty(name))
            {
                var sql = eventForm.UserDatasources[UserDataSource.ConditionSql].ValueAsString;
                var changing = String.Equals(description, name, StringComparison.InvariantCultureIgnoreCase);
                var condition = new Condition(changing ? uid : null, name, objectType, sql);

                if (changing)
                {
                    ConditionController.UpdateCondition(condition);
                    Notification.StatusbarSuccess(Translation.ConditionUpdated);
                }
                else
                {
                    // AddCondition takes the table by reference. Here it is passed in as null.
                    SBO.DI.B1UserTable table = null;
                    ConditionController.AddCondition(ref table, condition);
                    Notification.StatusbarSuccess(Translation.ConditionAdded);
                }

                PopulateConditions(eventForm);
            }
        }

        /// <summary>
        /// Reloads the saved-condition combo for the current payment type and empties the name and
        /// SQL fields. This keeps a condition written for the other table from staying in the
        /// editor. It is called on open, on a type change, and after each save or delete.
        /// </summary>
        private static void PopulateConditions(B1Form eventForm)
        {
            var objectType = GetObjectType(eventForm);
            var comboBox = eventForm.ComboBoxes[ComboBox.SavedConditions];

            comboBox.ExpandType = BoExpandType.et_ValueDescription;
            // Clearing first keeps entries from a previous load or type from staying next to the
            // new ones.
            comboBox.Clear();
            comboBox.SetValidValues(ConditionController.GetConditionsAsValidValues(objectType));

            eventForm.UserDatasources[UserDataSource.ConditionName].ValueAsString = String.Empty;
            eventForm.UserDatasources[UserDataSource.ConditionSql].ValueAsString = String.Empty;
        }

        /// <summary>
        /// Copies the stored name and SQL into the editor fields. Because the name then equals the
        /// combo description, a later save updates this condition instead of adding a copy.
        /// </summary>
        private void ConditionSelected(B1Form eventForm)
        {
            var uid = eventForm.UserDatasources[UserDataSource.SavedCondition].ValueAsString;
            var condition = ConditionController.GetCondition(uid);

            eventForm.UserDatasources[UserDataSource.ConditionName].ValueAsString = condition.Name;
            eventForm.UserDatasources[UserDataSource.ConditionSql].ValueAsString = condition.ConditionValue;
        }

        public PaymentManagerForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// Calls the base handler first, then opens the form only in the before-action phase of its
        /// own menu uid.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            var menuUid = pVal.MenuUID;

            if (menuUid == "BOY_81_PAYMDM" && pVal.BeforeAction)
            {
                OpenForm();
            }
        }

        /// <summary>
        /// The order matters. PopulatePaymentTypes must run before any call to GetObjectType,
        /// because that call reads the payment type combo, and the UDF grid and condition list
        /// depend on that type. Default conditions are ensured before the list is loaded.
        /// Everything runs while the form is frozen.
        /// </summary>
        private static void OpenForm()
        {
            ConditionController.AddDefaultConditions();

            var f = DesignForm();

            using (f.Freeze())
            {
                f.AddEnviromentInformationToTitle();

                PopulatePaymentTypes(f);
                PopulateConditions(f);

                DataTableUdf.Populate(f, GetObjectType(f));
                DataTableUdf.FormatGrid(f, Grid.Udf);
                DataTableAdvanced.Populate(f);
                DataTableAdvanced.FormatGrid(f, Grid.Advanced);
                PopulateSpecial(f);

                FormatResultGrid(f);
                // Selects the first folder before the pane level is set, so the form opens on the
                // Header pane.
                f.Folders["BOY_F1_1"].Click();
                f.PaneLevel = Panelevel.Header;
            }
        }

        /// <summary>
        /// Loads the form from saved XML when it exists. Otherwise it builds every item and user
        /// data source in code and saves the result, so later openings take the first path. Items
        /// are added to the form only inside this branch.
        /// </summary>
        private static B1Form DesignForm()
        {
            var form = B1Form.GetFromXml(FormType);

            if (form == null)
            {
                // A fixed 880 by 540 form with no title bar. The environment details are added to
                // the caption later, in OpenForm.
                var f = form = new B1Form(
                    Translation.PaymentMasterDataManager,
                    FormType,
                    BoFormBorderStyle.fbs_FixedNoTitle,
                    880
                    ,540);

                // The payment type value is a table name such as "ORCT", which fits the size of
                // 20.
                f.UserDatasources.Add(UserDataSource.PaymentType, BoDataType.dt_SHORT_TEXT, CheckBoxWidth);
                f.UserDatasources.Add(UserDataSource.SavedCondition, BoDataType.dt_SHORT_TEXT, 30);
                f.UserDatasources.Add(UserDataSource.ConditionName, BoDataType.dt_SHORT_TEXT, 50);
                // The condition SQL is stored as long text, so long conditions are not cut off the
                // way a short text would be.
                f.UserDatasources.Add(UserDataSource.ConditionSql, BoDataType.dt_LONG_TEXT);
                f.UserDatasources.Add(UserDataSource.UseTransaction, BoDataType.dt_SHORT_TEXT, 1);

                var staticType = f.StaticTexts.Add(StaticText.PaymentType, Translation.DocumentType);
                var staticCondition = f.StaticTexts.Add(StaticText.SavedCondition, Translation.SavedConditions);
                var staticSql = f.StaticTexts.Add(StaticText.ConditionSql, Translation.ConditionSql);
                var staticCount = f.StaticTexts.Add(StaticText.ResultCount, string.Empty, 300);

                var combo = f.ComboBoxes.Add(ComboBox.PaymentType, true, UserDataSource.PaymentType, 115);
                var conditionCombo = f.ComboBoxes.Add(ComboBox.SavedConditions, true, UserDataSource.SavedCondition, 180);

                var useTransaction = f.CheckBoxes.Add(CheckBox.UseTransaction, Translation.UseTransactionsRollbackIfOneOrMoreFails, UserDataSource.UseTransaction, 270);

                var name = f.EditTexts.Add(EditText.ConditionName, Translation.ConditionName, UserDataSource.ConditionName, 200);
                var sql = f.EditTexts.Add(EditText.ConditionSql, Translation.ConditionSql, UserDataSource.ConditionSql, 381);

                var saveCondition = f.Buttons.Add(Button.SaveCondition, Translation.SaveCondition, 80, 14);
                var deleteCondition = f.Buttons.Add(Button.DeleteCondition, Translation.DeleteCondition, 80, 14);

                var find = f.Buttons.Add(Button.Find, "&" + SboTranslation.Find, 60, 30);
                var ok = f.Buttons.AddOk(Button.Execute, Translation.Execute);
                var cancel = f.Buttons.AddCancel();
                var checkAll = f.Buttons.AddBottomRight(Button.ResetSettings, Translation.ResetAllSelectedSettings, 150);

                /* ***************************************************************
                 * 
                 * DATATABLE AND GRID
                 * 
                 * ***************************************************************/

                var table = f.DataTables.Add(DataTable.Result.Uid);
                // The result columns must exist before the grid is bound to the table on the next
                // line.
                BuildResultDataTableColumns(f);

                var grid = f.Grids.Add(Grid.Result, table, 0, 400, 409);

                /* ***************************************************************
                 * 
                 * PANE LEVELS FOLDERS CONFIG
                 * 
                 * ***************************************************************/

                var paneLevels = new System.Collections.Generic.Dictionary<int, string>
                {
                    {Panelevel.Header, Translation.Header},
                    {Panelevel.Udf, SboTranslation.Udf},
                    {Panelevel.Advanced, SboTranslation.Advanced},
                    {Panelevel.Special, Translation.Special}
                };

                // The returned rectangle is the area where DesignHeader, DesignUdf, DesignAdvanced
                // and DesignSpecial each place their pane items.
                var folderRectangle = f.Folders.AddRangeEx(Folder.Prefix, paneLevels, 450, 396, 410, 50);

                /* ***************************************************************
                 * 
                 * FOLDER PANE 1 - HEADER
                 * 
                 * ***************************************************************/

                DesignHeader(f, folderRectangle);

                /* ***************************************************************
                 *
                 * FOLDER PANE 2 - UDF
                 * 
                 * ***************************************************************/

                DesignUdf(f, folderRectangle);

                /* ***************************************************************
                 * 
                 * FOLDER PANE 3 - ADVANCED
                 * 
                 * ***************************************************************/

                DesignAdvanced(f, folderRectangle);

                /* ***************************************************************
                 * 
                 * FOLDER PANE 4 - SPECIAL
                 * 
                 * ***************************************************************/

                DesignSpecial(f, folderRectangle);

                /* ***************************************************************
                 * 
                 * TOP FORM - ALL PANE LEVELS
                 * 
                 * ***************************************************************/

                const int padding = 20;

                /* 1st */

                staticType.Move(5,5);
                // Layout is relative: each item is positioned from one placed before it. Moving
                // staticType shifts the whole top row.
                combo.PlaceRightTo(staticType);
                staticType.LinkTo(combo);

                staticCondition.PlaceRightTo(combo);
                // The condition label and combo and the SQL label and edit box are placed together
                // in one call.
                f.PlaceItems(2, true, staticCondition, conditionCombo, staticSql, sql);

                name.PlaceRightTo(conditionCombo, 1);
                saveCondition.PlaceRightTo(name, 1);
                deleteCondition.PlaceBelow(saveCondition, 1);

                find.PlaceRightTo(saveCondition);

                /* 2nd */

                staticCount.PlaceBelow(staticType, padding);
                // The result grid goes below the count text, which sits 20 units under the type
                // label.
                grid.PlaceBelow(staticCount);

                useTransaction.PlaceRightTo(cancel);

                // Saving here makes the next DesignForm call load the form through GetFromXml and
                // skip this whole branch.
                f.SaveToXML();
            }

            return form;
        }

        /// <summary>
        /// Defines the result columns, whose uids match the aliases selected in BuildQuery.
        /// FindDocuments calls this again after a failed query, before FormatResultGrid looks the
        /// columns up by uid. Include is one character because the query fills it with 'Y'.
        /// </summary>
        private static void BuildResultDataTableColumns(B1Form form)
        {
            var table = form.DataTables[DataTable.Result.Uid];
            var columns = table.Columns;
            const int length2 = 254;
            columns.Add(DataTable.Result.Columns.Include, BoFieldsType.ft_AlphaNumeric, 1);
            columns.Add(DataTable.Result.Columns.DocEntry, BoFieldsType.ft_Text, length2);
            columns.Add(DataTable.Result.Columns.DocNum, BoFieldsType.ft_Text, length2);
            columns.Add(DataTable.Result.Columns.BpCode, BoFieldsType.ft_AlphaNumeric, 15);
            columns.Add(DataTable.Result.Columns.BpName, BoFieldsType.ft_AlphaNumeric, 100);
            columns.Add(DataTable.Result.Columns.Type, BoFieldsType.ft_AlphaNumeric, 100);
        }

        /// <summary>
        /// The keys are table names. BuildQuery uses the selected key in the FROM clause, and
        /// GetObjectType turns it into an object type. The default selection is "ORCT", shown with
        /// the incoming payment label.
        /// </summary>
        private static void PopulatePaymentTypes(B1Form eventForm)
        {
            var types = new System.Collections.Generic.Dictionary<string, string>
            {
                {"ORCT", SboTranslation.IncomingPayment},
                {"OVPM", SboTranslation.OutgoingPayment}
            };

            var comboBox = eventForm.ComboBoxes[ComboBox.PaymentType];

            comboBox.SetValidValues(types);
            comboBox.SetDatasourceValue("ORCT");
        }

        /// <summary>
        /// After the base handler runs and events from other forms are filtered out, folder
        /// switching, condition handling and advanced-grid events run on every event. Then at most
        /// one of the branches below runs.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            pVal.HandleFolderPaneSwitch(eventForm, Folder.Prefix);
            HandleConditionEvents(pVal, eventForm);
            DataTableAdvanced.HandleGridEvents(pVal, eventForm, Grid.Advanced);

            // Runs only when the payment type really changed. The results and conditions of the
            // old table are cleared, and the UDF grid is rebuilt for the new object type.
            if (pVal.IsComboSelect(ComboBox.PaymentType) && pVal.ItemChanged)
            {
                using (eventForm.Freeze())
                {
                    ClearResults(eventForm);
                    PopulateConditions(eventForm);
                    DataTableUdf.Populate(eventForm, GetObjectType(eventForm));
                    DataTableUdf.FormatGrid(eventForm, Grid.Udf);
                    PopulateSpecial(eventForm);
                }
            }
            else if (pVal.IsItemPressed(Button.Find))
            {
                // When results are already shown, the user may reset every setting first.
                // Declining keeps the settings, and the search runs either way.
                if (eventForm.DataTables[DataTable.Result.Uid].Rows.Count > 0 &&
                    Notification.Prompt(String.Format("{0}?", Translation.ResetAllSelectedSettings)))
                {
                    ResetAllSettings(eventForm);
                }

                FindDocuments(eventForm);
            }
            else if (pVal.IsItemPressed(Grid.Result, DataTable.Result.Columns.Include) && pVal.Row == -1)
            {
                var grid = eventForm.Grids[pVal.ItemUID];

                Module.HandleSelectAll(eventForm, pVal.ColUID, grid.DataTable);
            }
            else if (pVal.IsItemPressed(Button.ResetSettings))
            {
                if (Notification.Prompt(Translation.AreYouSureYouWishToResetAllSelectedSettings))
                {
                    ResetAllSettings(eventForm);
                }
            }
            else if (pVal.IsItemPressed(Button.Execute))
            {
                ExecuteUpdate(eventForm);
            }
            else if (pVal.IsItemPressed(Button.CancelPayments))
            {
                ExecuteCancellation(eventForm);
            }
            else if (pVal.IsColumnLinkedButtonPressed(Grid.Result, DataTable.Result.Columns.DocNum))
            {
                OpenPayment(pVal, eventForm);
            }
        }

        /// <summary>
        /// Stops the default linked-button handling and opens the payment itself. The grid row is
        /// turned into a data table row index, because the sortable columns can put grid row 0 on
        /// data row 5. The DocEntry is read from the hidden DocEntry column.
        /// </summary>
        private static void OpenPayment(B1ItemEvent pVal, B1Form eventForm)
        {
            pVal.BubbleEvent = false;

            var row = pVal.Row;

            var grid = eventForm.Grids[Grid.Result];
            var dataTableRowIndex = grid.GetDataTableRowIndex(row);

            var docEntry = grid.DataTable.GetValueAsInteger(DataTable.Result.Columns.DocEntry, dataTableRowIndex);
            var objectType = GetObjectType(eventForm);

            Connection.SboApplication.OpenForm(objectType, docEntry);
        }

        /// <summary>
        /// Stops with a warning when nothing is ticked, or when the user declines the count prompt.
        /// GrabSpecial runs before controls are disabled, so an invalid date option throws while
        /// the form is still usable. The final continuation re-enables the controls whether or not
        /// the earlier tasks failed.
        /// </summary>
        private void ExecuteCancellation(B1Form eventForm)
        {
            var documentIds = GetSelectedDocuments(eventForm);

            if (documentIds.Length == 0)
            {
                Notification.StatusbarWarning(Translation.NoDocumentsSelected);
                return;
            }

            if (!Notification.Prompt(Translation.AreYouSureYouWantToCancel, documentIds.Length))
            {
                return;
            }

            FeedbackController.UsageOfPaymentManagerCancellation++;

            var useTransaction = eventForm.UserDatasources[UserDataSource.UseTransaction].ValueAsBoolean;
            var objectType = GetObjectType(eventForm);
            var settings = new PaymentCancellationSettings(eventForm, objectType, useTransaction, documentIds);

            GrabSpecial(eventForm, settings);

            EnableDisableItems(eventForm, false);

            var controller = new PaymentCancellationController();

            controller
                .ExecuteAsync(settings)
                .ContinueWith(PaymentUpdateCompleted)
                .ContinueWith((x) => EnableDisableItems(eventForm, true));
        }

        /// <summary>
        /// Stops when nothing is ticked, when the prompt is declined, or when GetUdfSettings
        /// returns null after a declined UDF warning. Each of these checks happens before controls
        /// are disabled. The usage counter is raised once the count prompt is confirmed, before the
        /// UDF settings are read.
        /// </summary>
        private void ExecuteUpdate(B1Form eventForm)
        {
            var documentIds = GetSelectedDocuments(eventForm);

            if (documentIds.Length == 0)
            {
                Notification.StatusbarWarning(Translation.NoDocumentsSelected);
                return;
            }

            if (!Notification.Prompt(Translation.AreYouSureYouWantToUpdateTheDocuments, documentIds.Length))
            {
                return;
            }

            FeedbackController.UsageOfPaymentManagerUpdate++;

            var useTransaction = eventForm.UserDatasources[UserDataSource.UseTransaction].ValueAsBoolean;
            var objectType = GetObjectType(eventForm);
            var settings = new PaymentUpdateSettings(eventForm, objectType, useTransaction, documentIds);
            settings.Udf = GetUdfSettings(eventForm);
            if (settings.Udf == null)
            {
                return;
            }

            settings.Advanced = GetAdvancedSettings(eventForm);
            settings.Header = GetHeaderSettings(eventForm);

            EnableDisableItems(eventForm, false);

            var controller = new PaymentUpdateController();

            controller
                .ExecuteAsync(settings)
                .ContinueWith(PaymentUpdateCompleted)
                .ContinueWith((x) => EnableDisableItems(eventForm, true));
        }
        /// <summary>
        /// Reads the data table, not the grid, so sorting does not change the selection. An empty
        /// or fully unticked result gives an empty array, which both execute paths reject.
        /// </summary>
        private static int[] GetSelectedDocuments(B1Form eventForm)
        {
            var rows = eventForm.DataTables[DataTable.Result.Uid].Rows;
            var selected = rows.Where((x) => x.GetValueAsBoolean(DataTable.Result.Columns.Include));
            var documentIds = selected.Select((x) => x.GetValueAsInteger(DataTable.Result.Columns.DocEntry)).ToArray();

            return documentIds;
        }

        /// <summary>
        /// Shared by update and cancellation, since both controllers produce a PaymentUpdateResult.
        /// A faulted task has its exception shown. Otherwise the results open in UpdateResultForm,
        /// using the object type read from the form stored in the result.
        /// </summary>
        private static void PaymentUpdateCompleted(System.Threading.Tasks.Task<PaymentUpdateResult> task)
        {
            if (task.IsFaulted)
            {
                var exception = task.Exception;

                Addon.ShowError(exception);
            }
            else
            {
                var result = task.Result;
                var type = GetObjectType(result.Form);

                UpdateResultForm.OpenForm(result.Results, type);
                Notification.StatusbarClear();
            }
        }

        /// <summary>
        /// Toggles the controls that change the search or start a run, so a second run cannot start
        /// while one is in progress. Freezing applies all the changes in one redraw.
        /// </summary>
        private void EnableDisableItems(B1Form eventForm, bool enabled)
        {
            using (eventForm.Freeze())
            {
                eventForm.ComboBoxes[ComboBox.PaymentType].Enabled = enabled;
                eventForm.Buttons[Button.Execute].Enabled = enabled;
                eventForm.Buttons[Button.Find].Enabled = enabled;
                eventForm.Buttons[Button.ResetSettings].Enabled = enabled;
                eventForm.Buttons[Button.Find].Enabled = enabled;
                eventForm.CheckBoxes[CheckBox.UseTransaction].Enabled = enabled;
                eventForm.Buttons["2"].Enabled = enabled;
                eventForm.Buttons[Button.CancelPayments].Enabled = enabled;
            }
        }

        /// <summary>
        /// Resets the header fields, the cancel-date option and both change grids. The result rows
        /// and the saved-condition fields are left untouched.
        /// </summary>
        private void ResetAllSettings(B1Form eventForm)
        {
            using (eventForm.Freeze())
            {
                ResetHeader(eventForm);
                ResetSpecial(eventForm);
                DataTableUdf.Clear(eventForm);
                DataTableAdvanced.Clear(eventForm);
            }
        }

        /// <summary>
        /// On any exception from the query, the error is shown and the result columns are rebuilt.
        /// FormatResultGrid then runs in both the success and the failure case.
        /// </summary>
        private static void FindDocuments(B1Form eventForm)
        {
            using (eventForm.Freeze())
            {
                var sql = BuildQuery(eventForm);

                try
                {
                    LoadResults(eventForm, sql);
                }
                catch (Exception exception)
                {
                    Notification.MessageBox(String.Format("{0}{1}{2}",
                        Translation.AnErrorWasFoundInTheConditionSqlPleaseCorrectIt,
                        Environment.NewLine,
                        exception.Message));

                    BuildResultDataTableColumns(eventForm);
                }

                FormatResultGrid(eventForm);
            }
        }
        
        /// <summary>
        /// Selects the fixed result columns from the chosen table and appends the condition text
        /// unchanged as the last fragment. The condition therefore has to be valid after "FROM
        /// table", for example "WHERE ORCT.DocEntry &gt; 100". The HANA branch quotes the column
        /// and table names. The literal 'Y' ticks every row that is found.
        /// </summary>
        private static string BuildQuery(B1Form eventForm)
        {
            var sqlCondition = eventForm.UserDatasources[UserDataSource.ConditionSql].ValueAsString;
            var type = eventForm.ComboBoxes[ComboBox.PaymentType].GetDataSourceValueAsString();

            var sqlBuilder = new SqlBuilder();

            if (Addon.IsHanaConnection)
            {
                sqlBuilder.AppendFormat("SELECT");
                sqlBuilder.AppendFormat("'Y' AS {0},", DataTable.Result.Columns.Include);
                sqlBuilder.AppendFormat("{0}.\"DocEntry\" AS {1},", type, DataTable.Result.Columns.DocEntry);
                sqlBuilder.AppendFormat("{0}.\"DocNum\" AS {1},", type, DataTable.Result.Columns.DocNum);
                sqlBuilder.AppendFormat("{0}.\"CardCode\" AS {1},", type, DataTable.Result.Columns.BpCode);
                sqlBuilder.AppendFormat("{0}.\"CardName\" AS {1},", type, DataTable.Result.Columns.BpName);
                sqlBuilder.AppendFormat("{0}.\"ObjType\" AS {1}", type, DataTable.Result.Columns.Type);
                sqlBuilder.AppendFormat("FROM \"{0}\"", type);
                sqlBuilder.AppendFormat(sqlCondition);
            }
            else
            {
                sqlBuilder.AppendFormat("SELECT");
                sqlBuilder.AppendFormat("'Y' AS {0},", DataTable.Result.Columns.Include);
                sqlBuilder.AppendFormat("{0}.DocEntry AS {1},", type, DataTable.Result.Columns.DocEntry);
                sqlBuilder.AppendFormat("{0}.DocNum AS {1},", type, DataTable.Result.Columns.DocNum);
                sqlBuilder.AppendFormat("{0}.CardCode AS {1},", type, DataTable.Result.Columns.BpCode);
                sqlBuilder.AppendFormat("{0}.CardName AS {1},", type, DataTable.Result.Columns.BpName);
                sqlBuilder.AppendFormat("{0}.ObjType AS {1}", type, DataTable.Result.Columns.Type);
                sqlBuilder.AppendFormat("FROM {0}", type);
                sqlBuilder.AppendFormat(sqlCondition);
            }

            return sqlBuilder.ToString();
        }
        
        /// <summary>
        /// Empties the result rows and the count caption. It runs when the payment type changes, so
        /// rows from the old table cannot be executed.
        /// </summary>
        private static void ClearResults(B1Form eventForm)
        {
            eventForm.DataTables[DataTable.Result.Uid].Rows.Clear();
            eventForm.StaticTexts[StaticText.ResultCount].Caption = String.Empty;
        }

        /// <summary>
        /// ExecuteQuery fills the table from the SQL aliases. The count caption is set only after
        /// the query succeeds, because an exception skips that line.
        /// </summary>
        private static void LoadResults(B1Form eventForm, String sql)
        {
            var table = eventForm.DataTables[DataTable.Result.Uid];

            table.Rows.Clear();
            table.ExecuteQuery(sql);
            eventForm.StaticTexts[StaticText.ResultCount].Caption = String.Format(Translation.XResults, table.Rows.Count);
        }

        /// <summary>
        /// Hides the row headers and the DocEntry and Type columns. Business partner code, business
        /// partner name and document number are read-only and sortable, with linked object types
        /// set on the code and number columns. DocNum's link is what EventItem handles to open a
        /// payment.
        /// </summary>
        private static void FormatResultGrid(B1Form eventForm)
        {
            var grid = eventForm.Grids[Grid.Result];
            grid.RowHeaders.Width = 0;

            grid.CheckBoxColumns[DataTable.Result.Columns.Include].TitleObject.Caption = string.Empty;

            var bpCodeColumn = grid.EditTextColumns[DataTable.Result.Columns.BpCode];
            bpCodeColumn.TitleObject.Caption = SboTranslation.BpCode;
            bpCodeColumn.LinkedObjectType = "2";
            bpCodeColumn.TitleObject.Sortable = true;
            bpCodeColumn.Editable = false;

            var bpNameColumn = grid.EditTextColumns[DataTable.Result.Columns.BpName];
            bpNameColumn.TitleObject.Caption = SboTranslation.BpName;
            bpNameColumn.TitleObject.Sortable = true;
            bpNameColumn.Editable = false;

            grid.EditTextColumns[DataTable.Result.Columns.DocEntry].Visible = false;

            var docNumColumn = grid.EditTextColumns[DataTable.Result.Columns.DocNum];
            docNumColumn.TitleObject.Caption = SboTranslation.Document;
            docNumColumn.LinkedObjectType = "143";
            docNumColumn.TitleObject.Sortable = true;
            docNumColumn.Editable = false;

            var typeColumn = grid.ComboBoxColumns[DataTable.Result.Columns.Type];
            typeColumn.TitleObject.Caption = Translation.DocumentType;
            typeColumn.DisplayType = BoComboDisplayType.cdt_both;
            typeColumn.TitleObject.Sortable = true;
            typeColumn.Editable = false;
            typeColumn.Visible = false;

            grid.AutoResizeColumns();
        }

        /// <summary>
        /// Turns the selected table name into the object type that is used for conditions, the UDF
        /// grid, opening documents and the settings objects.
        /// </summary>
        private static string GetObjectType(B1Form eventForm)
        {
            var comboBox = eventForm.ComboBoxes[ComboBox.PaymentType];

            return ObjectType.GetFromTable(comboBox.GetDataSourceValueAsString());
        }

        /// <summary>
        /// Adds its own user data source, the cancel-date combo and the cancel button. The combo is
        /// moved to (20, 20) before both items are placed in the folder area.
        /// </summary>
        private static void DesignSpecial(B1Form form, B1Rectangle folderRectangle)
        {
            form.UserDatasources.Add(UserDataSource.CancelDateOption, BoDataType.dt_SHORT_TEXT, CheckBoxWidth);
            var dateOption = form.ComboBoxes.AddToPane(Panelevel.Special, ComboBox.CancelDateOption, true, UserDataSource.CancelDateOption, 150);
            var cancelButton = form.Buttons.AddToPane(Panelevel.Special, Button.CancelPayments, Translation.CancelSelectedPayments, 200);

            dateOption.Move(CheckBoxWidth, CheckBoxWidth);
            folderRectangle.PlaceItems(2, true, dateOption, cancelButton);
        }

        /// <summary>
        /// Restores OriginalDocumentDate, the same default that PopulateSpecial selects.
        /// </summary>
        private static void ResetSpecial(B1Form eventForm)
        {
            eventForm.ComboBoxes[ComboBox.CancelDateOption].SetDatasourceValue(PaymentCancellationSettings.CancellationDateOption.OriginalDocumentDate.ToString());
        }

        /// <summary>
        /// The combo values are enum names produced by ToString, so GrabSpecial can parse them back
        /// with Enum.TryParse. Values are shown with descriptions, and OriginalDocumentDate is
        /// preselected.
        /// </summary>
        private static void PopulateSpecial(B1Form eventForm)
        {
            var date = new System.Collections.Generic.Dictionary<string, string>
            {
                {PaymentCancellationSettings.CancellationDateOption.CurrentSystemDate.ToString(), Translation.CurrentSystemDate},
                {PaymentCancellationSettings.CancellationDateOption.OriginalDocumentDate.ToString(), Translation.OriginalDocumentDate}
            };

            var comboBox = eventForm.ComboBoxes[ComboBox.CancelDateOption];

            comboBox.ExpandType = BoExpandType.et_ValueDescription;
            comboBox.SetValidValues(date, true);
            comboBox.SetDatasourceValue(PaymentCancellationSettings.CancellationDateOption.OriginalDocumentDate.ToString());
        }

        /// <summary>
        /// Throws InvalidOperationException when the stored value does not parse as a
        /// CancellationDateOption, for example when it is empty.
        /// </summary>
        private void GrabSpecial(B1Form eventForm, PaymentCancellationSettings settings)
        {
            var value = eventForm.UserDatasources[UserDataSource.CancelDateOption].ValueAsString;
            PaymentCancellationSettings.CancellationDateOption dateOption;

            if (!Enum.TryParse(value, out dateOption))
            {
                throw new InvalidOperationException(String.Format("Cancellation date is invalid '{0}'", value));
            }

            settings.CancellationDate = dateOption;
        }

        /// <summary>
        /// Builds the UDF pane the same way DesignAdvanced builds its pane: the grid first, then
        /// the two hint texts below it.
        /// </summary>
        private static void DesignUdf(B1Form f, B1Rectangle folderRectangle)
        {
            var tip1 = f.StaticTexts.AddToPane(Panelevel.Udf, StaticText.TipUdfUseProperty, Translation.TipUseProperty, 525);
            tip1.ForeColorEx = TipColor;

            var tip2 = f.StaticTexts.AddToPane(Panelevel.Udf, StaticText.TipUdfUseSql, Translation.TipUseSql, 525);
            tip2.ForeColorEx = TipColor;

            var dataTable = DataTableUdf.Create(f);

            var grid = f.Grids.AddToPane(Panelevel.Udf, Grid.Udf, dataTable, FolderGridWidth, FolderGridHeight);

            folderRectangle.PlaceItems(1, false, grid);
            tip1.PlaceBelow(grid);
            tip2.PlaceBelow(tip1);
        }

        /// <summary>
        /// Returns a null value when invalid changes are being made
        /// </summary>
        private ManagerSettingsUdf GetUdfSettings(B1Form eventForm)
        {
            // Only rows whose change column is ticked are included. Each one is rebuilt from its
            // table, alias, type and size columns into a Udf object marked to be set, together
            // with the new value.
            var rows = eventForm.DataTables[DataTable.Udf.Uid].Rows.Where(x => x.GetValueAsBoolean(DataTableUdf.ChangeColumn));
            var udfs = new System.Collections.Generic.List<UdfHelper.Udf>();

            foreach (var row in rows)
            {
                var table = row.GetValueAsString(DataTableUdf.TableColumn);
                var id = row.GetValueAsInteger(DataTableUdf.IdColumn);
                var alias = row.GetValueAsString(DataTableUdf.AliasColumn);
                var description = row.GetValueAsString(DataTableUdf.DescriptionColumn);
                var type = row.GetValueAsString(DataTableUdf.TypeColumn);
                var editType = row.GetValueAsString(DataTableUdf.EditTypeColumn);
                var size = row.GetValueAsInteger(DataTableUdf.SizeIdColumn);
                var linkedTable = row.GetValueAsString(DataTableUdf.LinkedTableColumn);
                var value = row.GetValueAsString(DataTableUdf.ValueColumn);
                var udf = new UdfHelper.Udf(
                    table,
                    id,
                    alias,
                    description,
                    type,
                    editType,
                    size,
                    linkedTable,
                    true, value, null
                    );

                // A UDF with defined valid values needs a matching key, and the user is warned
                // otherwise. Example: valid keys {"A","B"} with the value "C" trigger the prompt.
                // A UDF with no valid values accepts any value without a prompt.
                var validValues = UdfHelper.GetValidValuesFromUdf(udf.Table, udf.Alias);

                if (validValues.Count > 0 && !validValues.ContainsKey(udf.Value))
                {
                    var warningMessageConfirmed = Notification.Prompt(Translation.SettingTheValueOfUdfToMayGiveIssuesAsItIsNotAValidValueContinueAnyway, udf.Alias, udf.Value);

                    // Declining any single warning cancels all UDF settings, including rows that
                    // were already accepted, and ExecuteUpdate then stops.
                    if (!warningMessageConfirmed)
                    {
                        return null;
                    }
                }

                udfs.Add(udf);
            }

            return new ManagerSettingsUdf(udfs);
        }

        /// <summary>
        /// Reads all three header values whether or not their boxes are ticked. The Update flags
        /// come from the check boxes beside each field.
        /// </summary>
        private PaymentUpdateSettings.PaymentHeaderSettings GetHeaderSettings(B1Form eventForm)
        {
            return new PaymentUpdateSettings.PaymentHeaderSettings
            {
                DocumentDate = eventForm.UserDatasources[UserDataSource.DocumentDate].ValueAsDateTime,
                Reference = eventForm.UserDatasources[UserDataSource.Reference].ValueAsString,
                Remarks = eventForm.UserDatasources[UserDataSource.Remarks].ValueAsString,
                UpdateDocumentDate = eventForm.UserDatasources[UserDataSource.ChangeDocumentDate].ValueAsBoolean,
                UpdateReference = eventForm.UserDatasources[UserDataSource.ChangeReference].ValueAsBoolean,
                UpdateRemarks = eventForm.UserDatasources[UserDataSource.ChangeRemarks].ValueAsBoolean
            };
        }

        /// <summary>
        /// Adds the header data sources and lays out three rows of label, check box and edit field.
        /// Reference is limited to 8 characters and Remarks to 254. The one-character change
        /// sources back the check boxes and are read as booleans.
        /// </summary>
        private static void DesignHeader(B1Form f, B1Rectangle folderRectangle)
        {
            f.UserDatasources.Add(UserDataSource.DocumentDate, BoDataType.dt_DATE);
            f.UserDatasources.Add(UserDataSource.Reference, BoDataType.dt_SHORT_TEXT, 8);
            f.UserDatasources.Add(UserDataSource.Remarks, BoDataType.dt_SHORT_TEXT, 254);
            f.UserDatasources.Add(UserDataSource.ChangeDocumentDate, BoDataType.dt_SHORT_TEXT, 1);
            f.UserDatasources.Add(UserDataSource.ChangeReference, BoDataType.dt_SHORT_TEXT, 1);
            f.UserDatasources.Add(UserDataSource.ChangeRemarks, BoDataType.dt_SHORT_TEXT, 1);

            var staticDocumentDate = f.StaticTexts.AddToPane(Panelevel.Header, StaticText.DocumentDate, Translation.DocumentDate);
            var checkBoxDocumentDate = f.CheckBoxes.AddToPane(Panelevel.Header, CheckBox.DocumentDate, string.Empty, UserDataSource.ChangeDocumentDate, CheckBoxWidth);
            var editDocumentDate = f.EditTexts.AddToPane(Panelevel.Header, EditText.DocumentDate, Translation.DocumentDate, UserDataSource.DocumentDate);

            var staticReference = f.StaticTexts.AddToPane(Panelevel.Header, StaticText.Reference, Translation.Reference);
            var checkBoxReference = f.CheckBoxes.AddToPane(Panelevel.Header, CheckBox.Reference, string.Empty, UserDataSource.ChangeReference, CheckBoxWidth);
            var editReference = f.EditTexts.AddToPane(Panelevel.Header, EditText.Reference, Translation.Reference, UserDataSource.Reference);

            var staticRemarks = f.StaticTexts.AddToPane(Panelevel.Header, StaticText.Remarks, SboTranslation.Remarks);
            var checkBoxRemarks = f.CheckBoxes.AddToPane(Panelevel.Header, CheckBox.Remarks, string.Empty, UserDataSource.ChangeRemarks, CheckBoxWidth);
            var editRemarks = f.EditTexts.AddToPane(Panelevel.Header, EditText.Remarks, SboTranslation.Remarks, UserDataSource.Remarks);

            folderRectangle.PlaceItems(3, true,
                staticDocumentDate,
                checkBoxDocumentDate,
                editDocumentDate,
                staticReference,
                checkBoxReference,
                editReference,
                staticRemarks,
                checkBoxRemarks,
                editRemarks
                );
        }

        /// <summary>
        /// Empties the three header values and unticks their change boxes, so a later run leaves
        /// those header fields as they are.
        /// </summary>
        private static void ResetHeader(B1Form eventForm)
        {
            eventForm.UserDatasources[UserDataSource.DocumentDate].ValueAsString = string.Empty;
            eventForm.UserDatasources[UserDataSource.Reference].ValueAsString = string.Empty;
            eventForm.UserDatasources[UserDataSource.Remarks].ValueAsString = string.Empty;
            eventForm.UserDatasources[UserDataSource.ChangeDocumentDate].ValueAsBoolean = false;
            eventForm.UserDatasources[UserDataSource.ChangeReference].ValueAsBoolean = false;
            eventForm.UserDatasources[UserDataSource.ChangeRemarks].ValueAsBoolean = false;
        }
    }
}
