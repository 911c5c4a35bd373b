using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SAPbouiCOM;
using SBO.Businesslogic;
using SBO.UI.Events;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a matrix: rows of cells (1-based), columns by uid, and the selected rows.
    /// </summary>
    public partial class B1Matrix : B1Item
    {
        private SAPbouiCOM.Matrix _cachedInnerSpecific;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Matrix(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.Matrix InnerMatrix
        {
            get { return _cachedInnerSpecific ?? (_cachedInnerSpecific = (SAPbouiCOM.Matrix)InnerItem.Specific); }
        }

        public B1MatrixColumns Columns { get { return new B1MatrixColumns(this); } }
        public B1MatrixRows Rows { get { return new B1MatrixRows(this); } }
        public int RowCount { get { return InnerMatrix.RowCount; } }
        public int VisualRowCount { get { return InnerMatrix.VisualRowCount; } }
        public BoMatrixSelect SelectionMode { get { return InnerMatrix.SelectionMode; } set { InnerMatrix.SelectionMode = value; } }

        public void AddRow(int rowCount = 1, int position = -1)
        {
            InnerMatrix.AddRow(rowCount, position);
        }

        public void DeleteRow(int row)
        {
            InnerMatrix.DeleteRow(row);
        }

        public void Clear()
        {
            InnerMatrix.Clear();
        }

        public void LoadFromDataSource()
        {
            InnerMatrix.LoadFromDataSource();
        }

        public void LoadFromDataSourceEx(bool updateFormMode = false)
        {
            InnerMatrix.LoadFromDataSourceEx(updateFormMode);
        }

        public void FlushToDataSource()
        {
            InnerMatrix.FlushToDataSource();
        }

        public void GetLineData(int row)
        {
            InnerMatrix.GetLineData(row);
        }

        public void SetLineData(int row)
        {
            InnerMatrix.SetLineData(row);
        }

        public void SelectRow(int row, bool select = true, bool multiSelect = false)
        {
            InnerMatrix.SelectRow(row, select, multiSelect);
        }

        public bool IsRowSelected(int row)
        {
            return InnerMatrix.IsRowSelected(row);
        }

        public void ClearSelections()
        {
            InnerMatrix.ClearSelections();
        }

        /// <summary>
        /// The next selected row after row (0 starts at the beginning), or -1.
        /// </summary>
        public int GetNextSelectedRow(int row = 0, BoOrderType orderType = BoOrderType.ot_SelectionOrder)
        {
            return InnerMatrix.GetNextSelectedRow(row, orderType);
        }

        /// <summary>
        /// The first selected row, or -1 when none is selected.
        /// </summary>
        public int SelectedRow { get { return InnerMatrix.GetNextSelectedRow(0, BoOrderType.ot_RowOrder); } }

        public void AutoResizeColumns()
        {
            InnerMatrix.AutoResizeColumns();
        }

        public string SerializeAsXml(BoMatrixXmlSelect xmlSelect)
        {
            return InnerMatrix.SerializeAsXML(xmlSelect);
        }

        /// <summary>
        /// Adds a column; an empty title leaves the uid as title.
        /// </summary>
        /// <summary>
        /// Adds and removes rows through the bound data source.
        /// </summary>
        public B1MatrixData Data { get { return new B1MatrixData(this); } }

        /// <summary>
        /// Places the buttons right of the matrix, the first at its top, the others below it.
        /// </summary>
        public void PlaceRelatedButtons(params string[] buttonUids)
        {
            PlaceRelatedButtons(DefaultHorizontalSpacing, buttonUids.Select(uid => InnerB1Form.Items[uid]).ToArray());
        }

        public void PlaceRelatedButtons(params B1Item[] buttons)
        {
            PlaceRelatedButtons(DefaultHorizontalSpacing, buttons);
        }

        /// <summary>
        /// Numbers the rows 1..n in the row-header column (the first, bound to LineId) after rows
        /// were added, removed or loaded.
        /// </summary>
        public void UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate reason = UpdateRowHeaderNumbersReasonForUpdate.StartUp)
        {
            var header = Columns[0];
            if (string.IsNullOrEmpty(header.DataBind.TableName))
                return;
            var dataSource = InnerB1Form.DBDatasources[header.DataBind.TableName];
            for (var record = 0; record < dataSource.Size; record++)
                dataSource.SetValue(header.DataBind.Alias, record, record + 1);
            LoadFromDataSource();
        }

        /// <summary>
        /// The row of the cell that has the focus, or null.
        /// </summary>
        public B1MatrixRow GetCellFocus()
        {
            var position = InnerMatrix.GetCellFocus();
            return position == null ? null : new B1MatrixRow(this, position.rowIndex);
        }

        public B1Column AddColumn(string uid, BoFormItemTypes type, string title = null, int width = 60, bool editable = true)
        {
            var column = InnerMatrix.Columns.Add(uid, type);
            column.TitleObject.Caption = title ?? string.Empty;
            column.Width = width;
            column.Editable = editable;
            return new B1Column(this, column);
        }
    }

    /// <summary>
    /// The columns of a matrix, by uid or zero-based index.
    /// </summary>
    public class B1MatrixColumns : IEnumerable<B1Column>
    {
        private readonly B1Matrix _matrix;

        internal B1MatrixColumns(B1Matrix matrix)
        {
            _matrix = matrix;
        }

        public int Count { get { return _matrix.InnerMatrix.Columns.Count; } }

        public B1Column this[string uid] { get { return new B1Column(_matrix, _matrix.InnerMatrix.Columns.Item(uid)); } }
        public B1Column this[int index] { get { return new B1Column(_matrix, _matrix.InnerMatrix.Columns.Item(index)); } }

        public B1Column Add(string uid, BoFormItemTypes type, string title = null, int width = 60, bool editable = true)
        {
            return _matrix.AddColumn(uid, type, title, width, editable);
        }

        /// <summary>Adds an edit-text column bound to a data source field (width 0 or not visible: hidden but bound).</summary>
        public B1Column AddEditText(string uid, string title, int width, bool editable, bool visible, string table = null, string alias = null)
        {
            return AddBound(uid, BoFormItemTypes.it_EDIT, title, width, editable, visible, table, alias);
        }

        /// <summary>Adds a check-box column bound to a data source field.</summary>
        public B1Column AddCheckBox(string uid, string title, int width, bool editable, bool visible, string table = null, string alias = null)
        {
            var column = AddBound(uid, BoFormItemTypes.it_CHECK_BOX, title, width, editable, visible, table, alias);
            column.ValOn = "Y";
            column.ValOff = "N";
            return column;
        }

        /// <summary>Adds a combo-box column bound to a data source field; its valid values are set afterwards.</summary>
        public B1Column AddComboBox(string uid, string title, int width, bool editable, bool visible, string table = null, string alias = null)
        {
            var column = AddBound(uid, BoFormItemTypes.it_COMBO_BOX, title, width, editable, visible, table, alias);
            column.DisplayDesc = true;
            return column;
        }

        /// <summary>Adds an edit-text column with a linked-button arrow to the object type, bound to a data source field.</summary>
        public B1Column AddLinkedButton(string uid, string title, int width, bool editable, bool visible, string table, string alias, BoLinkedObject linkedObject)
        {
            var column = AddBound(uid, BoFormItemTypes.it_LINKED_BUTTON, title, width, editable, visible, table, alias);
            ((LinkedButton)column.InnerColumn.ExtendedObject).LinkedObject = linkedObject;
            return column;
        }

        private B1Column AddBound(string uid, BoFormItemTypes type, string title, int width, bool editable, bool visible, string table, string alias)
        {
            var column = _matrix.AddColumn(uid, type, title, width, editable);
            column.Visible = visible;
            if (alias != null)
            {
                column.DataBind.SetBound(true, table ?? string.Empty, alias);
            }
            return column;
        }

        public IEnumerator<B1Column> GetEnumerator()
        {
            return _matrix.InnerMatrix.Columns.Cast<Column>().Select(c => new B1Column(_matrix, c)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A column of a matrix with typed access to its cells (rows are 1-based).
    /// </summary>
    public class B1Column
    {
        private readonly B1Matrix _matrix;

        internal B1Column(B1Matrix matrix, Column column)
        {
            _matrix = matrix;
            InnerColumn = column;
        }

        public Column InnerColumn { get; private set; }
        public string UniqueID { get { return InnerColumn.UniqueID; } }
        public BoFormItemTypes Type { get { return InnerColumn.Type; } }
        public ColumnTitle TitleObject { get { return InnerColumn.TitleObject; } }
        public string Description { get { return InnerColumn.Description; } set { InnerColumn.Description = value; } }
        public int Width { get { return InnerColumn.Width; } set { InnerColumn.Width = value; } }
        public bool Visible { get { return InnerColumn.Visible; } set { InnerColumn.Visible = value; } }
        public bool Editable { get { return InnerColumn.Editable; } set { InnerColumn.Editable = value; } }
        public bool AffectsFormMode { get { return InnerColumn.AffectsFormMode; } set { InnerColumn.AffectsFormMode = value; } }
        public bool DisplayDesc { get { return InnerColumn.DisplayDesc; } set { InnerColumn.DisplayDesc = value; } }
        public bool RightJustified { get { return InnerColumn.RightJustified; } set { InnerColumn.RightJustified = value; } }
        public DataBind DataBind { get { return InnerColumn.DataBind; } }

        /// <summary>The bound data source's value (of the row last read with GetLineData).</summary>
        public string GetDataSourceValueAsString()
        {
            return string.IsNullOrEmpty(DataBind.TableName)
                       ? _matrix.InnerB1Form.UserDatasources[DataBind.Alias].ValueAsString
                       : _matrix.InnerB1Form.DBDatasources[DataBind.TableName].GetValueAsString(DataBind.Alias);
        }

        public int GetDataSourceValueAsInteger()
        {
            return B1ValueText.ToInteger(GetDataSourceValueAsString());
        }

        public void SetDatasourceValue(bool value)
        {
            SetDatasourceValue(value ? ValOn : ValOff);
        }

        /// <summary>Sets the bound data source's value (written to a row with SetLineData).</summary>
        public void SetDatasourceValue(string value)
        {
            if (string.IsNullOrEmpty(DataBind.TableName))
                _matrix.InnerB1Form.UserDatasources[DataBind.Alias].ValueAsString = value ?? string.Empty;
            else
                _matrix.InnerB1Form.DBDatasources[DataBind.TableName].SetValue(DataBind.Alias, value ?? string.Empty);
        }
        public SAPbouiCOM.ValidValues ValidValues { get { return InnerColumn.ValidValues; } }
        public BoExpandType ExpandType { get { return InnerColumn.ExpandType; } set { InnerColumn.ExpandType = value; } }
        public string ChooseFromListUID { get { return InnerColumn.ChooseFromListUID; } set { InnerColumn.ChooseFromListUID = value; } }
        public string ChooseFromListAlias { get { return InnerColumn.ChooseFromListAlias; } set { InnerColumn.ChooseFromListAlias = value; } }
        public string ValOn { get { return InnerColumn.ValOn; } set { InnerColumn.ValOn = value; } }
        public string ValOff { get { return InnerColumn.ValOff; } set { InnerColumn.ValOff = value; } }
        public ColumnSetting ColumnSetting { get { return InnerColumn.ColumnSetting; } }

        /// <summary>
        /// Selects the row and clicks its cell in this column, as the user would to go to it.
        /// </summary>
        public void Focus(int row)
        {
            _matrix.SelectRow(row);
            InnerColumn.Click(row);
        }

        /// <summary>
        /// The linked object type of a linked-button column.
        /// </summary>
        public string LinkedObjectType
        {
            get
            {
                var link = InnerColumn.ExtendedObject as SAPbouiCOM.LinkedButton;
                return link == null ? string.Empty : link.LinkedObjectType;
            }
            set
            {
                var link = InnerColumn.ExtendedObject as SAPbouiCOM.LinkedButton;
                if (link == null)
                    throw new InvalidOperationException("Column " + UniqueID + " is no linked button column");
                link.LinkedObjectType = value;
            }
        }

        /// <summary>
        /// The cell's text: the value of an edit or combo cell, the ValOn/ValOff of a check cell.
        /// </summary>
        public string GetValueAsString(int row)
        {
            var specific = InnerColumn.Cells.Item(row).Specific;
            if (specific is SAPbouiCOM.EditText) return ((SAPbouiCOM.EditText)specific).Value.Trim();
            if (specific is SAPbouiCOM.ComboBox)
            {
                var combo = (SAPbouiCOM.ComboBox)specific;
                return combo.Selected == null ? combo.Value.Trim() : combo.Selected.Value;
            }
            if (specific is SAPbouiCOM.CheckBox) return ((SAPbouiCOM.CheckBox)specific).Checked ? ValOn : ValOff;
            return string.Empty;
        }

        public int GetValueAsInteger(int row) { return B1ValueText.ToInteger(GetValueAsString(row)); }
        public double GetValueAsDouble(int row) { return B1ValueText.ToDouble(GetValueAsString(row)); }
        public decimal GetValueAsDecimal(int row) { return B1ValueText.ToDecimal(GetValueAsString(row)); }
        public DateTime GetValueAsDateTime(int row) { return B1ValueText.ToDateTime(GetValueAsString(row)); }
        public bool GetValueAsBoolean(int row) { return B1ValueText.ToBoolean(GetValueAsString(row)); }
        public B1Time GetValueAsB1Time(int row) { return B1ValueText.ToB1Time(GetValueAsString(row)); }

        /// <summary>
        /// The description of the chosen value of a combo cell.
        /// </summary>
        public string GetDescription(int row)
        {
            var combo = InnerColumn.Cells.Item(row).Specific as SAPbouiCOM.ComboBox;
            return combo == null || combo.Selected == null ? string.Empty : combo.Selected.Description;
        }

        public void SetValue(int row, string value)
        {
            var specific = InnerColumn.Cells.Item(row).Specific;
            if (specific is SAPbouiCOM.ComboBox) ((SAPbouiCOM.ComboBox)specific).Select(value ?? string.Empty);
            else if (specific is SAPbouiCOM.CheckBox) ((SAPbouiCOM.CheckBox)specific).Checked = value == ValOn || B1ValueText.ToBoolean(value);
            else ((SAPbouiCOM.EditText)specific).Value = value ?? string.Empty;
        }

        public void SetValue(int row, int value) { SetValue(row, B1ValueText.From(value)); }
        public void SetValue(int row, double value) { SetValue(row, B1ValueText.From(value)); }
        public void SetValue(int row, decimal value) { SetValue(row, B1ValueText.From(value)); }
        public void SetValue(int row, DateTime value) { SetValue(row, B1ValueText.From(value)); }
        public void SetValue(int row, bool value) { SetValue(row, value ? ValOn : ValOff); }

        /// <summary>
        /// Replaces the valid values of a combo column.
        /// </summary>
        public void SetValidValues(IEnumerable<KeyValuePair<string, string>> validValues)
        {
            ValidValuesFiller.Fill(InnerColumn.ValidValues, validValues);
        }

        /// <summary>
        /// Clicks a cell as the user would.
        /// </summary>
        public void Click(int row = 1, bool doubleClick = false)
        {
            InnerColumn.Click(row, doubleClick);
        }
    }

    /// <summary>
    /// The rows of a matrix (1-based) and the selected ones.
    /// </summary>
    public class B1MatrixRows : IEnumerable<B1MatrixRow>
    {
        private readonly B1Matrix _matrix;

        internal B1MatrixRows(B1Matrix matrix)
        {
            _matrix = matrix;
        }

        public int Count { get { return _matrix.RowCount; } }

        public B1MatrixRow this[int row] { get { return new B1MatrixRow(_matrix, row); } }

        /// <summary>
        /// The selected rows in row order.
        /// </summary>
        public IEnumerable<B1MatrixRow> SelectedRows
        {
            get
            {
                var selected = new List<B1MatrixRow>();
                for (var row = 1; row <= _matrix.RowCount; row++)
                {
                    if (_matrix.IsRowSelected(row))
                        selected.Add(new B1MatrixRow(_matrix, row));
                }
                return selected;
            }
        }

        public IEnumerator<B1MatrixRow> GetEnumerator()
        {
            for (var row = 1; row <= _matrix.RowCount; row++)
                yield return new B1MatrixRow(_matrix, row);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One row of a matrix, reading its cells by column uid.
    /// </summary>
    public class B1MatrixRow
    {
        private readonly B1Matrix _matrix;

        internal B1MatrixRow(B1Matrix matrix, int row)
        {
            _matrix = matrix;
            Row = row;
        }

        /// <summary>
        /// The row number (1-based).
        /// </summary>
        public int Row { get; private set; }
        public int RowIndex { get { return Row; } }

        public bool IsSelected { get { return _matrix.IsRowSelected(Row); } }

        public string GetValueAsString(string columnUid) { return _matrix.Columns[columnUid].GetValueAsString(Row); }
        public int GetValueAsInteger(string columnUid) { return _matrix.Columns[columnUid].GetValueAsInteger(Row); }
        public double GetValueAsDouble(string columnUid) { return _matrix.Columns[columnUid].GetValueAsDouble(Row); }
        public decimal GetValueAsDecimal(string columnUid) { return _matrix.Columns[columnUid].GetValueAsDecimal(Row); }
        public DateTime GetValueAsDateTime(string columnUid) { return _matrix.Columns[columnUid].GetValueAsDateTime(Row); }
        public bool GetValueAsBoolean(string columnUid) { return _matrix.Columns[columnUid].GetValueAsBoolean(Row); }

        public void SetValue(string columnUid, string value)
        {
            _matrix.Columns[columnUid].SetValue(Row, value);
        }
    }

    /// <summary>
    /// Why the row-header numbers of a matrix are rebuilt.
    /// </summary>
    public enum UpdateRowHeaderNumbersReasonForUpdate
    {
        Inserted,
        AfterCollectionHasBeenRestored,
        StartUp,
        AfterActionSuccess,
        Manual,
        Sort
    }

    /// <summary>
    /// Rows of a matrix added and removed through its bound data source, so that they are saved
    /// with the form's record.
    /// </summary>
    public class B1MatrixData
    {
        private readonly B1Matrix _matrix;

        internal B1MatrixData(B1Matrix matrix)
        {
            _matrix = matrix;
        }

        /// <summary>
        /// Appends an empty row, renumbers the rows when asked, gives the focus to the column of
        /// the new row and, when asked, switches a form in OK mode to update mode.
        /// </summary>
        public void Add(bool setUpdateMode, B1DBDatasource dataSource)
        {
            Add(null, dataSource, setUpdateMode, null);
        }

        public void Add(B1ItemEvent pVal, B1DBDatasource dataSource, bool setUpdateMode, string focusColumnUid, bool updateRowHeaderNumbers = false)
        {
            _matrix.FlushToDataSource();
            if (_matrix.RowCount == 0)
                dataSource.Clear();
            dataSource.InsertRecord(dataSource.Size);
            _matrix.LoadFromDataSource();
            if (updateRowHeaderNumbers)
                _matrix.UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.Inserted);
            SetUpdateMode(setUpdateMode);
            if (!string.IsNullOrEmpty(focusColumnUid))
                _matrix.Columns[focusColumnUid].Focus(_matrix.RowCount);
        }

        /// <summary>
        /// Removes the selected row; with none selected it shows the message and changes nothing.
        /// </summary>
        public void RemoveSelected(B1ItemEvent pVal, B1DBDatasource dataSource, bool setUpdateMode, string noSelectionMessage, bool updateRowHeaderNumbers = false)
        {
            var row = _matrix.GetNextSelectedRow(0, BoOrderType.ot_RowOrder);
            if (row < 1)
            {
                Notification.StatusbarWarning(noSelectionMessage);
                return;
            }
            _matrix.FlushToDataSource();
            dataSource.RemoveRecord(row - 1);
            _matrix.LoadFromDataSource();
            if (updateRowHeaderNumbers)
                _matrix.UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.Inserted);
            SetUpdateMode(setUpdateMode);
        }

        private void SetUpdateMode(bool setUpdateMode)
        {
            if (setUpdateMode && _matrix.InnerB1Form.Mode == BoFormMode.fm_OK_MODE)
                _matrix.InnerB1Form.Mode = BoFormMode.fm_UPDATE_MODE;
        }
    }
}
