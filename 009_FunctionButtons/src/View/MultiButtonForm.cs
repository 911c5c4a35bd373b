/*
 * Edits multi-button setups stored in a header table and a lines table, and keeps
 * MultiButtonController in step by refreshing it after each successful OK and after each removal.
 * A new record gets its code from MultiButtonController.GetNextCode when the Add menu runs, on
 * Duplicate, when the form opens in add mode, on an import whose code is taken, and after each
 * add. Validate rejects a save before the client writes it. When the four-argument OpenForm opens
 * the form, the added code is carried past the form's clearing in a user data source and written
 * into the requesting form's field, and this form then closes. Import and export use
 * MultiButtonImportExportController for one file, or open MultiButtonImportExportForm for several.
 */
using System;
using System.Globalization;
using System.Linq;
using FunctionButtons.Control;
using FunctionButtons.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace FunctionButtons.View
{
    /// <summary>
    /// The multi-button setup (UDO BOY_99_MBC): code, name and the entries of the button-combo,
    /// each with its caption, function and universal function; imports, exports and duplicates
    /// setups as XML.
    /// </summary>
    public class MultiButtonForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_99_MBC";
        /// <summary>
        /// Header table of the setups; SetNewCode, Validate and Import read its Code and Name
        /// fields.
        /// </summary>
        private const string Table = "@BOY_99_MBC";
        /// <summary>
        /// Lines table with one row per combo entry; Validate checks its fields U_BOY_CAP,
        /// U_BOY_TYPE and U_BOY_UF.
        /// </summary>
        private const string LinesTable = "@BOY_99_MBCL";

        private struct EditText
        {
            public const string Code = "BOY_2";
            public const string Name = "BOY_4";
        }

        /// <summary>
        /// UIDs of the lines matrix and its columns; DesignForm binds each column to a field of the
        /// lines table.
        /// </summary>
        private struct Matrix
        {
            public const string Lines = "BOY_5";
            public const string LineId = "BOY_5a";
            public const string Caption = "BOY_5b";
            public const string Function = "BOY_5c";
            public const string UniversalFunction = "BOY_5d";
        }

        private struct Button
        {
            public const string AddLine = "BOY_6";
            public const string RemoveLine = "BOY_7";
            public const string Import = "BOY_8";
            public const string Export = "BOY_9";
        }

        /// <summary>
        /// The field that opened this form to create a multi-button, which gets the new code.
        /// </summary>
        private struct Userdatasource
        {
            /// <summary>
            /// Stays empty unless the four-argument OpenForm filled it; after an add, EventItem
            /// uses this to choose between sending the code away and starting another new record.
            /// </summary>
            public const string TargetForm = "BOY_90";
            public const string TargetItem = "BOY_91";
            public const string TargetColumn = "BOY_92";
            /// <summary>
            /// Row of the target matrix or grid cell; it is not used when TargetColumn is empty.
            /// </summary>
            public const string TargetRow = "BOY_93";
            // The code given at the press of OK in add mode, before the form is cleared.
            public const string NewCode = "BOY_94";
        }

        public MultiButtonForm(AddonData addonData) : base(addonData)
        {
        }

        #region Events

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            // Before the client saves: only add and update modes need a code and a check.
            if (pVal.IsItemPressed(ButtonID.OK, EventState.Before) && (pVal.IsFormModeAdd || pVal.IsFormModeUpdate))
            {
                if (pVal.IsFormModeAdd)
                {
                    // A code the user typed is kept and only an empty one is filled; Validate
                    // still requires it to be a number.
                    SetNewCode(eventForm, false);
                    eventForm.UserDatasources[Userdatasource.NewCode].ValueAsString = eventForm.DBDatasources[Table].GetValueAsString("Code");
                }
                // On an error, setting BubbleEvent to false cancels the save and leaves the form
                // as it was.
                string error = Validate(eventForm);
                if (error != null)
                {
                    Notification.StatusbarError(error);
                    pVal.BubbleEvent = false;
                }
            }
            else if (pVal.IsItemPressed(ButtonID.OK, EventState.AfterSuccess))
            {
                // Runs after any successful OK, in add or update mode, so the controller reloads
                // the stored setups.
                MultiButtonController.Refresh();
                if (pVal.IsFormModeAdd)
                {
                    // A non-empty target form means the four-argument OpenForm opened this form.
                    if (!string.IsNullOrEmpty(eventForm.UserDatasources[Userdatasource.TargetForm].ValueAsString))
                    {
                        SendNewCodeToTarget(eventForm);
                    }
                    else
                    {
                        // The form is cleared after an add and stays in add mode, so the next
                        // record gets a fresh code at once.
                        SetNewCode(eventForm, true);
                    }
                }
            }
            else if (pVal.IsItemPressed(Button.AddLine))
            {
                eventForm.Matrixes[Matrix.Lines].Data.Add(pVal, eventForm.DBDatasources[LinesTable], true, Matrix.Caption, true);
            }
            else if (pVal.IsItemPressed(Button.RemoveLine))
            {
                // Lines are removed only after the user confirms; RemoveSelected is handed the
                // NoLineSelected text for the case where no line is selected.
                if (Notification.Prompt(SboTranslation.AreYouSureYouWantToDeleteTheSelectedLine))
                {
                    eventForm.Matrixes[Matrix.Lines].Data.RemoveSelected(pVal, eventForm.DBDatasources[LinesTable], true, Translation.NoLineSelected, true);
                }
            }
            else if (pVal.IsItemPressed(Button.Import))
            {
                Import(eventForm);
            }
            else if (pVal.IsItemPressed(Button.Export))
            {
                Export(eventForm);
            }
        }

        /// <summary>
        /// Shows the loaded record's lines in the matrix.
        /// </summary>
        public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            base.EventFormData(pVal, eventForm);
            // Only after a successful load, for example when browsing or after the find in
            // OpenForm, is the matrix refilled from the lines data source.
            if (pVal.FormTypeEx == FormType && pVal.IsDataLoad() && pVal.ActionSuccess)
            {
                eventForm.Matrixes[Matrix.Lines].LoadFromDataSource();
            }
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // Menu events can arrive with no form, and menu events for other forms are ignored.
            if (eventForm == null || eventForm.TypeEx != FormType)
            {
                return;
            }

            switch (pVal.MenuUID)
            {
                case B1MenuItem.Add:
                    if (!pVal.BeforeAction)
                    {
                        // After the client has switched to add mode, the empty record gets its
                        // code.
                        SetNewCode(eventForm, true);
                    }
                    break;
                case B1MenuItem.Duplicate:
                    // The copy is made here instead of by the client, with a new code, so saving
                    // adds a new multi-button.
                    if (pVal.BeforeAction)
                    {
                        pVal.BubbleEvent = false;
                        MultiButtonImportExportController.Duplicate(eventForm, Matrix.Lines);
                        SetNewCode(eventForm, true);
                    }
                    break;
                case B1MenuItem.Remove:
                    if (!pVal.BeforeAction)
                    {
                        // The setup is already removed at this point, so the controller reloads
                        // without it.
                        MultiButtonController.Refresh();
                    }
                    break;
            }
        }

        #endregion

        #region Code

        /// <summary>
        /// Why the multi-button on the form cannot be saved, or null. The code must be a number,
        /// since the combo's values "code_line" are parsed back to numbers.
        /// </summary>
        private static string Validate(B1Form eventForm)
        {
            B1DBDatasource header = eventForm.DBDatasources[Table];
            int number;
            // NumberStyles.None accepts plain digits only: "12" passes, while "-1", " 12", "1,2",
            // "+3" and values above int.MaxValue fail, so a stored code parses back as an int.
            if (!int.TryParse(header.GetValueAsString("Code"), NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                return Translation.MultiButtonCodeMustBeANumber;
            }
            if (string.IsNullOrEmpty(header.GetValueAsString("Name")))
            {
                return Translation.MultiButtonNameIsMissing;
            }

            // The matrix holds edits that the lines data source does not have yet; flushing first
            // makes the loop see what the user typed.
            eventForm.Matrixes[Matrix.Lines].FlushToDataSource();
            B1DBDatasource lines = eventForm.DBDatasources[LinesTable];
            // Returns the first problem found; a setup with no lines passes.
            for (int n = 0; n < lines.Size; n++)
            {
                if (string.IsNullOrEmpty(lines.GetValueAsString("U_BOY_CAP", n)) || string.IsNullOrEmpty(lines.GetValueAsString("U_BOY_TYPE", n)))
                {
                    return Translation.MultiButtonLineNeedsCaptionAndFunction;
                }
                // Only function type 036 requires a universal function; other types may leave it
                // empty.
                if (lines.GetValueAsString("U_BOY_TYPE", n) == "036" && string.IsNullOrEmpty(lines.GetValueAsString("U_BOY_UF", n)))
                {
                    return Translation.MultiButtonLineNeedsUniversalFunction;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the record the next free code; unless always, only when the code is empty.
        /// </summary>
        private static void SetNewCode(B1Form eventForm, bool always)
        {
            B1DBDatasource header = eventForm.DBDatasources[Table];
            if (always || string.IsNullOrEmpty(header.GetValueAsString("Code")))
            {
                // When always is true, the next code overwrites any existing one, as happens for
                // Duplicate and for import clashes.
                header.SetValue("Code", MultiButtonController.GetNextCode(null));
            }
        }

        /// <summary>
        /// Writes the new multi-button's code into the field that opened this form, and closes it.
        /// </summary>
        private static void SendNewCodeToTarget(B1Form eventForm)
        {
            string code = eventForm.UserDatasources[Userdatasource.NewCode].ValueAsString;
            string column = eventForm.UserDatasources[Userdatasource.TargetColumn].ValueAsString;
            string item = eventForm.UserDatasources[Userdatasource.TargetItem].ValueAsString;
            int row = eventForm.UserDatasources[Userdatasource.TargetRow].ValueAsInteger;
            // A missing target form or item, or a wrong column, throws in this block; the error is
            // shown and this form stays open in add mode with a fresh code. The setup already
            // added is kept, but its code does not reach the target.
            try
            {
                B1Form target = B1Form.GetForm(eventForm.UserDatasources[Userdatasource.TargetForm].ValueAsString);
                // Without a column the target is an edit text; with a column, the item's type
                // decides between a grid's data table and a matrix column.
                if (string.IsNullOrEmpty(column))
                {
                    target.EditTexts[item].ValueAsString = code;
                }
                else if (target.Items[item].Type == BoFormItemTypes.it_GRID)
                {
                    target.Grids[item].DataTable.SetValue(column, row, code);
                }
                else
                {
                    target.Matrixes[item].Columns[column].SetValue(row, code);
                }
                // The form closes only after the code has been written.
                eventForm.Close();
            }
            catch (Exception e)
            {
                Notification.StatusbarError(e.Message);
                SetNewCode(eventForm, true);
            }
        }

        /// <summary>
        /// One file into this form as a new record, or several through the import form.
        /// </summary>
        private static void Import(B1Form eventForm)
        {
            // Button1 is One and Button2 is Multiple; Cancel, or any other answer, does nothing.
            switch (Notification.Prompt(SboTranslation.ImportOneOrMultipleConfigurations, SboTranslation.One, SboTranslation.Multiple, SboTranslation.Cancel))
            {
                case MessageBoxButton.Button1:
                    string file = OpenFileDialog.ChooseFile(CommonDialogFilterTypes.XmlFiles);
                    // An empty path means the dialog was cancelled.
                    if (string.IsNullOrEmpty(file))
                    {
                        return;
                    }
                    if (!MultiButtonImportExportController.IsMultiButtonConfiguration(file))
                    {
                        Notification.MessageBox(string.Format(SboTranslation.TheFileYouHaveSelectedIsNotValid, Translation.MultiButtonFileKind));
                        return;
                    }
                    try
                    {
                        // Add mode comes first, so the imported values fill a new record rather
                        // than the loaded one.
                        eventForm.SwitchToAdd();
                        MultiButtonImportExportController.Import(file, eventForm, Matrix.Lines);
                        // A code already in use is replaced, so saving adds a new multi-button.
                        string code = eventForm.DBDatasources[Table].GetValueAsString("Code");
                        if (MultiButtonController.GetConfigurations().Any(x => x.Code == code))
                        {
                            SetNewCode(eventForm, true);
                        }
                    }
                    catch (Exception e)
                    {
                        // The form stays in add mode with whatever the import had filled in before
                        // the error.
                        Notification.MessageBox(SboTranslation.ErrorDuringImport + " (" + e.Message + ")");
                    }
                    break;
                case MessageBoxButton.Button2:
                    MultiButtonImportExportForm.OpenForm(MultiButtonImportExportForm.Panelevel.Import);
                    break;
            }
        }

        /// <summary>
        /// The record on the form to one file, or several through the export form (only that when
        /// no record is loaded).
        /// </summary>
        private static void Export(B1Form eventForm)
        {
            // OK and update mode mean a record is loaded, so exporting just that record is
            // offered; in other modes the export form opens directly.
            if (eventForm.Mode == BoFormMode.fm_OK_MODE || eventForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                switch (Notification.Prompt(SboTranslation.ExportThisOrMultipleConfigurations, SboTranslation.This, SboTranslation.Multiple, SboTranslation.Cancel))
                {
                    case MessageBoxButton.Button1:
                        string file = SaveFileDialog.ChooseFile(CommonDialogFilterTypes.XmlFiles);
                        if (!string.IsNullOrEmpty(file))
                        {
                            MultiButtonImportExportController.Export(eventForm, file);
                            Notification.StatusbarSuccess(SboTranslation.ExportComplete);
                        }
                        // Returns whether or not a file was chosen; only a chosen file is written.
                        return;
                    case MessageBoxButton.Button2:
                        // Multiple leaves the switch and continues to the export form below.
                        break;
                    default:
                        return;
                }
            }
            // The controller reloads before the export form opens.
            MultiButtonController.Refresh();
            MultiButtonImportExportForm.OpenForm(MultiButtonImportExportForm.Panelevel.Export);
        }

        #endregion

        #region Design

        /// <summary>
        /// Opens the form on the multi-button with this code (an empty code: in add mode).
        /// </summary>
        public static void OpenForm(string code)
        {
            B1Form form = DesignForm();
            try
            {
                form.Freeze();
                // An empty code starts a new record with a fresh code. Otherwise the client's find
                // mode is used: the code goes into the browse field and OK runs the search, whose
                // data-load event fills the matrix.
                if (string.IsNullOrEmpty(code))
                {
                    form.SwitchToAdd();
                    SetNewCode(form, true);
                }
                else
                {
                    form.SwitchToFind();
                    form.EditTexts[EditText.Code].Value = code;
                    form.Buttons[ButtonID.OK].Click();
                }
            }
            finally
            {
                // Unfreezing in finally keeps an exception during the find from leaving the form
                // frozen.
                form.UnFreeze();
            }
        }

        /// <summary>
        /// Opens the form on a new multi-button whose code, once added, is written into the edit
        /// text, or the matrix or grid cell (column, row), of the form that asked for it.
        /// </summary>
        public static void OpenForm(string formUid, string itemUid, string columnUid, int row)
        {
            OpenForm(string.Empty);
            // Relies on the form just opened by OpenForm being the active form.
            B1Form form = B1Form.ActiveForm;
            form.UserDatasources[Userdatasource.TargetForm].ValueAsString = formUid;
            form.UserDatasources[Userdatasource.TargetItem].ValueAsString = itemUid;
            // Null becomes empty, which SendNewCodeToTarget treats as an edit-text target.
            form.UserDatasources[Userdatasource.TargetColumn].ValueAsString = columnUid ?? string.Empty;
            form.UserDatasources[Userdatasource.TargetRow].ValueAsInteger = row;
            // The code is already filled, so the cursor starts in the name.
            form.EditTexts[EditText.Name].Focus();
        }

        private static B1Form DesignForm()
        {
            B1Form form = B1Form.GetFromXml(FormType);
            if (form != null)
            {
                return form;
            }

            // Built only when GetFromXml finds no saved layout; SaveToXML at the end stores it for
            // later calls.
            form = new B1Form(Translation.MultiButtonConfiguration, FormType, BoFormBorderStyle.fbs_Fixed, 560, 360, FormType);
            form.UserDatasources.Add(Userdatasource.TargetForm, BoDataType.dt_SHORT_TEXT, 100);
            form.UserDatasources.Add(Userdatasource.TargetItem, BoDataType.dt_SHORT_TEXT, 20);
            form.UserDatasources.Add(Userdatasource.TargetColumn, BoDataType.dt_SHORT_TEXT, 20);
            // The row is a long number; the text sizes limit the form UID, item UID, column UID
            // and code that these sources can hold.
            form.UserDatasources.Add(Userdatasource.TargetRow, BoDataType.dt_LONG_NUMBER, -1);
            form.UserDatasources.Add(Userdatasource.NewCode, BoDataType.dt_SHORT_TEXT, 50);

            B1StaticText codeText = form.StaticTexts.Add("BOY_1", SboTranslation.Code, 100);
            B1StaticText nameText = form.StaticTexts.Add("BOY_3", SboTranslation.Name, 100);
            B1EditText code = form.EditTexts.Add(EditText.Code, SboTranslation.Code, Table, "Code", 150);
            B1EditText name = form.EditTexts.Add(EditText.Name, SboTranslation.Name, Table, "Name", 300);
            // Disabled in OK mode, so the code of a loaded setup cannot be changed there.
            code.SetEnabledStatus(BoAutoFormMode.afm_Ok, false);

            B1Matrix lines = form.Matrixes.Add(Matrix.Lines, 530, 220, BoMatrixSelect.ms_Single);
            // LineId is shown as the row number "#"; the other three columns are the fields that
            // Validate checks.
            lines.Columns.AddEditText(Matrix.LineId, "#", 25, false, true, LinesTable, "LineId");
            lines.Columns.AddEditText(Matrix.Caption, Translation.Caption, 200, true, true, LinesTable, "U_BOY_CAP");
            lines.Columns.AddEditText(Matrix.Function, Translation.Function, 80, true, true, LinesTable, "U_BOY_TYPE");
            lines.Columns.AddEditText(Matrix.UniversalFunction, Translation.UniversalFunction, 120, true, true, LinesTable, "U_BOY_UF");
            B1Button addLine = form.Buttons.Add(Button.AddLine, SboTranslation.Add);
            B1Button removeLine = form.Buttons.Add(Button.RemoveLine, SboTranslation.Remove);

            // Export is anchored bottom right, and Import is placed to its left.
            form.Buttons.AddBottomRight(Button.Export, SboTranslation.Export);
            form.Buttons.Add(Button.Import, SboTranslation.Import).PlaceLeftTo(Button.Export);

            codeText.Move(5, 5);
            // Lays out the code and name labels with their edit texts from the top-left corner,
            // then puts the matrix below them with its add and remove buttons beside it.
            form.PlaceItems(2, true, codeText, code, nameText, name);
            lines.PlaceBelow(nameText, 10);
            lines.PlaceRelatedButtons(5, addLine, removeLine);

            // Browsing by the code field gives the form record navigation and gives the find in
            // OpenForm its key.
            form.BrowseBy = EditText.Code;
            form.AddSupportForHebrewLanguage();
            form.SaveToXML();
            return form;
        }

        #endregion
    }
}
