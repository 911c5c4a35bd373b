/*
 * Inspects the other forms open in the SAP Business One client. It lists them in a combo box and,
 * for the picked form, fills seven folder panes with its properties, items, matrixes, DB
 * datasources, user datasources, data tables and choose-from-lists. The constructor builds the
 * layout, fills both form combos and preselects the form that was active. EventItem then sends
 * each press or combo selection to a Display method, which reads the target form live and copies
 * what it finds into this form's own data tables, shown through grids. Every detail handler also
 * reads the main form combo (BOY_CB1), so the sub-combos only make sense after DisplayFormInfo has
 * filled them for that form. User datasources of two forms can be merged and passed to
 * FormSpyUserdatasourceComparerForm. User-defined table metadata is queried once per instance and
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using SAPbouiCOM;
using SBO.DataAccess;
using SBO.ID;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItemCollections;
using SBO.UI.FormItems;

namespace SBO.AddonLogic.View
{
    /// <summary>
    /// Ties the class to FormType and lists the event kinds it receives. EventItem's branches test
    /// only item-pressed and combo-select events, plus the folder pane switch.
    /// </summary>
    [B1FormAttribute(FormType, B1EventTypes.ItemPressed, B1EventTypes.FormResize, B1EventTypes.ComboSelect)]
    public class FormSpyForm : ModuleFormAdapterEx
    {
        /// <summary>
        /// Used both by the attribute above and as the identity of this form type.
        /// </summary>
        public const string FormType = "BOY_SBO_FORMSPY";

        /// <summary>
        /// activeForm is only used to preselect its UniqueID in the form combo. The window is
        /// fixed-border, 800 by 500.
        /// </summary>
        public FormSpyForm(B1Form activeForm) : base("Form Spy", BoFormBorderStyle.fbs_Fixed, 800, 500, null)
        {
            // Must run before anything below, because the combos, folders and grids referenced
            // next are created (or loaded) there.
            DesignForm();

            // Freezes the form while the combos are filled and the first folder is clicked, so the
            // steps are not redrawn one by one.
            using (Freeze())
            {
                // With value-description expansion the combo shows the description text, while
                // SelectedValue still returns the uid key used by the Display methods.
                ComboboxDbDatasources.ExpandType = BoExpandType.et_ValueDescription;
                ComboboxMatrixes.ExpandType = BoExpandType.et_ValueDescription;
                ComboboxDataTables.ExpandType = BoExpandType.et_ValueDescription;
                // One dictionary feeds both form combos, so the compare-to list always offers the
                // same forms as the main list.
                var openForms = GetOpenFormsAsValidValues();
                ComboboxForms.SetValidValues(openForms, true);
                ComboboxForms.ExpandType = BoExpandType.et_ValueDescription;
                ComboboxUserdatasourceCompareTo.SetValidValues(openForms, true);
                ComboboxUserdatasourceCompareTo.ExpandType = BoExpandType.et_ValueDescription;

                // Preselects the form that was active when the spy opened. A form whose type
                // GetOpenFormsAsValidValues filters out is not among the valid values.
                ComboboxForms.SelectByValue(activeForm.UniqueID);
                // Folder uids are the prefix "BOY_F1_" plus the pane key used in DesignForm, so
                // this is "BOY_F1_1", the Info pane.
                Folders[string.Concat("BOY_F1_", 1)].Click();
            }
        }

        /// <summary>
        /// Dispatches every item event. The first matching branch wins, and each branch passes the
        /// uid selected in the main form combo along with any sub-combo value.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal)
        {
            // Base handling runs before the spy's own dispatch.
            base.EventItem(pVal);

            // Folder keys in DesignForm equal the pane numbers passed to AddToPane (Info 1, Items
            // 2, DB Datasources 3, Userdatasources 4, DataTables 5, Choose From Lists 6, Matrixes
            // 7). Switching folders therefore shows the grid and combo placed on that pane.
            pVal.HandleFolderPaneSwitch(this, "BOY_F1");

            if (pVal.IsItemPressed("BOY_B1"))
            {
                // The Refresh button rebuilds the open-form lists.
                RefreshForms();
            }
            else if (pVal.IsComboSelect("BOY_CB1"))
            {
                // Selecting a form rebuilds every pane for it, including the option lists of the
                // DBDS, matrix and data table combos.
                DisplayFormInfo(ComboboxForms.SelectedValue);
            }
            else if (pVal.IsComboSelect("BOY_CB2"))
            {
                // Sub-combo values are names inside one form, so they are always read together
                // with the main combo's form uid.
                DisplayDbDatasourcesValues(ComboboxForms.SelectedValue, ComboboxDbDatasources.SelectedValue);
            }
            else if (pVal.IsComboSelect("BOY_CB4"))
            {
                DisplayDataTableValues(ComboboxForms.SelectedValue, ComboboxDataTables.SelectedValue);
            }
            else if (pVal.IsComboSelect("BOY_CB3"))
            {
                DisplayMatrixValues(ComboboxForms.SelectedValue, ComboboxMatrixes.SelectedValue);
            }
            else if (pVal.IsComboSelect("BOY_CB5"))
            {
                // Selecting a compare target starts the comparison immediately, against the form
                // in the main combo.
                CompareUserDatasources(ComboboxForms.SelectedValue, ComboboxUserdatasourceCompareTo.SelectedValue);
            }
            else if (pVal.IsItemPressed("BOY_B2"))
            {
                // Both locate buttons share LocateForm and differ only in which combo supplies the
                // uid.
                LocateForm(ComboboxForms.SelectedValue);

            }
            else if (pVal.IsItemPressed("BOY_B3"))
            {
                LocateForm(ComboboxUserdatasourceCompareTo.SelectedValue);
            }
        }

        /// <summary>
        /// Merges the user datasources of two forms into one row per key "Uid_Type". A side that
        /// lacks the key shows "&lt;null&gt;". For example, U1 with the same type on both forms,
        /// valued "A" and "B", becomes one row A/B. If U1 has a different length on form2, its type
        /// text differs, so two rows appear: A/&lt;null&gt; and &lt;null&gt;/B.
        /// </summary>
        private void CompareUserDatasources(string form1Uid, string form2Uid)
        {
            // Plain string equality, so two empty selections also count as the same form and stop
            // here.
            if (form1Uid == form2Uid)
            {
                Notification.StatusbarError("Can't compare to itself");
                return;
            }

            var form1 = B1Form.GetForm(form1Uid);
            var form2 = B1Form.GetForm(form2Uid);

            // Both lists come from GetUserdatasourceInfo, so their Type text (data type plus
            // length) is formatted alike and the keys can match.
            var form1Userdatasources = GetUserdatasourceInfo(form1);
            var form2Userdatasources = GetUserdatasourceInfo(form2);

            var userdatasoureCompareObjects = new Dictionary<string, UserDatasoureCompareObject>();

            foreach (var userdatasourceInfo in form1Userdatasources)
            {
                // The type is part of the key so that a uid whose data type or length differs
                // between the forms is shown as two separate rows rather than as mismatched
                // values.
                var key = userdatasourceInfo.Uid + "_" + userdatasourceInfo.Type;
                // If form1 yields the same key twice, the first entry is kept.
                if (!userdatasoureCompareObjects.ContainsKey(key))
                {
                    var obj = new UserDatasoureCompareObject(userdatasourceInfo.Uid, userdatasourceInfo.Type, userdatasourceInfo.Value, "<null>");
                    userdatasoureCompareObjects.Add(key, obj);
                }
            }

            foreach (var userdatasourceInfo in form2Userdatasources)
            {
                var key = userdatasourceInfo.Uid + "_" + userdatasourceInfo.Type;
                if (!userdatasoureCompareObjects.ContainsKey(key))
                {
                    // Keys only form2 has get "<null>" as the form1 value.
                    var obj = new UserDatasoureCompareObject(userdatasourceInfo.Uid, userdatasourceInfo.Type, "<null>", userdatasourceInfo.Value);
                    userdatasoureCompareObjects.Add(key, obj);
                }
                else
                {
                    // Fills the form2 side of a row created from form1. If form2 repeats a key,
                    // the last value wins.
                    userdatasoureCompareObjects[key].Form2Value = userdatasourceInfo.Value;
                }
            }

            // The captions use "Title (UniqueID)", the same shape as the combo descriptions.
            var form1String = $"{form1.Title} ({form1.UniqueID})";
            var form2String = $"{form2.Title} ({form2.UniqueID})";

            // Rows are handed over ordered by Uid together with the captions of both forms.
            var formSpyUserdatasourceComparerForm = new FormSpyUserdatasourceComparerForm(form1String, form2String, userdatasoureCompareObjects.Values.OrderBy(x => x.Uid).ToList());
        }

        /// <summary>
        /// Copies the visible rows of one matrix of the selected form into BOY_DT3, shown in grid
        /// BOY_G4. Each matrix column becomes a text column of the same uid.
        /// </summary>
        private void DisplayMatrixValues(string formUid, string matrixUid)
        {
            using (Freeze())
            {
                B1Form matrixForm;
                // The form may have closed since the combos were filled. In that case the user is
                // told to refresh and nothing is changed.
                if (!B1Form.IsFormOpen(formUid, false, out matrixForm, 0))
                {
                    Notification.StatusbarError("This form is no longer open. Please refresh");
                    return;
                }

                // Emptied so the columns added below follow the layout of the newly chosen matrix.
                DataTableMatrixesValue.Clear();

                var matrix = matrixForm.Matrixes[matrixUid];
                var columns = matrix.Columns;
                var matrixColumnUids = new List<string>();

                var matrixValueColumns = DataTableMatrixesValue.Columns;
                var columnCount = columns.Count;
                var gridColumns = GridMatrixesValue.Columns;
                for (var columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    // Progress is reported at columns 0, 10, 20 and so on. With 25 columns, that
                    // means three status messages.
                    if (columnIndex % 10 == 0)
                    {
                        Notification.StatusbarWarning("Adding columns ({0}/{1})", columnIndex, columnCount);
                    }

                    var column = columns[columnIndex];
                    var uniqueId = column.UniqueID;
                    matrixColumnUids.Add(uniqueId);
                    // Every column is created as 254-character text, whatever the matrix column's
                    // type, because values are read with GetValueAsString.
                    matrixValueColumns.Add(uniqueId, BoFieldsType.ft_Text, 254);
                    // The grid column with the same uid gets caption "title (uid)". A column
                    // titled "Price" with uid "col1" shows as "Price (col1)".
                    gridColumns[uniqueId].TitleObject.Caption = column.TitleObject.Caption + " (" + column.UniqueID + ")";
                }

                // Removes the last progress message before the row phase begins.
                Notification.StatusbarClear();

                // All rows are allocated at once. Their count is VisualRowCount, so rows hidden
                // from view are not copied.
                DataTableMatrixesValue.Rows.Add(matrix.VisualRowCount);

                var rowHeaders = GridMatrixesValue.RowHeaders;
                var matrixDataTableRowIndex = 0;
                var matrixRowCount = matrix.VisualRowCount;
                // Matrix rows are 1-based and data table rows 0-based, so matrixDataTableRowIndex
                // runs one behind. Matrix row 1 goes to table row 0.
                for (var matrixRowIterator = 1; matrixRowIterator <= matrixRowCount; matrixRowIterator++)
                {
                    if (matrixRowIterator % 10 == 0)
                    {
                        Notification.StatusbarWarning("Adding rows ({0}/{1})", matrixRowIterator, matrixRowCount);
                    }

                    foreach (var matrixColumnUid in matrixColumnUids)
                    {
                        // Looked up by column uid on each cell, which keeps this in step with the
                        // data table columns created from matrixColumnUids.
                        var columnValue = matrix.Columns[matrixColumnUid].GetValueAsString(matrixRowIterator);
                        // Empty values are not written, and the cell keeps its default.
                        if (!string.IsNullOrEmpty(columnValue))
                        {
                            DataTableMatrixesValue.SetValue(matrixColumnUid, matrixDataTableRowIndex, columnValue);
                        }
                    }

                    // Row headers are written only when the raw version value is above 910000. The
                    // text is 1-based, so table row 0 shows "1".
                    if (Enviroment.SboVersion.Raw > 910000)
                    {
                        rowHeaders.SetText(matrixDataTableRowIndex, (matrixDataTableRowIndex + 1).ToString());
                    }

                    matrixDataTableRowIndex++;
                }

                // The copied values are read-only in the grid.
                GridMatrixesValue.Enabled = false;
                GridMatrixesValue.RowHeaders.TitleObject.Caption = "#";
                GridMatrixesValue.AutoResizeColumns();
                // Clears the last "Adding rows" message. With fewer than 10 rows no message was
                // shown at all.
                Notification.StatusbarClear();
            }
        }

        /// <summary>
        /// Refreshes both form combos. The main selection is kept only while its form is still
        /// open. The three value grids are emptied.
        /// </summary>
        private void RefreshForms()
        {
            // Save current position
            var left = Left;
            // Left and Top are read first and written back at the end, so whatever the steps in
            // between do to the window's placement is undone.
            var top = Top;

            // Save last value
            var lastValue = ComboboxForms.SelectedValue;

            var openForms = GetOpenFormsAsValidValues();
            ComboboxForms.SetValidValues(openForms, true);
            // Both lists are refreshed from the same dictionary, just as in the constructor.
            ComboboxUserdatasourceCompareTo.SetValidValues(openForms, true);

            // If the previously selected form has closed, nothing is reselected. The Info, Items,
            // Userdatasources and Choose From Lists tables keep their last content until another
            // form is picked.
            if (B1Form.IsFormOpen(lastValue, false))
            {
                ComboboxForms.SelectByValue(lastValue);
            }

            // Reset views
            DataTableDbDatasourcesValue.Clear();
            // Only the three value tables are cleared. Their sub-combos keep the options of the
            // last displayed form.
            DataTableMatrixesValue.Clear();
            DataTableDataTablesValue.Clear();

            // Restore position
            Left = left;
            Top = top;
        }

        /// <summary>
        /// Shows one DB datasource of the selected form in grid BOY_G2. With exactly one record
        /// (Size 1), it is listed vertically as name/value pairs. Otherwise there is one column per
        /// field and one row per record, and Size 0 gives columns with no rows.
        /// </summary>
        private void DisplayDbDatasourcesValues(string formUid, string tableName)
        {
            using (Freeze())
            {
                B1Form dbdsForm;
                if (!B1Form.IsFormOpen(formUid, false, out dbdsForm, 0))
                {
                    Notification.StatusbarError("This form is no longer open. Please refresh");
                    return;
                }
                // Removes the columns and rows of the previous datasource, since both layouts add
                // their own columns.
                DataTableDbDatasourcesValue.Clear();
                var dbds = dbdsForm.DBDatasources[tableName];
                var rowHeaders = GridDbDatasourcesValue.RowHeaders;

                // The vertical layout is used only for a single record. Such records tend to have
                // many fields, which read better as rows.
                if (dbds.Size == 1)
                {
                    // These two names are data table column uids in the vertical layout, and also
                    // what the grid shows as headers.
                    const string columnName = "Column";
                    const string columnValue = "Value";
                    var fields = dbds.Fields;

                    // Build column structure
                    var dataColumns = DataTableDbDatasourcesValue.Columns;
                    dataColumns.Add(columnName, BoFieldsType.ft_AlphaNumeric, 254);
                    dataColumns.Add(columnValue, BoFieldsType.ft_Text, 254);

                    // Count fields
                    var fieldCount = fields.Count;

                    // Add new row and define the size of the grid based on the number of columns
                    DataTableDbDatasourcesValue.Rows.Add((fieldCount + 1) * dbds.Size);

                    // Counts data table rows across the nested loops, running ahead of the field
                    // index by the header row.
                    var datatableRowOffset = 0;

                    // Iterate all rows there are actually
                    for (var dbdsRowOffest = 0; dbdsRowOffest < dbds.Size; dbdsRowOffest++)
                    {
                        // Update row header
                        if (Enviroment.SboVersion.Raw > 910000)
                        {
                            // The record's header row gets "Row n" and leaves both cells empty.
                            rowHeaders.SetText(datatableRowOffset, "Row " + dbdsRowOffest);
                        }
                        datatableRowOffset++;

                        // Iterate each column in the query results and load them into the GRID
                        for (var fieldOffset = 0; fieldOffset < fieldCount; fieldOffset++)
                        {
                            var field = fields.Item(fieldOffset);
                            var name = field.Name;
                            // Values are read by field name and record index. All field values are
                            // therefore shown as strings in the 254-character Value column.
                            var value = dbds.GetValueAsString(name, dbdsRowOffest);

                            DataTableDbDatasourcesValue.SetValue(columnName, datatableRowOffset, name);
                            DataTableDbDatasourcesValue.SetValue(columnValue, datatableRowOffset, value);

                            // Update row header
                            if (Enviroment.SboVersion.Raw > 910000)
                            {
                                // Field rows are labelled with their 0-based field index, so the
                                // first field after "Row 0" shows "0".
                                rowHeaders.SetText(datatableRowOffset, fieldOffset.ToString());
                            }
                            datatableRowOffset++;
                        }
                    }

                    GridDbDatasourcesValue.Enabled = false;
                    GridDbDatasourcesValue.RowHeaders.TitleObject.Caption = "#";
                    GridDbDatasourcesValue.AutoResizeColumns();
                    // A fixed width for the row header column. The second grid column (Value) is
                    // then narrowed by 30 after auto-resize.
                    rowHeaders.Width = 50;
                    GridDbDatasourcesValue.Columns[1].Width -= 30;
                }
                else
                {
                    // Table layout: data table columns copy each field's name, type and size, so
                    // the values fit the same definitions as the source.
                    var fields = dbds.Fields;
                    var fieldNames = new List<string>();

                    // Build column structure
                    var dataColumns = DataTableDbDatasourcesValue.Columns;
                    for (var i = 0; i < fields.Count; i++)
                    {
                        var field = fields.Item(i);
                        var fieldName = field.Name;
                        fieldNames.Add(fieldName);
                        dataColumns.Add(fieldName, field.Type, field.Size);
                    }

                    // Add new row and define the size of the grid based on the number of columns
                    DataTableDbDatasourcesValue.Rows.Add(dbds.Size);

                    // Iterate all rows there are actually
                    var gridRowOffset = 0;
                    // gridRowOffset and dbdsRowOffset advance together, so the record read and the
                    // row written always share an index.
                    for (var dbdsRowOffset = 0; dbdsRowOffset < dbds.Size; dbdsRowOffset++)
                    {

                        // Iterate each column in the query results and load them into the GRID
                        foreach (var fieldName in fieldNames)
                        {
                            var value = dbds.GetValueAsString(fieldName, gridRowOffset);
                            // Empty values are not written, and the cell keeps the column's
                            // default.
                            if (!string.IsNullOrEmpty(value))
                            {
                                DataTableDbDatasourcesValue.SetValue(fieldName, gridRowOffset, value);
                            }
                        }

                        // Update row header
                        if (Enviroment.SboVersion.Raw > 910000)
                        {
                            // Row headers here are 0-based record indexes, unlike the 1-based
                            // numbering in the matrix view.
                            rowHeaders.SetText(gridRowOffset, gridRowOffset.ToString());
                        }
                        gridRowOffset++;
                    }

                    GridDbDatasourcesValue.Enabled = false;
                    GridDbDatasourcesValue.RowHeaders.TitleObject.Caption = "#";
                    GridDbDatasourcesValue.AutoResizeColumns();
                }
            }
        }

        /// <summary>
        /// Copies one data table of the selected form into BOY_DT5, shown in grid BOY_G3. It
        /// serialises the source with dxs_All and loads that XML into the local table, which brings
        /// over both columns and rows in one step.
        /// </summary>
        private void DisplayDataTableValues(string formUid, string dataTableUid)
        {
            using (Freeze())
            {
                B1Form dataTableForm;
                if (!B1Form.IsFormOpen(formUid, false, out dataTableForm, 0))
                {
                    Notification.StatusbarError("This form is no longer open. Please refresh");
                    return;
                }
                // Cleared first so that loading the XML starts from an empty table.
                DataTableDataTablesValue.Clear();

                var dataTable = dataTableForm.DataTables[dataTableUid];
                var xml = dataTable.SerializeAsXml(BoDataTableXmlSelect.dxs_All);

                DataTableDataTablesValue.LoadSerializedXml(BoDataTableXmlSelect.dxs_All, xml);
                GridDataTablesValue.Enabled = false;
                GridDataTablesValue.AutoResizeColumns();
            }
        }

        /// <summary>
        /// Refreshes every pane for one form. Only the form's existence is checked up front, then
        /// six fillers run inside one freeze.
        /// </summary>
        private void DisplayFormInfo(string formUid)
        {
            using (Freeze())
            {
                B1Form activeForm;
                if (!B1Form.IsFormOpen(formUid, false, out activeForm, 0))
                {
                    Notification.StatusbarError("This form is no longer open. Please refresh");
                    return;
                }
                DisplayInfo(activeForm);
                // DisplayItems also fills the matrix combo, because it collects the matrixes while
                // walking the items.
                DisplayItems(activeForm);
                DisplayDbDatasources(activeForm);
                DisplayUserdatasources(activeForm);
                DisplayChooseFromList(activeForm);
                DisplayDataTables(activeForm);
            }
        }

        /// <summary>
        /// Fills the data table combo with key = data table uid and description "uid (n rows - m
        /// columns)", for example "DT_0 (5 rows - 3 columns)". The folder caption carries the
        /// count.
        /// </summary>
        private void DisplayDataTables(B1Form eventForm)
        {
            var list = new Dictionary<string, string>();
            // The count is re-read on each pass, and tables are visited in index order.
            for (var i = 0; i < eventForm.DataTables.Count; i++)
            {
                var dbds = eventForm.DataTables[i];
                list.Add(dbds.UniqueId, string.Format("{0} ({1} rows - {2} columns)", dbds.UniqueId, dbds.Rows.Count, dbds.Columns.Count));
            }
            FolderDataTables.Caption = $"DataTables ({list.Count})";
            ComboboxDataTables.SetValidValues(list, true);
        }

        /// <summary>
        /// Key 5 matches the pane given to the DataTables combo and grid in DesignForm.
        /// </summary>
        private B1Folder FolderDataTables => Folders[string.Concat("BOY_F1_", 5)];

        /// <summary>
        /// Lists the form's choose-from-lists in BOY_DT8, one row each. They are gathered into a
        /// list first so the count is known for the caption and the row allocation.
        /// </summary>
        private void DisplayChooseFromList(B1Form eventForm)
        {
            var chooseFromLists = new List<B1ChooseFormList>();
            for (var i = 0; i < eventForm.ChooseFromLists.Count; i++)
            {
                chooseFromLists.Add(eventForm.ChooseFromLists[i]);
            }
            FolderChooseFromLists.Caption = $"Choose From Lists ({chooseFromLists.Count})";

            // The rows are rebuilt on each selection, while the columns defined in DesignForm
            // stay.
            DataTableChooseFromLists.Rows.Clear();
            DataTableChooseFromLists.Rows.Add(chooseFromLists.Count);
            var rowOffset = 0;

            foreach (var chooseFromList in chooseFromLists)
            {
                DataTableChooseFromLists.SetValue(DataTable.ChooseFromLists.Columns.UniqueId, rowOffset, chooseFromList.UniqueID);
                var objectType = chooseFromList.ObjectType;
                // If a constant of ObjectType, ObjectType.Sales or ObjectType.Purchase has this
                // code as its value, its field name is returned. Otherwise the code itself comes
                // back.
                var camelCaseObjectType = GetObjectNameFromType(objectType);
                var objectTypeText = objectType;
                // A recognised code shows as "Name (code)". An unknown code such as "9999" shows
                // just "9999".
                if (camelCaseObjectType != objectType)
                {
                    objectTypeText = $"{camelCaseObjectType} ({objectType})";
                }
                DataTableChooseFromLists.SetValue(DataTable.ChooseFromLists.Columns.Type, rowOffset, objectTypeText);
                DataTableChooseFromLists.SetValue(DataTable.ChooseFromLists.Columns.IsSystem, rowOffset, chooseFromList.IsSystem);
                // The conditions are stored as their XML text, one cell per list.
                DataTableChooseFromLists.SetValue(DataTable.ChooseFromLists.Columns.Condition, rowOffset, chooseFromList.GetConditions().GetAsXml());
                rowOffset++;
            }

            GridChooseFromLists.AutoResizeColumns();
        }

        /// <summary>
        /// Key 6 matches the Choose From Lists pane.
        /// </summary>
        private B1Folder FolderChooseFromLists => Folders[string.Concat("BOY_F1_", 6)];

        /// <summary>
        /// Writes one row per user datasource of the form into BOY_DT6: uid, type text and value.
        /// The folder caption carries the count.
        /// </summary>
        private void DisplayUserdatasources(B1Form eventForm)
        {
            var rowOffset = 0;
            var userdatasources = GetUserdatasourceInfo(eventForm);
            DataTableUserdatasources.Rows.Clear();
            DataTableUserdatasources.Rows.Add(userdatasources.Count);

            foreach (var userdataObject in userdatasources)
            {
                DataTableUserdatasources.SetValue(DataTable.Userdatasources.Columns.UniqueId, rowOffset, userdataObject.Uid);
                DataTableUserdatasources.SetValue(DataTable.Userdatasources.Columns.Type, rowOffset, userdataObject.Type);
                DataTableUserdatasources.SetValue(DataTable.Userdatasources.Columns.Value, rowOffset, userdataObject.Value);
                rowOffset++;
            }
            FolderUserdatasources.Caption = $"Userdatasources ({userdatasources.Count})";
        }

        /// <summary>
        /// Shared by the display and the comparison. Returns the form's user datasources in index
        /// order, with Type formatted as data type followed by the length in parentheses.
        /// </summary>
        private List<UserDatasourceInfo> GetUserdatasourceInfo(B1Form eventForm)
        {
            var userdatasources= new List<UserDatasourceInfo>();
            for (var i = 0; i < eventForm.UserDatasources.Count; i++)
            {
                var userdatasource = eventForm.UserDatasources[i];
                var uid = userdatasource.Uid;
                // The length is part of the type text. Two datasources with the same uid but
                // different lengths therefore get different comparison keys.
                var type = userdatasource.DataType + " (" + userdatasource.Length + ")";
                var value = userdatasource.ValueAsString;

                userdatasources.Add(new UserDatasourceInfo(uid, type, value));
            }

            return userdatasources;
        }

        /// <summary>
        /// Read-only snapshot of one user datasource, taken when the form is inspected.
        /// </summary>
        internal class UserDatasourceInfo
        {
            public UserDatasourceInfo(string uid, string type, string value)
            {
                Uid = uid;
                Type = type;
                Value = value;
            }
            public string Uid { get; private set; }
            public string Type { get; private set; }
            public string Value { get; private set; }
        }

        /// <summary>
        /// Public so it can travel to FormSpyUserdatasourceComparerForm. Form2Value has an internal
        /// setter because CompareUserDatasources fills it in after a row was created from form1.
        /// </summary>
        public class UserDatasoureCompareObject
        {
            public UserDatasoureCompareObject(string uid, string type, string form1Value, string form2Value)
            {
                Uid = uid;
                Type = type;
                Form1Value = form1Value;
                Form2Value = form2Value;
            }

            public string Uid { get; private set; }
            public string Type { get; private set; }
            public string Form1Value { get; private set; }
            public string Form2Value { get; internal set; }
        }

        /// <summary>
        /// Key 4 matches the Userdatasources pane, which also holds the compare-to combo and locate
        /// button.
        /// </summary>
        private B1Folder FolderUserdatasources => Folders[string.Concat("BOY_F1_", 4)];

        /// <summary>
        /// Works in two passes. The first collects all items and wraps each matrix item. The second
        /// writes uid, friendly type and a description into BOY_DT7. An item type missing from the
        /// switch throws ArgumentOutOfRangeException, which ends the fill partway through.
        /// </summary>
        private void DisplayItems(B1Form eventForm)
        {
            var itemsAll = new List<B1Item>();
            var matrixes = new List<B1Matrix>();

            for (var i = 0; i < eventForm.Items.Count; i++)
            {
                var item = eventForm.Items[i];

                var type = item.Type;
                if (type == BoFormItemTypes.it_MATRIX)
                {
                    // The matrix list is handed to DisplayMatrixes at the end, so the matrix combo
                    // always describes the same form as the item list.
                    matrixes.Add(new B1Matrix(item.InnerItem, eventForm));
                }

                itemsAll.Add(item);
            }

            DataTableItems.Rows.Clear();
            DataTableItems.Rows.Add(itemsAll.Count);

            var rowOffset = 0;
            foreach (var itemBase in itemsAll)
            {
                var type = itemBase.Type;

                // Types without a caption, such as edits, grids or pictures, keep an empty
                // description.
                var itemDescription = "";
                switch (type)
                {
                    case BoFormItemTypes.it_BUTTON:
                        itemDescription = new B1Button(itemBase.InnerItem, eventForm).Caption;
                        break;
                    case BoFormItemTypes.it_LINKED_BUTTON:
                        var linkedButton = new B1LinkedButton(itemBase.InnerItem, eventForm);
                        var linkedObjectType = linkedButton.LinkedObjectType;
                        var objectName = GetObjectNameFromType(linkedObjectType);
                        // Shown as "code > name". If the code has no matching ObjectType constant,
                        // both sides are the code, for example "9999 > 9999".
                        itemDescription = $"{linkedObjectType} > {objectName}";
                        break;
                    case BoFormItemTypes.it_STATIC:
                        itemDescription = new B1StaticText(itemBase.InnerItem, eventForm).Caption;
                        break;
                    case BoFormItemTypes.it_FOLDER:
                        itemDescription = new B1Folder(itemBase.InnerItem, eventForm).Caption;
                        break;
                    case BoFormItemTypes.it_CHECK_BOX:
                        itemDescription = new B1CheckBox(itemBase.InnerItem, eventForm).Caption;
                        break;
                    case BoFormItemTypes.it_OPTION_BUTTON:
                        itemDescription = new B1OptionBtn(itemBase.InnerItem, eventForm).Caption;
                        break;
                    case BoFormItemTypes.it_PANE_COMBO_BOX:
                    case BoFormItemTypes.it_EDIT:
                    case BoFormItemTypes.it_COMBO_BOX:
                    case BoFormItemTypes.it_EXTEDIT:
                    case BoFormItemTypes.it_PICTURE:
                    case BoFormItemTypes.it_RECTANGLE:
                    case BoFormItemTypes.it_MATRIX:
                    case BoFormItemTypes.it_ACTIVE_X:
                    case BoFormItemTypes.it_GRID:
                    case BoFormItemTypes.it_WEB_BROWSER:
                        break;
                    case BoFormItemTypes.it_BUTTON_COMBO:
                        itemDescription = new SBO.UI.FormItems.B1ButtonCombobox(itemBase.InnerItem, eventForm).Caption;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                DataTableItems.SetValue(DataTable.Items.Columns.UniqueId, rowOffset, itemBase.UniqueID);
                // The enum's member name, for example "it_EDIT", which GetItemTypeDescription
                // turns into "EditText".
                var itemTypeTechnical = type.ToString();
                DataTableItems.SetValue(DataTable.Items.Columns.Type, rowOffset, GetItemTypeDescription(itemTypeTechnical));
                DataTableItems.SetValue(DataTable.Items.Columns.Description, rowOffset, itemDescription);
                rowOffset++;
            }

            // DesignForm adds the Type column (BOY_DT7B) before the uid column. Collapse level 1
            // therefore groups items by type, and every group starts collapsed.
            GridItems.CollapseLevel = 1;
            GridItems.Rows.CollapseAll();

            FolderItems.Caption = $"Items ({itemsAll.Count})";

            DisplayMatrixes(matrixes);
        }

        private B1Folder FolderItems => Folders[string.Concat("BOY_F1_", 2)];

        /// <summary>
        /// Matrix combo options use key = matrix uid and description "uid (rows - columns)". The
        /// rows are the matrix's visual row count.
        /// </summary>
        private void DisplayMatrixes(List<B1Matrix> matrixes)
        {
            FolderMatrixes.Caption = $"Matrixes ({matrixes.Count})";

            // Item uids are distinct within a form, which ToDictionary needs, since it throws on a
            // repeated key.
            var validValues = matrixes.ToDictionary(x => x.UniqueID, y => $"{y.UniqueID} ({y.VisualRowCount} rows - {y.Columns.Count} columns)");
            ComboboxMatrixes.SetValidValues(validValues, true);
        }

        /// <summary>
        /// Key 7 matches the Matrixes pane, even though that folder is listed third in DesignForm.
        /// </summary>
        private B1Folder FolderMatrixes => Folders[string.Concat("BOY_F1_", 7)];

        /// <summary>
        /// Fills the DBDS combo, keyed by table name, with descriptions from GetDbdsDescription,
        /// and shows the count in the folder caption.
        /// </summary>
        private void DisplayDbDatasources(B1Form eventForm)
        {
            var dbdsCount = new Dictionary<string, string>();
            for (var i = 0; i < eventForm.DBDatasources.Count; i++)
            {
                var dbds = eventForm.DBDatasources[i];
                var key = dbds.TableName;
                var description = GetDbdsDescription(dbds);
                // Dictionary.Add throws if two datasources on one form report the same table name.
                dbdsCount.Add(key, description);
            }

            FolderDbDatasources.Caption = $"DB Datasources ({dbdsCount.Count})";
            ComboboxDbDatasources.SetValidValues(dbdsCount, true);
        }

        private B1Folder FolderDbDatasources => Folders[string.Concat("BOY_F1_", 3)];

        private string GetDbdsDescription(B1DBDatasource dbds)
        {
            // Initial description
            var tableName = dbds.TableName;
            var tableInformation = new TableInformation(tableName, "?", SAPbobsCOM.BoUTBTableType.bott_NoObject);
            var prefisExtra = string.Empty;

            if (tableName.StartsWith("@"))
            {
                var alltableInformation = GetAllUserDefinedTableInformation();
                // OUTB names are compared after prefixing "@" and upper-casing both sides, so
                // "@abc" on the form matches TableName "ABC".
                var userTable = alltableInformation.FirstOrDefault(x => "@" + x.TablName.ToUpperInvariant() == tableName.ToUpperInvariant());
                if (userTable != null)
                {
                    tableInformation = userTable;
                    // The user table type enum appears in brackets at the end of the text, for
                    // example "[bott_Document]".
                    prefisExtra = "[" + userTable.Type + "]";
                }
            }
            else
            {
                var description = ID.Table.GetTableDescriptionEnglish(tableName);
                // Without an English description, the default "?" stays.
                if (description != null)
                {
                    tableInformation = new TableInformation(tableName, description, SAPbobsCOM.BoUTBTableType.bott_NoObject);
                }
            }

            return $"[{tableName}] {tableInformation.Description} ({dbds.Size} rows - {dbds.Fields.Count} columns) {prefisExtra}";
        }

        private class TableInformation
        {
            public TableInformation(string tablName, string description, SAPbobsCOM.BoUTBTableType type)
            {
                TablName = tablName;
                Description = description;
                Type = type;
            }

            public string TablName { get; private set; }
            public string Description { get; private set; }
            public SAPbobsCOM.BoUTBTableType Type { get; private set; }
        }

        /// <summary>
        /// Null until the first "@" table is described. After that it is reused for the life of
        /// this form, so user tables created later are not seen until a new spy form is opened.
        /// </summary>
        private List<TableInformation> _cachedUserTableInformation;

        private List<TableInformation> GetAllUserDefinedTableInformation()
        {
            if (_cachedUserTableInformation == null)
            {
                var result = new List<TableInformation>();
                // One read-only query over OUTB. ObjectType is read as an integer and cast
                // straight to the DI API table type enum.
                using (var dataLayerReader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT TableName, Descr, ObjectType FROM OUTB", QueryParsingOptions.Default))
                {
                    foreach (var dataLayerReaderRow in dataLayerReader.Rows)
                    {
                        result.Add(new TableInformation(dataLayerReaderRow.GetValueAsString("TableName"), dataLayerReaderRow.GetValueAsString("Descr"), (SAPbobsCOM.BoUTBTableType)dataLayerReaderRow.GetValueAsInteger("ObjectType")));
                    }
                }

                _cachedUserTableInformation = result;
            }

            return _cachedUserTableInformation;
        }

        /// <summary>
        /// Rebuilds the Info grid as name/value rows in a fixed order. dataTableIndex is passed by
        /// ref, so each AddStatsValue call writes to the row it has just appended.
        /// </summary>
        private void DisplayInfo(B1Form eventForm)
        {
            DataTableInfo.Rows.Clear();

            var dataTableIndex = 0;
            AddStatsValue(ref dataTableIndex, "FormType", eventForm.TypeEx);
            AddStatsValue(ref dataTableIndex, "BorderStyle", eventForm.BorderStyle.ToString());
            // Read through a helper that catches exceptions, so one failing property does not stop
            // the rest of the list.
            AddStatsValue(ref dataTableIndex, "AutoManaged", GetAutoManaged(eventForm));
            AddStatsValue(ref dataTableIndex, "Panelevel", eventForm.PaneLevel);
            AddStatsValue(ref dataTableIndex, "Width/Height", eventForm.Width + " x " + eventForm.Height + " Client (" + eventForm.ClientWidth + " x " + eventForm.ClientHeight + ")");
            AddStatsValue(ref dataTableIndex, "Left / Top", eventForm.Left + " / " + eventForm.Top);
            AddStatsValue(ref dataTableIndex, "Form Mode", eventForm.Mode.ToString());
            AddStatsValue(ref dataTableIndex, "Supported Modes", GetSupportedModes(eventForm));
            AddStatsValue(ref dataTableIndex, "State", eventForm.State.ToString());
            AddStatsValue(ref dataTableIndex, "Default button", GetDefButton(eventForm));
            AddStatsValue(ref dataTableIndex, "Visible", eventForm.Visible);
            AddStatsValue(ref dataTableIndex, "System Form", eventForm.IsSystem);
            AddStatsValue(ref dataTableIndex, "BrowseBy Item", eventForm.BrowseBy);
            AddStatsValue(ref dataTableIndex, "Widget Form", eventForm.IsWidgetForm);
            AddStatsValue(ref dataTableIndex, "UDF FormUid", eventForm.UdfFormUid);
            AddStatsValue(ref dataTableIndex, "UDO Type", eventForm.BusinessObject.Type);
            AddStatsValue(ref dataTableIndex, "UDO Key", eventForm.BusinessObject.Key);

            GridInfo.AutoResizeColumns();
        }

        /// <summary>
        /// SupportedModes is a bit mask: 1 OK, 2 Add, 4 Find, 8 View. For example 13 = 8 + 4 + 1
        /// gives "OK/Find/View", and -1 means all modes. Any other value, such as 0 or 16, is shown
        /// as "&lt;UNKNOWN&gt; (n)".
        /// </summary>
        private static string GetSupportedModes(B1Form eventForm)
        {
            var modes = eventForm.InnerForm.SupportedModes;
            switch (modes)
            {
                case -1:
                    return "<All modes>";
                case 15:
                    return "OK/Add/Find/View";
                case 14:
                    return "Add/Find/View";
                case 13:
                    return "OK/Find/View";
                case 12:
                    return "Find/View";
                case 11:
                    return "OK/Add/View";
                case 10:
                    return "Add/View";
                case 9:
                    return "OK/View";
                case 8:
                    return "View";
                case 7:
                    return "OK/Add/Find";
                case 6:
                    return "Add/Find";
                case 5:
                    return "OK/Find";
                case 4:
                    return "Find";
                case 3:
                    return "OK/Add";
                case 2:
                    return "Add";
                case 1:
                    return "OK";
                default:
                    return "<UNKNOWN> (" + modes + ")";
            }
        }

        /// <summary>
        /// If reading AutoManaged throws, the exception message is shown in the grid instead of a
        /// value.
        /// </summary>
        private static string GetAutoManaged(B1Form eventForm)
        {
            try
            {
                return eventForm.AutoManaged.ToString();
            }
            catch (Exception e)
            {
                return "<ERROR> [" + e.Message + "]";
            }
        }

        /// <summary>
        /// Returns "uid (caption)" for the default button. It returns an empty string when none is
        /// set, and error text if looking up the button or its caption throws.
        /// </summary>
        private string GetDefButton(B1Form eventForm)
        {
            var defButtonName = eventForm.DefButton;
            if (string.IsNullOrEmpty(defButtonName))
            {
                return "";
            }
            try
            {
                return defButtonName + " (" + eventForm.Buttons[defButtonName].Caption + ")";
            }
            catch (Exception e)
            {
                return "<ERROR> [" + e.Message + "]";
            }
        }

        /// <summary>
        /// Booleans are formatted with the invariant culture, giving "True" or "False".
        /// </summary>
        private void AddStatsValue(ref int dataTableIndex, string name, bool value)
        {
            AddStatsValue(ref dataTableIndex, name, value.ToString(CultureInfo.InvariantCulture));
        }

        private void AddStatsValue(ref int dataTableIndex, string name, int value)
        {
            AddStatsValue(ref dataTableIndex, name, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Appends one row and fills it at dataTableIndex. This only lines up because the index
        /// starts at 0 right after Rows.Clear and rises by one per appended row.
        /// </summary>
        private void AddStatsValue(ref int dataTableIndex, string name, string value)
        {
            DataTableInfo.Rows.Add(1);
            DataTableInfo.SetValue(DataTable.Info.Columns.Name, dataTableIndex, name);
            DataTableInfo.SetValue(DataTable.Info.Columns.Value, dataTableIndex, value);
            dataTableIndex += 1;
        }

        /// <summary>
        /// Builds the valid values for both form combos: key = form UniqueID, description "title
        /// (uid)". The spy form itself is included, and forms whose TypeEx is in removedFormTypes
        /// are skipped.
        /// </summary>
        private Dictionary<string, string> GetOpenFormsAsValidValues()
        {
            var removedFormTypes = new List<string>
            {
                "10000020L"
            };
            var openForms = new Dictionary<string, string>();
            var application = Connection.SboApplication;
            var forms = application.Forms;
            // Walks the application's forms by index, in the order the Forms collection returns
            // them.
            for (var i = 0; i < forms.Count; i++)
            {
                var form = forms.Item(i);
                if (!removedFormTypes.Contains(form.TypeEx))
                {
                    var uniqueId = form.UniqueID;
                    openForms.Add(uniqueId, string.Format("{0} ({1})", form.Title, uniqueId));
                }
            }
            return openForms;
        }

        /// <summary>
        /// Each access looks the item up again by uid, so these accessors hold no state of their
        /// own.
        /// </summary>
        private B1ComboBox ComboboxForms => ComboBoxes["BOY_CB1"];

        private B1ComboBox ComboboxUserdatasourceCompareTo => ComboBoxes["BOY_CB5"];
        private B1ComboBox ComboboxDbDatasources => ComboBoxes["BOY_CB2"];
        private B1ComboBox ComboboxMatrixes => ComboBoxes["BOY_CB3"];
        private B1ComboBox ComboboxDataTables => ComboBoxes["BOY_CB4"];

        /// <summary>
        /// Uids here must match the tables created in DesignForm and the constants in the nested
        /// DataTable struct.
        /// </summary>
        private B1DataTable DataTableInfo => DataTables["BOY_DT1"];

        private B1DataTable DataTableItems => DataTables["BOY_DT7"];
        private B1DataTable DataTableDbDatasourcesValue => DataTables["BOY_DT2"];
        private B1DataTable DataTableMatrixesValue => DataTables["BOY_DT3"];
        private B1DataTable DataTableDataTablesValue => DataTables["BOY_DT5"];
        private B1DataTable DataTableChooseFromLists => DataTables["BOY_DT8"];
        private B1DataTable DataTableUserdatasources => DataTables["BOY_DT6"];

        /// <summary>
        /// Inside this class the name DataTable refers to this nested struct, which hides the
        /// SAPbouiCOM type of the same name. So DataTable.Items.Columns.Type means the constant
        /// string, and the literals in DesignForm must stay equal to these values.
        /// </summary>
        private struct DataTable
        {
            public struct Info
            {
                public const string Uid = "BOY_DT1";

                public struct Columns
                {
                    public const string Name = "BOY_DT1A";
                    public const string Value = "BOY_DT1B";
                }
            }
            public struct Items
            {
                public const string Uid = "BOY_DT7";

                public struct Columns
                {
                    public const string UniqueId = "BOY_DT7A";
                    public const string Type = "BOY_DT7B";
                    public const string Description = "BOY_DT7C";
                }
            }
            /// <summary>
            /// Value tables have no fixed columns, because the Display methods create them for each
            /// selection.
            /// </summary>
            public struct DataTablesValue
            {
                public const string Uid = "BOY_DT5";
            }
            public struct ChooseFromLists
            {
                public const string Uid = "BOY_DT8";

                public struct Columns
                {
                    public const string UniqueId = "BOY_DT8A";
                    public const string Type = "BOY_DT8B";
                    public const string IsSystem = "BOY_DT8C";
                    public const string Condition = "BOY_DT8D";
                }
            }
            public struct Userdatasources
            {
                public const string Uid = "BOY_DT6";

                public struct Columns
                {
                    public const string UniqueId = "BOY_DT6A";
                    public const string Type = "BOY_DT6B";
                    public const string Value = "BOY_DT6C";
                }
            }
            public struct MatrixesValue
            {
                public const string Uid = "BOY_DT3";
            }
            public struct DbDatasourcesValue
            {
                public const string Uid = "BOY_DT2";
            }
        }

        /// <summary>
        /// Grid and table numbers differ for the value views: the matrix grid BOY_G4 shows BOY_DT3,
        /// and the data table grid BOY_G3 shows BOY_DT5.
        /// </summary>
        private B1Grid GridInfo => Grids["BOY_G1"];
        private B1Grid GridItems => Grids["BOY_G7"];
        private B1Grid GridChooseFromLists => Grids["BOY_G8"];
        private B1Grid GridDbDatasourcesValue => Grids["BOY_G2"];
        private B1Grid GridMatrixesValue => Grids["BOY_G4"];
        private B1Grid GridDataTablesValue => Grids["BOY_G3"];

        /// <summary>
        /// Builds the whole layout and saves it with SaveToXML. When LoadedFromXml returns true,
        /// nothing below runs, so changes here only apply on the path where it returns false.
        /// </summary>
        private void DesignForm()
        {
            if (LoadedFromXml())
            {
                return;
            }

            // Combo bindings: BOY_U1 holds the main form combo, U2 the DBDS combo, U3 the matrix
            // combo, U5 the data table combo and U6 the compare-to combo.
            UserDatasources.Add("BOY_U1", BoDataType.dt_SHORT_TEXT, 254);
            UserDatasources.Add("BOY_U6", BoDataType.dt_SHORT_TEXT, 254);
            UserDatasources.Add("BOY_U2", BoDataType.dt_SHORT_TEXT, 254);
            UserDatasources.Add("BOY_U3", BoDataType.dt_SHORT_TEXT, 254);
            UserDatasources.Add("BOY_U4", BoDataType.dt_SHORT_TEXT, 254);
            UserDatasources.Add("BOY_U5", BoDataType.dt_SHORT_TEXT, 254);

            var dataTableInfo = DataTables.Add("BOY_DT1");
            dataTableInfo.Columns.Add("BOY_DT1A", BoFieldsType.ft_AlphaNumeric, 254);
            dataTableInfo.Columns.Add("BOY_DT1B", BoFieldsType.ft_Text, 254);

            var dataTableUserdatasources = DataTables.Add("BOY_DT6");
            dataTableUserdatasources.Columns.Add("BOY_DT6A", BoFieldsType.ft_AlphaNumeric, 254);
            dataTableUserdatasources.Columns.Add("BOY_DT6B", BoFieldsType.ft_AlphaNumeric, 254);
            dataTableUserdatasources.Columns.Add("BOY_DT6C", BoFieldsType.ft_Text, 254);

            var dataTableItems = DataTables.Add("BOY_DT7");
            // The Type column is added first, which makes it the grouping column when DisplayItems
            // sets the collapse level.
            dataTableItems.Columns.Add("BOY_DT7B", BoFieldsType.ft_AlphaNumeric, 254);
            dataTableItems.Columns.Add("BOY_DT7A", BoFieldsType.ft_AlphaNumeric, 254);
            dataTableItems.Columns.Add("BOY_DT7C", BoFieldsType.ft_Text, 254);

            var dataTableChooseFromLists = DataTables.Add("BOY_DT8");
            dataTableChooseFromLists.Columns.Add("BOY_DT8A", BoFieldsType.ft_AlphaNumeric, 254);
            dataTableChooseFromLists.Columns.Add("BOY_DT8B", BoFieldsType.ft_AlphaNumeric, 254);
            dataTableChooseFromLists.Columns.Add("BOY_DT8C", BoFieldsType.ft_AlphaNumeric, 254);
            dataTableChooseFromLists.Columns.Add("BOY_DT8D", BoFieldsType.ft_Text, 254);

            // Added without columns, because DisplayDbDatasourcesValues, DisplayMatrixValues and
            // DisplayDataTableValues define them at runtime.
            var dataTableDbDatasourcesValue = DataTables.Add("BOY_DT2");

            var dataTableMatrixesValue = DataTables.Add("BOY_DT3");

            var dataTableDataTablesValue = DataTables.Add("BOY_DT5");

            var stcSelectForm = StaticTexts.Add("BOY_S1", "Select Form");
            // The pane numbers passed to AddToPane are the folder keys given to AddRangeEx below.
            var stcSelectFormSecond = StaticTexts.AddToPane(4, "BOY_S5", "Compare to");
            var stcSelectDBDS = StaticTexts.AddToPane(3, "BOY_S2", "Select DBDS");
            var stcSelectMatrix = StaticTexts.AddToPane(7, "BOY_S3", "Select Matrix");
            var stcSelectDataTable = StaticTexts.AddToPane(5, "BOY_S4", "Select DataTable");

            // Combos here and below are 600 wide and bound to their user datasource so the
            // selection is held.
            var cmbForms = ComboBoxes.Add("BOY_CB1", true, "BOY_U1", 600);
            var btnRefresh = Buttons.Add("BOY_B1", "Refresh", 60, 14);

            var cmbDbDatasources = ComboBoxes.AddToPane(3, "BOY_CB2", true, "BOY_U2", 600);
            var cmbDbMatrizes = ComboBoxes.AddToPane(7, "BOY_CB3", true, "BOY_U3", 600);
            var cmbDbDataTables = ComboBoxes.AddToPane(5, "BOY_CB4", true, "BOY_U5", 600);
            var cmbUdCompare = ComboBoxes.AddToPane(4, "BOY_CB5", true, "BOY_U6", 600);

            // Image buttons take their bitmap from the add-on resource folder. Both locate buttons
            // use the same picture.
            var btnLocateForm = Buttons.Add("BOY_B2", "", 14, 14);
            btnLocateForm.Type = BoButtonTypes.bt_Image;
            btnLocateForm.Image = Addon.AddonData.GetAddonResourceFolder() + @"\target.bmp";
            btnLocateForm.Description = "Locate the form";
            var btnLocateFormSecond = Buttons.AddToPane(4, "BOY_B3", "", 14, 14);
            btnLocateFormSecond.Type = BoButtonTypes.bt_Image;
            btnLocateFormSecond.Image = Addon.AddonData.GetAddonResourceFolder() + @"\target.bmp";
            btnLocateFormSecond.Description = "Locate the form";

            // The top row is placed as a chain: label at (5,5), then the combo, locate button and
            // refresh button, each to the right of the previous one.
            stcSelectForm.Move(5, 5);
            cmbForms.PlaceRightTo(stcSelectForm);
            btnLocateForm.PlaceRightTo(cmbForms, 1);
            btnRefresh.PlaceRightTo(btnLocateForm, 1);

            // Keys are pane numbers, not display order. Matrixes uses key 7 even though it is
            // listed third.
            var folderValidValues = new Dictionary<int, string>
            {
                {1, "Info"},
                {2, "Items"},
                {7, "Matrixes"},
                {3, "DB Datasources"},
                {4, "Userdatasources"},
                {5, "DataTables"},
                {6, "Choose From Lists"}
            };
            Folders.AddRangeEx("BOY_F1", folderValidValues, 770, 420, 5, 20);

            stcSelectDBDS.Move(10, 45);
            cmbDbDatasources.PlaceRightTo(stcSelectDBDS);

            stcSelectMatrix.Move(10, 45);
            cmbDbMatrizes.PlaceRightTo(stcSelectMatrix);

            stcSelectDataTable.Move(10, 45);
            cmbDbDataTables.PlaceRightTo(stcSelectDataTable);

            // Info grid on pane 1, 45 pixels down, with row selection off.
            var gridInfo = Grids.AddToPane(1, "BOY_G1", dataTableInfo, 750, 410, BoMatrixSelect.ms_None);
            gridInfo.Move(10, 45);
            var columnInfoName = gridInfo.Columns[DataTable.Info.Columns.Name];
            columnInfoName.Editable = false;
            columnInfoName.TitleObject.Caption = "Name";

            var columnInfoValue = gridInfo.Columns[DataTable.Info.Columns.Value];
            // TextStyle 1 is the bold text style, used for the values of the Info grid.
            columnInfoValue.TextStyle = 1;
            columnInfoValue.TitleObject.Caption = "Value";
            columnInfoValue.Editable = false;

            var gridItems = Grids.AddToPane(2, "BOY_G7", dataTableItems, 750, 410, BoMatrixSelect.ms_None);
            gridItems.Move(10, 45);
            var itemColumnItemUid = gridItems.Columns[DataTable.Items.Columns.UniqueId];
            itemColumnItemUid.Editable = false;
            itemColumnItemUid.TitleObject.Caption = "Item Uid";

            var itemColumnType = gridItems.Columns[DataTable.Items.Columns.Type];
            itemColumnType.TitleObject.Caption = "Type";
            itemColumnType.Editable = false;

            var itemColumnDescription = gridItems.Columns[DataTable.Items.Columns.Description];
            itemColumnDescription.TitleObject.Caption = "Description";
            itemColumnDescription.Editable = false;

            // Shorter (390) than the other list grids so the compare-to controls placed below it
            // at the end still fit.
            var gridUserdatasources = Grids.AddToPane(4, "BOY_G6", dataTableUserdatasources, 750, 390, BoMatrixSelect.ms_None);
            gridUserdatasources.Move(10, 45);
            var userdataColumnUid = gridUserdatasources.Columns[DataTable.Userdatasources.Columns.UniqueId];
            userdataColumnUid.Editable = false;
            userdataColumnUid.TitleObject.Caption = "Uid";

            var userdatasourceColumType = gridUserdatasources.Columns[DataTable.Userdatasources.Columns.Type];
            userdatasourceColumType.Editable = false;
            userdatasourceColumType.TitleObject.Caption = "Type";

            var userdatasourcesColumValue = gridUserdatasources.Columns[DataTable.Userdatasources.Columns.Value];
            userdatasourcesColumValue.TextStyle = 1;
            userdatasourcesColumValue.TitleObject.Caption = "Value";
            userdatasourcesColumValue.Editable = false;

            var gridChooseFromLists = Grids.AddToPane(6, "BOY_G8", dataTableChooseFromLists, 750, 410, BoMatrixSelect.ms_None);
            gridChooseFromLists.Move(10, 45);
            var choosefromlistColumnUid = gridChooseFromLists.Columns[DataTable.ChooseFromLists.Columns.UniqueId];
            choosefromlistColumnUid.Editable = false;
            choosefromlistColumnUid.TitleObject.Caption = "Uid";

            var choosefromlistColumnType = gridChooseFromLists.Columns[DataTable.ChooseFromLists.Columns.Type];
            choosefromlistColumnType.Editable = false;
            choosefromlistColumnType.TitleObject.Caption = "Type";

            var choosefromlistColumnIsSystem = gridChooseFromLists.Columns[DataTable.ChooseFromLists.Columns.IsSystem];
            choosefromlistColumnIsSystem.Editable = false;
            choosefromlistColumnIsSystem.TitleObject.Caption = "Is System";

            var choosefromlistColumnCondition = gridChooseFromLists.Columns[DataTable.ChooseFromLists.Columns.Condition];
            choosefromlistColumnCondition.Editable = false;
            choosefromlistColumnCondition.TitleObject.Caption = "Condition";

            // The value grids sit at y 60, below their select label and combo at y 45, and allow
            // automatic row selection.
            var gridDatabaseDatasources = Grids.AddToPane(3, "BOY_G2", dataTableDbDatasourcesValue, 750, 390, BoMatrixSelect.ms_Auto);
            gridDatabaseDatasources.Move(10, 60);

            var gridMatrixes = Grids.AddToPane(7, "BOY_G4", dataTableMatrixesValue, 750, 390, BoMatrixSelect.ms_Auto);
            gridMatrixes.Move(10, 60);

            var gridDataTables = Grids.AddToPane(5, "BOY_G3", dataTableDataTablesValue, 750, 390, BoMatrixSelect.ms_Auto);
            gridDataTables.Move(10, 60);

            // Placed last because it needs the userdatasources grid's final position.
            stcSelectFormSecond.PlaceBelow(gridUserdatasources);
            cmbUdCompare.PlaceRightTo(stcSelectFormSecond);
            btnLocateFormSecond.PlaceRightTo(cmbUdCompare, 1);

            // Saves the finished layout so a later instance can skip the build through
            // LoadedFromXml.
            SaveToXML();
        }

        /// <summary>
        /// Maps an item type's enum name to a short friendly name. Unknown names, for example types
        /// added to the enum later, are returned unchanged. The dictionary is rebuilt on every
        /// call.
        /// </summary>
        private string GetItemTypeDescription(string technical)
        {
            var descriptions = new Dictionary<string, string>
            {
                {"it_BUTTON", "Button"},
                {"it_STATIC", "StaticText"},
                {"it_EDIT", "EditText"},
                {"it_FOLDER", "Folder"},
                {"it_RECTANGLE", "Rectangle"},
                {"it_ACTIVE_X", "ActiveX"},
                {"it_PANE_COMBO_BOX", "PaneCombobox"},
                {"it_COMBO_BOX", "Combobox"},
                {"it_LINKED_BUTTON", "LinkedButton"},
                {"it_PICTURE", "Picture"},
                {"it_EXTEDIT", "Textarea"},
                {"it_CHECK_BOX", "Checkbox"},
                {"it_OPTION_BUTTON", "OptionButton"},
                {"it_MATRIX", "Matrix"},
                {"it_GRID", "Grid"},
                {"it_BUTTON_COMBO", "ButtonCombo"},
                {"it_WEB_BROWSER", "WebBrowser"}
            };
            if (descriptions.ContainsKey(technical))
            {
                return descriptions[technical];
            }
            return technical;
        }

        /// <summary>
        /// Reverse lookup from an object type code to a constant name, built by reflection on every
        /// call. When values collide, ObjectType wins over ObjectType.Sales, which wins over
        /// ObjectType.Purchase, because the first name added is kept. Unknown codes return
        /// unchanged.
        /// </summary>
        private string GetObjectNameFromType(string objectType)
        {
            var objectTypes = new Dictionary<string, string>();

            foreach (var fieldInfo in typeof(ObjectType).GetFields())
            {
                // GetRawConstantValue throws for non-literal fields, so each public field of these
                // types must be a constant.
                var value = fieldInfo.GetRawConstantValue().ToString();
                if (!objectTypes.ContainsKey(value))
                {
                    objectTypes.Add(value, fieldInfo.Name);
                }
            }

            foreach (var fieldInfo in typeof(ObjectType.Sales).GetFields())
            {
                var value = fieldInfo.GetRawConstantValue().ToString();
                if (!objectTypes.ContainsKey(value))
                {
                    objectTypes.Add(value, fieldInfo.Name);
                }
            }

            foreach (var fieldInfo in typeof(ObjectType.Purchase).GetFields())
            {
                var value = fieldInfo.GetRawConstantValue().ToString();
                if (!objectTypes.ContainsKey(value))
                {
                    objectTypes.Add(value, fieldInfo.Name);
                }
            }

            if (objectTypes.ContainsKey(objectType))
            {
                return objectTypes[objectType];
            }
            return objectType;
        }

        /// <summary>
        /// IsFormOpen is called with true here, unlike the false used elsewhere. A false result is
        /// reported in the status bar as the form most likely being closed.
        /// </summary>
        private void LocateForm(string formUid)
        {
            if (!B1Form.IsFormOpen(formUid, true))
            {
                Notification.StatusbarError("Form was not located (Most likely closed)");
            }
        }
    }
}
