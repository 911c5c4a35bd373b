/*
 * Shows a dialog where the user edits a list of file paths for extra attachments, then sends the
 * list back to the form that opened it. OpenForm builds or loads the layout and stores the
 * caller's form UID and the ignore flag in user data sources. It also splits the
 * semicolon-separated input into one grid row per path. While the dialog is open, EventItem routes
 * the Add, Remove and OK buttons, and double-clicks on the path column, to the private handlers.
 * On OK, UpdateParentForm rejoins the non-empty paths into a semicolon string, passes it with the
 * flag to ReportActionForm.UpdateAdditionalAttachments for the stored parent, and closes the
 * dialog.
 */
using System;
using System.Drawing;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SBO.UI.Dialogs;
using SBO.AddonLogic.LRF;

namespace B1Print.View
{
    public class AdditionalAttachmentsForm : ModuleFormAdapter
    {

        /// <summary>
        /// The form type is used to load the form with GetFromXml, to create it in DesignForm and
        /// to filter item events in EventItem. The structs at the end hold the item UIDs inside
        /// this form.
        /// </summary>
        public const string FormType = "BOY_85_ADDAFORM";

        public AdditionalAttachmentsForm(AddonData addonData) : base(addonData) { }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // The base handler runs first for every event. Column selection on the attachments
            // grid is then disabled before the form type is checked, passing FormType along with
            // the grid UID.
            base.EventItem(pVal, eventForm);
            pVal.DisableGridColumnSelect(FormType, Grid.AdditionalAttachments);

            // At most one branch runs per event, and button presses are tested before the
            // double-click. Events from other form types pass through with nothing more done.
            if (pVal.FormTypeEx == FormType)
            {
                if (pVal.IsItemPressed(Buttons.Add))
                {
                    AddLine(eventForm);
                }
                else if (pVal.IsItemPressed(Buttons.Remove))
                {
                    RemoveLine(eventForm);
                }
                else if (pVal.IsItemPressed(Buttons.Ok))
                {
                    UpdateParentForm(eventForm);
                }
                else if (pVal.IsDoubleClick(Grid.AdditionalAttachments, DataTable.AdditionalAttachments.Columns.FilePath))
                {
                    SelectFile(pVal, eventForm);
                }
            }
        }

        /// <summary>
        /// Writes the chosen path into the FilePath cell of the double-clicked row (pVal.Row). If
        /// ChooseFile returns null or an empty string, the cell keeps its old value. The form is
        /// frozen while the dialog is up and unfrozen in finally, so it is released even if the
        /// dialog or SetValue throws.
        /// </summary>
        private static void SelectFile(B1ItemEvent pVal, B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                var pathToFile = OpenFileDialog.ChooseFile();
                if (!string.IsNullOrEmpty(pathToFile))
                {
                    eventForm.Grids[Grid.AdditionalAttachments].DataTable.SetValue(DataTable.AdditionalAttachments.Columns.FilePath, pVal.Row, pathToFile);
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Appends an empty row through the grid's own DataTable and clicks the FilePath cell of
        /// the new last row. For example, with 3 rows the table grows to 4 and the cell at index 3
        /// (4 minus 1) is clicked.
        /// </summary>
        private static void AddLine(B1Form eventForm)
        {
            var grid = eventForm.Grids[Grid.AdditionalAttachments];
            var dataTable = grid.DataTable;

            dataTable.Rows.Add();
            grid.Columns[DataTable.AdditionalAttachments.Columns.FilePath].Click(dataTable.Rows.Count - 1);
        }

        /// <summary>
        /// Needs at least one selected row; otherwise only a status bar error is shown. After the
        /// user confirms the prompt, only the first selected row in row order is removed. Its grid
        /// index goes through GetDataTableRowIndex first because grid row numbers and data table
        /// row numbers need not match. The row is removed from the data table the grid was created
        /// over in DesignForm.
        /// </summary>
        private void RemoveLine(B1Form eventForm)
        {
            var grid = eventForm.Grids[Grid.AdditionalAttachments];

            if (grid.Rows.SelectedRows.Count > 0)
            {
                if (Notification.Prompt(SboTranslation.AreYouSureYouWantToDeleteTheSelectedLine))
                {
                    var rowIndex = grid.Rows.SelectedRows.Item(0, SAPbouiCOM.BoOrderType.ot_RowOrder);
                    var selectedRow = grid.GetDataTableRowIndex(rowIndex);

                    eventForm.DataTables[DataTable.AdditionalAttachments.Uid].Rows.Remove(selectedRow);
                }
            }
            else
            {
                Notification.StatusbarError(SboTranslation.NoLineSelected);
            }
        }

        /// <summary>
        /// Appends each non-empty FilePath value followed by a semicolon. Rows "a.pdf", "" and
        /// "b.doc" give "a.pdf;b.doc;". No rows, or only empty ones, give an empty string. This is
        /// the format OpenForm splits, so reopening the dialog with this string restores the same
        /// list.
        /// </summary>
        private static void UpdateParentForm(B1Form eventForm)
        {

            try
            {
                eventForm.Freeze();

                var parentFormUid = eventForm.UserDatasources[Userdatasource.ParentFormUid].ValueAsString;
                var additionalAttachmentsString = string.Empty;

                foreach (B1DataRow row in eventForm.DataTables[DataTable.AdditionalAttachments.Uid].Rows)
                {
                    var filePath = row.GetValueAsString(DataTable.AdditionalAttachments.Columns.FilePath);

                    if (!string.IsNullOrEmpty(filePath))
                    {
                        additionalAttachmentsString = additionalAttachmentsString + filePath + ";";
                    }
                }

                // Any exception from finding the parent form, reading the flag or updating the
                // parent is caught and dropped. The finally block then unfreezes the dialog and
                // Close still runs.
                try
                {
                    var parentForm = B1Form.GetForm(parentFormUid);

                    // Read from the data source the checkbox is bound to, so the checkbox state at
                    // the time OK is pressed is what reaches the parent.
                    bool ignoreMissingAdditionalAttachments = eventForm.UserDatasources[Userdatasource.IgnoreMissingAdditionalAttachments].ValueAsBoolean;

                    ReportActionForm.UpdateAdditionalAttachments(parentForm, additionalAttachmentsString, ignoreMissingAdditionalAttachments);
                }
                catch
                {
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
            // Close runs after UnFreeze, outside the try. It is skipped only if reading the rows
            // or the parent UID throws before the inner try is reached.
            eventForm.Close();
        }

        /// <summary>
        /// The caller passes the UID of the form that should receive the result, the current
        /// semicolon list and the ignore flag. Splitting drops empty entries, so "a;;b;" yields two
        /// rows, "a" and "b". A null or empty string adds no rows.
        /// </summary>
        public static void OpenForm(string parentFormUid, string additionalAttachmentsString, bool ignoreMissingAdditionalAttachments)
        {
            //Design form first time, and visible that is.
            var form = DesignForm();

            try
            {
                form.Freeze();

                form.AddEnviromentInformationToTitle();

                form.UserDatasources[Userdatasource.ParentFormUid].ValueAsString = parentFormUid;

                if (!string.IsNullOrEmpty(additionalAttachmentsString))
                {
                    var additionalAttachments = additionalAttachmentsString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    var dataTable = form.DataTables[DataTable.AdditionalAttachments.Uid];
                    dataTable.Rows.Add(additionalAttachments.Length);
                    for (var i = 0; i < additionalAttachments.Length; i++)
                    {
                        dataTable.SetValue(DataTable.AdditionalAttachments.Columns.FilePath, i, additionalAttachments[i]);
                    }
                }

                // Written into the data source the checkbox is bound to, which sets the checkbox's
                // starting state.
                form.UserDatasources[Userdatasource.IgnoreMissingAdditionalAttachments].ValueAsBoolean = ignoreMissingAdditionalAttachments;

                FormatGrid(form);
            }
            finally
            {
                form.UnFreeze();
            }
        }

        /// <summary>
        /// Captions the path column and sets its width to 435 inside the 480-wide grid created in
        /// DesignForm. The row headers get a width of 25.
        /// </summary>
        private static void FormatGrid(B1Form eventForm)
        {
            var grid = eventForm.Grids[Grid.AdditionalAttachments];

            var pathColumn = grid.EditTextColumns[DataTable.AdditionalAttachments.Columns.FilePath];
            pathColumn.TitleObject.Caption = LRF.Translation.PathToFile;
            pathColumn.Width = 435;

            grid.RowHeaders.Width = 25;
        }

        /// <summary>
        /// Returns the form from GetFromXml when that is not null. Otherwise it builds a 600 by 370
        /// fixed-border form in code, saves it with SaveToXML and returns it. The built form has a
        /// 254-character parent UID source, a one-character flag source, a data table with one
        /// 254-character text column, and the grid over that table. It also has the checkbox bound
        /// to the flag, Add and Remove buttons, OK, Cancel and a tip text.
        /// </summary>
        private static B1Form DesignForm()
        {
            var form = B1Form.GetFromXml(FormType);
            if (form == null)
            {
                form = new B1Form(LRF.Translation.AdditionalAttachments, FormType, SAPbouiCOM.BoFormBorderStyle.fbs_Fixed, 600, 370, false);

                form.UserDatasources.Add(Userdatasource.ParentFormUid, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 254);
                form.UserDatasources.Add(Userdatasource.IgnoreMissingAdditionalAttachments, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);

                var dataTable = form.DataTables.Add(DataTable.AdditionalAttachments.Uid);
                dataTable.Columns.Add(DataTable.AdditionalAttachments.Columns.FilePath, SAPbouiCOM.BoFieldsType.ft_Text, 254);

                var staticText = form.StaticTexts.Add(StaticText.Tip, LRF.Translation.DoubleClickACellToSelectAFile, 200);
                staticText.ForeColorEx = Color.Maroon;

                var grid = form.Grids.Add(Grid.AdditionalAttachments, dataTable, 480, 280, SAPbouiCOM.BoMatrixSelect.ms_Auto);

                var checkBoxIgnoreMissingAdditionalAttachments = form.CheckBoxes.Add(CheckBox.IgnoreMissingAdditionalAttachments, LRF.Translation.IgnoreMissingAttachments, Userdatasource.IgnoreMissingAdditionalAttachments, 150);

                var btnAdd = form.Buttons.Add(Buttons.Add, SboTranslation.Add);
                var btnRemove = form.Buttons.Add(Buttons.Remove, SboTranslation.Remove);

                // The grid is positioned first because the checkbox and the Add and Remove buttons
                // are placed relative to it. The tip is placed only after Cancel exists, since it
                // is positioned next to that button.
                grid.Move(5, 5);
                checkBoxIgnoreMissingAdditionalAttachments.PlaceBelow(grid);
                grid.PlaceRelatedButtons(3, btnAdd, btnRemove);

                form.Buttons.AddOk(Buttons.Ok, SboTranslation.Ok);
                form.Buttons.AddCancel();

                staticText.PlaceRightTo(TopMenuButtons.Uid.Cancel, 10);
                form.AddSupportForHebrewLanguage();
                form.SaveToXML();
            }
            return form;
        }

        /// <summary>
        /// These UIDs are used both when DesignForm creates the items and when EventItem matches
        /// button presses, so both sides always agree.
        /// </summary>
        private struct Buttons
        {
            public const string Ok = "BOY_1";
            public const string Add = "BOY_5";
            public const string Remove = "BOY_6";
        }

        private struct CheckBox
        {
            public const string IgnoreMissingAdditionalAttachments = "BOY_CB1";
        }

        private struct DataTable
        {
            public struct AdditionalAttachments
            {
                public const string Uid = "BOY_3";
                public struct Columns
                {
                    public const string FilePath = "a";
                }
            }
        }

        private struct Grid
        {
            public const string AdditionalAttachments = "BOY_4";
        }

        private struct StaticText
        {
            public const string Tip = "BOY_7";
        }

        private struct Userdatasource
        {
            public const string ParentFormUid = "BOY_2";
            public const string IgnoreMissingAdditionalAttachments = "BOY_U1";
        }

    }

}
