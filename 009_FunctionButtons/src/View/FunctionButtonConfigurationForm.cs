/*
 * Holds the setup window for one configuration, a record of the BOY_BUTTONS_EX object with header
 * fields and a matrix of button lines. Opening it builds and freezes a new window each time. It
 * then either finds the stored configuration whose form type matches, or prefills a new record
 * with one default line. Before OK in add or update mode, the matrix is flushed into the line
 * table and the configuration is checked; a failed check stops the save. After a successful save,
 * the configurations are read again and the add-on's event filter is rebuilt. Two matrix columns
 * take their value from a choose-from-list, written straight into the line table.
 */
using System.Collections.Generic;
using System.Linq;
using FunctionButtons.Control;
using FunctionButtons.LRF;
using FunctionButtons.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.Model;

namespace FunctionButtons.View
{
    /// <summary>
    /// The function-button setup form (BOY_BUTTON_CONFIG) over UDO BOY_BUTTONS_EX: the form type,
    /// users and sizes, and the buttons in a matrix. Opened by the right-click entry
    /// BOY_BUTTONS_ADD on a window, with that window's configuration or a new one for its type.
    /// </summary>
    public class FunctionButtonConfigurationForm : ModuleFormAdapter
    {
        /// <summary>
        /// Every item event reaches EventItem, and only events whose form type equals this value
        /// are handled there.
        /// </summary>
        public const string FormType = "BOY_BUTTON_CONFIG";
        /// <summary>
        /// The window is bound to this object. Table is its header data source and LineTable its
        /// line data source, which the matrix columns, row adding and removal all use.
        /// </summary>
        private const string Udo = "BOY_BUTTONS_EX";
        private const string Table = "@BOY_BUTTONS_EX";
        private const string LineTable = "@BOY_BUTTONS_EXL";

        /// <summary>
        /// Item UIDs of the header fields, matrix and row buttons. Code is also the BrowseBy item,
        /// and OpenForm types into it to find a stored record.
        /// </summary>
        private struct Item
        {
            public const string Code = "BOY_E1";
            public const string Name = "BOY_E2";
            public const string FormType = "BOY_E3";
            public const string Users = "BOY_E4";
            public const string FormWidth = "BOY_E5";
            public const string FormHeight = "BOY_E6";
            public const string ButtonWidth = "BOY_E7";
            public const string Active = "BOY_CB1";
            public const string Matrix = "BOY_M1";
            public const string AddRow = "BOY_B1";
            public const string RemoveRow = "BOY_B2";
        }

        /// <summary>
        /// Matrix column UIDs. ChooseFromListOfColumn acts only on UniversalFunction and
        /// MultiButton and ignores the other columns.
        /// </summary>
        private struct Column
        {
            public const string LineId = "BOY_C0";
            public const string ButtonUid = "BOY_C1";
            public const string Caption = "BOY_C2";
            public const string Function = "BOY_C3";
            public const string UniversalFunction = "BOY_C4";
            public const string MultiButton = "BOY_C5";
            public const string InOkMode = "BOY_C6";
            public const string InAddMode = "BOY_C7";
            public const string InFindMode = "BOY_C8";
            public const string FormattedSearchTarget = "BOY_C9";
            public const string FormattedSearchColumn = "BOY_C10";
            public const string FormattedSearchIdentifier = "BOY_C11";
            public const string Arguments = "BOY_C12";
        }

        /// <summary>
        /// Choose-from-list UIDs registered in DesignForm and attached to the UniversalFunction and
        /// MultiButton columns.
        /// </summary>
        private struct ChooseFromList
        {
            public const string UniversalFunction = "BOY_CF1";
            public const string MultiButton = "BOY_CF2";
        }

        public FunctionButtonConfigurationForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// Acts only after the menu action and only when a window is known. The entry is removed
        /// before the setup opens, and the type of the window the menu was used on is what OpenForm
        /// looks up.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            if (pVal.MenuUID == "BOY_BUTTONS_ADD" && !pVal.BeforeAction && eventForm != null)
            {
                B1MenuItem.RemoveMenuItem("BOY_BUTTONS_ADD");
                OpenForm(eventForm.TypeEx);
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Events of other windows pass through the base handler only.
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            // Setting BubbleEvent to the result of Validate cancels the save when the check fails.
            // OK in find or OK mode does not save, so it is not checked.
            if (pVal.IsItemPressed(ButtonID.OK, EventState.Before) && (pVal.IsFormModeAdd || pVal.IsFormModeUpdate))
            {
                pVal.BubbleEvent = Validate(eventForm);
            }
            else if (pVal.IsItemPressed(ButtonID.OK, EventState.AfterSuccess) && (pVal.IsFormModeAdd || pVal.IsFormModeUpdate))
            {
                // Once the record is stored, the configurations are read again and the event
                // filter is rebuilt from them.
                ConfigurationController.Refresh();
                Addon.SetupEventFilter();
            }
            else if (pVal.IsItemPressed(Item.AddRow))
            {
                // Appends a row to the line data source and the matrix. Column.ButtonUid is passed
                // as the column for the new row.
                eventForm.Matrixes[Item.Matrix].Data.Add(pVal, eventForm.DBDatasources[LineTable], true, Column.ButtonUid, true);
            }
            else if (pVal.IsItemPressed(Item.RemoveRow))
            {
                // Removes the selected matrix row from the line data source; with no row selected,
                // Translation.NoLineSelected is reported.
                eventForm.Matrixes[Item.Matrix].Data.RemoveSelected(pVal, eventForm.DBDatasources[LineTable], true, Translation.NoLineSelected, true);
            }
            else if (pVal.EventType == BoEventTypes.et_CHOOSE_FROM_LIST && pVal.ItemUID == Item.Matrix)
            {
                // Choose-from-list events of the matrix are routed by column in
                // ChooseFromListOfColumn.
                ChooseFromListOfColumn(pVal, eventForm);
            }
        }

        /// <summary>
        /// Before the list opens its "New" button is made ready for the cell; after a pick the
        /// chosen code goes into the cell.
        /// </summary>
        private static void ChooseFromListOfColumn(B1ItemEvent pVal, B1Form eventForm)
        {
            // Only the two columns bound to a choose-from-list are handled.
            if (pVal.ColUID != Column.UniversalFunction && pVal.ColUID != Column.MultiButton)
            {
                return;
            }
            // Before the list opens, this window's UID, the target type, matrix, column and row
            // are handed to ChooseFromListForm, and the method returns.
            if (pVal.BeforeAction)
            {
                var target = pVal.ColUID == Column.UniversalFunction ? AddTargetType.UniversalFunction : AddTargetType.MultiButton;
                ChooseFromListForm.ReadyForOpen(eventForm.UniqueID, target, Item.Matrix, pVal.ColUID, pVal.Row);
                return;
            }
            // After the list closes, a null or empty selection (for example a cancelled list)
            // changes nothing.
            var selected = pVal.SelectedObjects;
            if (selected == null || selected.Rows.Count == 0)
            {
                return;
            }
            var matrix = eventForm.Matrixes[Item.Matrix];
            // The flush copies values typed into other cells into the data source first. Without
            // it, LoadFromDataSource below would overwrite them with the older stored values.
            matrix.FlushToDataSource();
            // UniversalFunction writes to U_BOY_UF, MultiButton to U_BOY_MB. The matrix row is
            // one-based and the data source offset zero-based, so row 3 is written at offset 2.
            string field = pVal.ColUID == Column.UniversalFunction ? "U_BOY_UF" : "U_BOY_MB";
            eventForm.DBDatasources[LineTable].SetValue(field, pVal.Row - 1, selected.GetValueAsString("Code", 0));
            matrix.LoadFromDataSource();
            // Writing to the data source does not change the form mode, so OK mode is switched to
            // update mode for OK to save the pick.
            if (eventForm.Mode == BoFormMode.fm_OK_MODE)
            {
                eventForm.Mode = BoFormMode.fm_UPDATE_MODE;
            }
        }

        /// <summary>
        /// Checks the configuration on the form through ConfigurationController.ValidateConfiguration;
        /// false, with the findings in the status bar, when it may not be saved.
        /// </summary>
        private static bool Validate(B1Form form)
        {
            // In add mode an empty or blank Code is filled with the next free code before the
            // check, so the configuration checked and saved carries a code.
            var header = form.DBDatasources[Table];
            if (form.Mode == BoFormMode.fm_ADD_MODE && header.GetValueAsString("Code").Trim().Length == 0)
            {
                header.SetValue("Code", ConfigurationController.GetNextCode());
            }
            // Matrix edits are flushed so ReadConfiguration sees what is on screen, not the last
            // loaded values.
            form.Matrixes[Item.Matrix].FlushToDataSource();
            var result = ConfigurationController.ValidateConfiguration(ReadConfiguration(form));
            if (result.Count > 0)
            {
                // All findings go into one status bar message joined by "; ", for example two
                // findings "A" and "B" show as "A; B".
                Notification.StatusbarError(string.Join("; ", result.Select(x => x.Message)));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads trimmed values from both data sources: header Code, form type and users, plus UID,
        /// caption, function, universal function and multi button of every line. Sizes, the active
        /// flag, mode flags, formatted search fields and arguments are not read. Every line row
        /// becomes a button, blank rows included.
        /// </summary>
        private static Configuration ReadConfiguration(B1Form form)
        {
            var header = form.DBDatasources[Table];
            var lines = form.DBDatasources[LineTable];
            var configuration = new Configuration
            {
                Code = header.GetValueAsString("Code").Trim(),
                FormType = header.GetValueAsString("U_BOY_FTEX").Trim(),
                Users = header.GetValueAsString("U_BOY_USR").Trim(),
                Buttons = new List<ConfigurationButton>()
            };
            for (int row = 0; row < lines.Size; row++)
            {
                configuration.Buttons.Add(new ConfigurationButton
                {
                    ButtonUid = lines.GetValueAsString("U_BOY_UID", row).Trim(),
                    Caption = lines.GetValueAsString("U_BOY_CAP", row).Trim(),
                    Function = lines.GetValueAsString("U_BOY_FUNC", row).Trim(),
                    UniversalFunction = lines.GetValueAsString("U_BOY_UF", row).Trim(),
                    MultiButton = lines.GetValueAsString("U_BOY_MB", row).Trim()
                });
            }
            return configuration;
        }

        /// <summary>
        /// Opens the setup of the form type: its configuration when there is one, else a new one
        /// with the form type filled in.
        /// </summary>
        public static void OpenForm(string formType)
        {
            // DesignForm leaves the window frozen; it is unfrozen at the end, after the data is in
            // place.
            var form = DesignForm();
            // Takes the first stored configuration with exactly this form type; when several
            // match, the later ones are not opened.
            var existing = ConfigurationController.GetConfigurations().FirstOrDefault(x => x.FormType == formType);
            if (existing != null)
            {
                // Find mode, the code in the BrowseBy item and a click on OK load the stored
                // record. The matrix is then refilled from the loaded line data source.
                form.Mode = BoFormMode.fm_FIND_MODE;
                form.EditTexts[Item.Code].ValueAsString = existing.Code;
                form.Buttons[ButtonID.OK].Click();
                form.Matrixes[Item.Matrix].LoadFromDataSource();
            }
            else
            {
                // New record: the code comes from GetNextCode, and both Name and U_BOY_FTEX are
                // set to the form type.
                var header = form.DBDatasources[Table];
                header.SetValue("Code", ConfigurationController.GetNextCode());
                header.SetValue("Name", formType);
                header.SetValue("U_BOY_FTEX", formType);
                var lines = form.DBDatasources[LineTable];
                // One line is inserted at offset 0 with LineId 1 and fixed UID and function
                // values. It is marked for OK and add mode but not for find mode, and
                // LoadFromDataSource shows it in the matrix.
                lines.InsertRecord(0);
                lines.SetValue("LineId", 0, 1);
                lines.SetValue("U_BOY_UID", 0, "BOY_991");
                lines.SetValue("U_BOY_FUNC", 0, "037");
                lines.SetValue("U_BOY_AOK", 0, "Y");
                lines.SetValue("U_BOY_AADD", 0, "Y");
                lines.SetValue("U_BOY_AFIND", 0, "N");
                form.Matrixes[Item.Matrix].LoadFromDataSource();
            }
            form.UnFreeze();
        }

        private static B1Form DesignForm()
        {
            // A sizable 760 by 400 window bound to the object Udo. It is frozen while items are
            // added, and the caller unfreezes it.
            var form = new B1Form(Translation.FunctionButtonConfiguration, FormType, BoFormBorderStyle.fbs_Sizable, 760, 400, Udo, true);
            form.Freeze();
            // Choose-from-lists for the two matrix columns; each value is the object the list
            // picks from.
            form.ChooseFromLists.Add(ChooseFromList.UniversalFunction, "BOY_41_FUNCTIONS");
            form.ChooseFromLists.Add(ChooseFromList.MultiButton, "BOY_99_MBC");

            // Header fields bound to the header table. Each call passes the UID, caption, table,
            // field and width.
            var code = form.EditTexts.Add(Item.Code, SboTranslation.Code, Table, "Code", 120);
            var name = form.EditTexts.Add(Item.Name, SboTranslation.Name, Table, "Name", 120);
            var formType = form.EditTexts.Add(Item.FormType, Translation.FormType, Table, "U_BOY_FTEX", 120);
            var users = form.EditTexts.Add(Item.Users, SboTranslation.UsersEmptyAll, Table, "U_BOY_USR", 200);
            var formWidth = form.EditTexts.Add(Item.FormWidth, Translation.FormWidth, Table, "U_BOY_FW", 60);
            var formHeight = form.EditTexts.Add(Item.FormHeight, Translation.FormHeight, Table, "U_BOY_FH", 60);
            var buttonWidth = form.EditTexts.Add(Item.ButtonWidth, Translation.ButtonWidth, Table, "U_BOY_BW", 60);
            var active = form.CheckBoxes.Add(Item.Active, SboTranslation.Active, Table, "U_BOY_ACT", 80);
            // Code, name, form type and users stack in a left column from (120, 5). The three size
            // fields and the active box stack in a right column from (480, 5). The matrix at y 100
            // sits below both.
            code.Move(120, 5);
            name.PlaceBelow(code);
            formType.PlaceBelow(name);
            users.PlaceBelow(formType);
            formWidth.Move(480, 5);
            formHeight.PlaceBelow(formWidth);
            buttonWidth.PlaceBelow(formHeight);
            active.PlaceBelow(buttonWidth);

            // A single-select matrix of 620 by 250. Each column is bound to a field of the line
            // table.
            var matrix = form.Matrixes.Add(Item.Matrix, 620, 250, BoMatrixSelect.ms_Single);
            matrix.Move(5, 100);
            matrix.Columns.AddEditText(Column.LineId, "#", 20, false, true, LineTable, "LineId");
            matrix.Columns.AddEditText(Column.ButtonUid, Translation.ItemUid, 60, true, true, LineTable, "U_BOY_UID");
            matrix.Columns.AddEditText(Column.Caption, Translation.Caption, 90, true, true, LineTable, "U_BOY_CAP");
            matrix.Columns.AddEditText(Column.Function, Translation.Function, 50, true, true, LineTable, "U_BOY_FUNC");
            var universalFunction = matrix.Columns.AddEditText(Column.UniversalFunction, Translation.UniversalFunction, 70, true, true, LineTable, "U_BOY_UF");
            // With alias Code, the list filters on the typed Code, and ChooseFromListOfColumn
            // writes the chosen object's Code into the cell.
            universalFunction.ChooseFromListUID = ChooseFromList.UniversalFunction;
            universalFunction.ChooseFromListAlias = "Code";
            var multiButton = matrix.Columns.AddEditText(Column.MultiButton, Translation.MultiButton, 70, true, true, LineTable, "U_BOY_MB");
            multiButton.ChooseFromListUID = ChooseFromList.MultiButton;
            multiButton.ChooseFromListAlias = "Code";
            // Per-mode flags of a button; OpenForm's default line sets them to Y, Y and N.
            matrix.Columns.AddCheckBox(Column.InOkMode, Translation.InOkMode, 50, true, true, LineTable, "U_BOY_AOK");
            matrix.Columns.AddCheckBox(Column.InAddMode, Translation.InAddMode, 50, true, true, LineTable, "U_BOY_AADD");
            matrix.Columns.AddCheckBox(Column.InFindMode, Translation.InFindMode, 50, true, true, LineTable, "U_BOY_AFIND");
            matrix.Columns.AddEditText(Column.FormattedSearchTarget, Translation.FormattedSearchTarget, 60, true, true, LineTable, "U_BOY_FSTRG");
            matrix.Columns.AddEditText(Column.FormattedSearchColumn, Translation.FormattedSearchColumn, 60, true, true, LineTable, "U_BOY_FSCOL");
            matrix.Columns.AddEditText(Column.FormattedSearchIdentifier, Translation.FormattedSearchIdentifier, 60, true, true, LineTable, "U_BOY_FSID");
            matrix.Columns.AddEditText(Column.Arguments, SboTranslation.Arguments, 100, true, true, LineTable, "U_BOY_ARGS");

            var addRow = form.Buttons.Add(Item.AddRow, SboTranslation.Add);
            var removeRow = form.Buttons.Add(Item.RemoveRow, SboTranslation.Remove);
            // The add and remove buttons are placed relative to the matrix.
            matrix.PlaceRelatedButtons(addRow, removeRow);
            // Record browsing is keyed on the Code item, which OpenForm's find also fills.
            form.BrowseBy = Item.Code;
            return form;
        }
    }
}
