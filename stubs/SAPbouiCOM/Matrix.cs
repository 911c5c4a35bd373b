// Stand-in for the client's UI API (SAPbouiCOM): matrices (rows of cells, 1-based, loaded from and
// flushed to their data sources) and grids (showing a data table, rows 0-based).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SAPbouiCOM
{
    public class Matrix : ItemSpecific
    {
        private readonly List<Dictionary<string, string>> _rows = new List<Dictionary<string, string>>();
        private readonly List<int> _selected = new List<int>();

        internal Matrix(Item item) : base(item)
        {
            Columns = new Columns(this);
        }

        public Columns Columns { get; }
        public int RowCount => _rows.Count;
        /// <summary>
        /// Always equals RowCount in this stub; the client's VisualRowCount counts only the rows
        /// the matrix actually shows, so it can be smaller there.
        /// </summary>
        public int VisualRowCount => _rows.Count;
        public BoMatrixSelect SelectionMode { get; set; } = BoMatrixSelect.ms_None;
        public bool EnableArrowKey { get; set; }

        /// <summary>The cell the user last typed in or clicked, or null.</summary>
        public CellPosition GetCellFocus() => Focused;

        internal CellPosition Focused { get; set; }

        internal string GetCell(Column column, int row) => Row(row).TryGetValue(column.UniqueID, out var v) ? v : string.Empty;

        internal void SetCell(Column column, int row, string value) => Row(row)[column.UniqueID] = value ?? string.Empty;

        /// <summary>Adds rows after Position (1-based; -1 adds at the end); columns bound to user data sources take their values.</summary>
        public void AddRow(int RowCount = 1, int Position = -1)
        {
            var at = Position < 0 || Position > _rows.Count ? _rows.Count : Position;
            for (var i = 0; i < RowCount; i++) _rows.Insert(at + i, NewRow());
            _selected.Clear();
        }

        public void DeleteRow(int Row)
        {
            this.Row(Row);
            _rows.RemoveAt(Row - 1);
            _selected.Clear();
        }

        public void Clear()
        {
            _rows.Clear();
            _selected.Clear();
        }

        /// <summary>Fills the rows from the DB data source the columns are bound to (one row a record).</summary>
        public void LoadFromDataSource()
        {
            var tables = DbTables();
            if (tables.Count == 0)
            {
                foreach (var row in _rows) Fill(row, -1);
                return;
            }
            var size = tables.Max(t => Item.Form.DataSources.DBDataSources.Item(t).Size);
            _rows.Clear();
            _selected.Clear();
            for (var record = 0; record < size; record++)
            {
                var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                Fill(row, record);
                _rows.Add(row);
            }
        }

        /// <summary>
        /// UpdateFormMode is ignored in this stub, which only reloads the rows; in the client,
        /// passing true also lets the load change the form's mode.
        /// </summary>
        public void LoadFromDataSourceEx(bool UpdateFormMode = false) => LoadFromDataSource();

        /// <summary>Writes the rows back to the bound DB data sources, one record a row.</summary>
        public void FlushToDataSource()
        {
            foreach (var table in DbTables())
            {
                var ds = Item.Form.DataSources.DBDataSources.Item(table);
                while (ds.Size > _rows.Count) ds.RemoveRecord(ds.Size - 1);
                while (ds.Size < _rows.Count) ds.InsertRecord(ds.Size);
                for (var r = 0; r < _rows.Count; r++)
                    foreach (var column in Columns.List.Where(c => c.DataBind.DataBound && c.DataBind.TableName == table))
                        ds.SetValue(column.DataBind.Alias, r, GetCell(column, r + 1));
            }
        }

        /// <summary>Copies a row into the bound data sources (DB ones at the row's record).</summary>
        public void GetLineData(int Row)
        {
            foreach (var column in Columns.List.Where(c => c.DataBind.DataBound))
            {
                if (column.DataBind.TableName.Length > 0)
                {
                    var ds = Item.Form.DataSources.DBDataSources.Item(column.DataBind.TableName);
                    while (ds.Size < Row) ds.InsertRecord(ds.Size);
                    ds.Offset = Row - 1;
                }
                column.DataBind.Write(GetCell(column, Row));
            }
        }

        /// <summary>Copies the bound data sources into a row.</summary>
        public void SetLineData(int Row)
        {
            foreach (var column in Columns.List.Where(c => c.DataBind.DataBound))
                SetCell(column, Row, column.DataBind.Read(column.DataBind.TableName.Length > 0 ? Row - 1 : -1));
        }

        public object GetCellSpecific(object ColumnUid, int Row) => Columns.Item(ColumnUid).Cells.Item(Row).Specific;

        public void SelectRow(int Row, bool Select, bool MultiSelect)
        {
            this.Row(Row);
            if (!MultiSelect) _selected.Clear();
            _selected.Remove(Row);
            if (Select) _selected.Add(Row);
        }

        public bool IsRowSelected(int Row) => _selected.Contains(Row);

        public void ClearSelections() => _selected.Clear();

        /// <summary>The next selected row after Row (0 starts at the beginning), or -1.</summary>
        public int GetNextSelectedRow(int Row = 0, BoOrderType OrderType = BoOrderType.ot_SelectionOrder)
        {
            if (OrderType == BoOrderType.ot_RowOrder)
                return _selected.Where(r => r > Row).DefaultIfEmpty(-1).Min();
            if (Row <= 0) return _selected.Count > 0 ? _selected[0] : -1;
            var at = _selected.IndexOf(Row);
            return at >= 0 && at + 1 < _selected.Count ? _selected[at + 1] : -1;
        }

        /// <summary>
        /// An empty body in this stub, so column widths stay as they were set; the client sizes
        /// each column to fit its content.
        /// </summary>
        public void AutoResizeColumns() { }

        /// <summary>
        /// XmlSelect is ignored in this stub, which always writes every row and every column; the
        /// client's output depends on that argument.
        /// </summary>
        public string SerializeAsXML(BoMatrixXmlSelect XmlSelect)
        {
            var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-16\"?>");
            xml.AppendFormat("<Matrix><UniqueID>{0}</UniqueID><Rows>", XmlText.Escape(Item.UniqueID));
            for (var r = 1; r <= _rows.Count; r++)
            {
                xml.Append("<Row><Columns>");
                foreach (var column in Columns.List)
                    xml.AppendFormat("<Column><ID>{0}</ID><Value>{1}</Value></Column>", XmlText.Escape(column.UniqueID), XmlText.Escape(GetCell(column, r)));
                xml.Append("</Columns></Row>");
            }
            return xml.Append("</Rows></Matrix>").ToString();
        }

        private List<string> DbTables() => Columns.List.Where(c => c.DataBind.DataBound && c.DataBind.TableName.Length > 0).Select(c => c.DataBind.TableName).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

        private Dictionary<string, string> NewRow()
        {
            var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var column in Columns.List.Where(c => c.DataBind.DataBound && c.DataBind.TableName.Length == 0))
                row[column.UniqueID] = column.DataBind.Read();
            return row;
        }

        private void Fill(Dictionary<string, string> row, int record)
        {
            foreach (var column in Columns.List.Where(c => c.DataBind.DataBound))
            {
                var isDb = column.DataBind.TableName.Length > 0;
                if (isDb && record >= 0) row[column.UniqueID] = column.DataBind.Read(record);
                else if (!isDb) row[column.UniqueID] = column.DataBind.Read();
            }
        }

        private Dictionary<string, string> Row(int row)
        {
            if (row < 1 || row > _rows.Count) throw Errors.Com("Matrix - Row " + row + " out of range (" + Item.UniqueID + ", " + _rows.Count + " rows)");
            return _rows[row - 1];
        }
    }

    public class Columns : IEnumerable
    {
        private readonly Matrix _matrix;
        internal readonly Keyed<Column> List = new Keyed<Column>(c => c.UniqueID, "Column");

        internal Columns(Matrix matrix) { _matrix = matrix; }

        public int Count => List.Count;

        public Column Add(string UniqueID, BoFormItemTypes Type) => List.Add(new Column(_matrix, UniqueID, Type));

        /// <summary>A column by UID or index; on a client form's matrix an unknown UID comes into being as an edit column (as its items do).</summary>
        public Column Item(object Index) => Index is string uid && List.Find(uid) == null && _matrix.Item.Form.IsSystem ? Add(uid, BoFormItemTypes.it_EDIT) : List.Get(Index);

        public void Remove(object Index) => List.Remove(List.Get(Index));

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    /// <summary>A cell of a matrix: its row (1-based) and column index.</summary>
    public class CellPosition
    {
        public int rowIndex { get; set; }
        public int ColumnIndex { get; set; }
    }

    public class ColumnTitle
    {
        public string Caption { get; set; } = string.Empty;
        public bool Sortable { get; set; }
    }

    public class ColumnSetting
    {
        public BoColumnSumType SumType { get; set; }
    }

    public class Column
    {
        private ValidValues _validValues;

        internal Column(Matrix matrix, string uid, BoFormItemTypes type)
        {
            Matrix = matrix;
            UniqueID = uid;
            Type = type;
            DataBind = new DataBind(matrix.Item.Form);
            Cells = new Cells(this);
        }

        internal Matrix Matrix { get; }

        public string UniqueID { get; }
        public BoFormItemTypes Type { get; }
        public ColumnTitle TitleObject { get; } = new ColumnTitle();
        public ColumnSetting ColumnSetting { get; } = new ColumnSetting();
        public string Description { get; set; } = string.Empty;
        public int Width { get; set; } = 60;
        public bool Visible { get; set; } = true;
        public bool Editable { get; set; } = true;
        public bool AffectsFormMode { get; set; } = true;
        public bool DisplayDesc { get; set; }
        public bool RightJustified { get; set; }
        public DataBind DataBind { get; }
        public ValidValues ValidValues => _validValues ?? (_validValues = new ValidValues());
        public BoExpandType ExpandType { get; set; } = BoExpandType.et_ValueOnly;
        public string ChooseFromListUID { get; set; } = string.Empty;
        public string ChooseFromListAlias { get; set; } = string.Empty;
        public string ValOn { get; set; } = "Y";
        public string ValOff { get; set; } = "N";
        public Cells Cells { get; }

        private LinkedButton _link;

        /// <summary>The linked button of a linked-button column (its linked object), else null.</summary>
        public object ExtendedObject => Type != BoFormItemTypes.it_LINKED_BUTTON ? null : _link ?? (_link = new LinkedButton(Matrix.Item, new CellSlot(this, 0)));

        /// <summary>Clicks a cell of the column as a user would.</summary>
        public void Click(int Row = 1, bool DoubleClick = false, int Modifiers = 0)
        {
            // Modifiers is not passed on in this stub, so a click never carries the Ctrl or Shift
            // state that the client would apply to it.
            Matrix.Item.Form.Application.User.Press(Matrix.Item.Form, Matrix.Item, UniqueID, Row, DoubleClick);
        }
    }

    public class Cells
    {
        private readonly Column _column;

        internal Cells(Column column) { _column = column; }

        public int Count => _column.Matrix.RowCount;

        public Cell Item(object Index) => new Cell(_column, Convert.ToInt32(Index));
    }

    public class Cell
    {
        private readonly Column _column;
        private readonly int _row;

        internal Cell(Column column, int row)
        {
            _column = column;
            _row = row;
            column.Matrix.GetCell(column, row);
        }

        /// <summary>The typed object of the cell (combo box, check box, else its edit text, a linked-button column's too).</summary>
        public object Specific
        {
            get
            {
                var slot = new CellSlot(_column, _row);
                var item = _column.Matrix.Item;
                switch (_column.Type)
                {
                    case BoFormItemTypes.it_COMBO_BOX: return new ComboBox(item, slot);
                    case BoFormItemTypes.it_CHECK_BOX: return new CheckBox(item, slot) { ValOn = _column.ValOn, ValOff = _column.ValOff };
                    default: return new EditText(item, slot);
                }
            }
        }
    }

    internal sealed class CellSlot : ISlot
    {
        private readonly Column _column;
        private readonly int _row;

        internal CellSlot(Column column, int row)
        {
            _column = column;
            _row = row;
        }

        public string Get() => _column.Matrix.GetCell(_column, _row);
        public void Set(string value) => _column.Matrix.SetCell(_column, _row, value);
        public DataBind DataBind => _column.DataBind;
        public ValidValues ValidValues => _column.ValidValues;
    }

    /// <summary>A grid shows the rows of a data table; its rows are the table's rows (0-based).</summary>
    public class Grid : ItemSpecific
    {
        private DataTable _dataTable;

        internal Grid(Item item) : base(item)
        {
            Columns = new GridColumns(this);
            Rows = new GridRows(this);
        }

        public DataTable DataTable
        {
            get => _dataTable;
            set
            {
                _dataTable = value;
                Rows.SelectedRows.Clear();
            }
        }

        public GridColumns Columns { get; }
        public GridRows Rows { get; }
        public RowHeaders RowHeaders { get; } = new RowHeaders();
        public BoMatrixSelect SelectionMode { get; set; } = BoMatrixSelect.ms_None;
        public int CollapseLevel { get; set; }
        public int FixedColumnsCount { get; set; } = 1;
        public CommonSetting CommonSetting { get; } = new CommonSetting();

        /// <summary>
        /// An empty body in this stub, so grid column widths stay as they were set; the client
        /// sizes each column to fit its content.
        /// </summary>
        public void AutoResizeColumns() { }

        /// <summary>The data table row of a grid row (the grid neither sorts nor collapses here).</summary>
        public int GetDataTableRowIndex(int RowIndex) => RowIndex;
    }

    public class GridColumns : IEnumerable
    {
        private readonly Grid _grid;
        private readonly Dictionary<string, GridColumn> _columns = new Dictionary<string, GridColumn>(StringComparer.OrdinalIgnoreCase);

        internal GridColumns(Grid grid) { _grid = grid; }

        public int Count => _grid.DataTable?.Columns.Count ?? 0;

        /// <summary>A column by the data table column's UID or by index.</summary>
        public GridColumn Item(object Index)
        {
            if (_grid.DataTable == null) throw Errors.Com("Grid - No data table (" + _grid.Item.UniqueID + ")");
            var name = _grid.DataTable.Columns.Item(Index).Name;
            if (!_columns.TryGetValue(name, out var column))
                _columns[name] = column = GridColumn.Create(_grid, name, BoGridColumnType.gct_EditText, null);
            return column;
        }

        internal void Replace(GridColumn old, BoGridColumnType type)
        {
            _columns[old.UniqueID] = GridColumn.Create(_grid, old.UniqueID, type, old);
        }

        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < Count; i++) yield return Item(i);
        }
    }

    public class GridColumn
    {
        internal GridColumn(Grid grid, string uid)
        {
            Grid = grid;
            UniqueID = uid;
            TitleObject.Caption = uid;
        }

        internal Grid Grid { get; }

        internal static GridColumn Create(Grid grid, string uid, BoGridColumnType type, GridColumn from)
        {
            GridColumn column;
            switch (type)
            {
                case BoGridColumnType.gct_ComboBox: column = new ComboBoxColumn(grid, uid); break;
                case BoGridColumnType.gct_CheckBox: column = new CheckBoxColumn(grid, uid); break;
                case BoGridColumnType.gct_Picture: column = new PictureColumn(grid, uid); break;
                default: column = new EditTextColumn(grid, uid); break;
            }
            if (from != null)
            {
                column.TitleObject.Caption = from.TitleObject.Caption;
                column.TitleObject.Sortable = from.TitleObject.Sortable;
                column.Editable = from.Editable;
                column.Visible = from.Visible;
                column.Width = from.Width;
                column.Description = from.Description;
                column.RightJustified = from.RightJustified;
                column.TextStyle = from.TextStyle;
            }
            return column;
        }

        public string UniqueID { get; }

        /// <summary>The column's type; setting it makes the column an object of the matching class.</summary>
        public BoGridColumnType Type
        {
            get => this is ComboBoxColumn ? BoGridColumnType.gct_ComboBox : this is CheckBoxColumn ? BoGridColumnType.gct_CheckBox : this is PictureColumn ? BoGridColumnType.gct_Picture : BoGridColumnType.gct_EditText;
            set { if (value != Type) Grid.Columns.Replace(this, value); }
        }

        public ColumnTitle TitleObject { get; } = new ColumnTitle();
        public bool Editable { get; set; } = true;
        public bool Visible { get; set; } = true;
        public int Width { get; set; } = 60;
        public string Description { get; set; } = string.Empty;
        public bool RightJustified { get; set; }
        public int TextStyle { get; set; }

        /// <summary>Clicks a cell of the column as a user would.</summary>
        public void Click(int Row = 0, bool DoubleClick = false, int Modifiers = 0)
        {
            Grid.Item.Form.Application.User.Press(Grid.Item.Form, Grid.Item, UniqueID, Row, DoubleClick);
        }
    }

    public class EditTextColumn : GridColumn
    {
        internal EditTextColumn(Grid grid, string uid) : base(grid, uid) { }

        public string LinkedObjectType { get; set; } = string.Empty;
        public string ChooseFromListUID { get; set; } = string.Empty;
        public string ChooseFromListAlias { get; set; } = string.Empty;
        public ColumnSetting ColumnSetting { get; } = new ColumnSetting();
    }

    public class ComboBoxColumn : GridColumn
    {
        internal ComboBoxColumn(Grid grid, string uid) : base(grid, uid) { }

        public ValidValues ValidValues { get; } = new ValidValues();
        public BoComboDisplayType DisplayType { get; set; } = BoComboDisplayType.cdt_Value;
        public BoExpandType ExpandType { get; set; } = BoExpandType.et_ValueOnly;
    }

    public class CheckBoxColumn : GridColumn
    {
        internal CheckBoxColumn(Grid grid, string uid) : base(grid, uid) { }
    }

    public class PictureColumn : GridColumn
    {
        internal PictureColumn(Grid grid, string uid) : base(grid, uid) { }
    }

    public class GridRows
    {
        private readonly Grid _grid;

        internal GridRows(Grid grid)
        {
            _grid = grid;
            SelectedRows = new SelectedRows(grid);
        }

        public int Count => _grid.DataTable?.Rows.Count ?? 0;
        public SelectedRows SelectedRows { get; }

        /// <summary>
        /// Every row is a leaf in this stub; in the client, when rows are grouped through
        /// CollapseLevel, the group header rows are not leaves.
        /// </summary>
        public bool IsLeaf(int RowIndex) => true;

        /// <summary>Whether grouped rows are shown collapsed (the grid shows every row here either way).</summary>
        public bool Collapsed { get; private set; }

        public void CollapseAll() => Collapsed = true;

        public void ExpandAll() => Collapsed = false;
    }

    public class SelectedRows
    {
        private readonly Grid _grid;
        private readonly List<int> _rows = new List<int>();

        internal SelectedRows(Grid grid) { _grid = grid; }

        public int Count => _rows.Count;

        public void Add(int RowIndex)
        {
            if (RowIndex < 0 || RowIndex >= _grid.Rows.Count) throw Errors.Com("Grid - Row " + RowIndex + " out of range");
            if (_grid.SelectionMode != BoMatrixSelect.ms_Auto) _rows.Clear();
            if (!_rows.Contains(RowIndex)) _rows.Add(RowIndex);
        }

        /// <summary>Selects Count rows from RowIndex on.</summary>
        public void AddRange(int RowIndex, int Count)
        {
            for (var i = RowIndex; i < RowIndex + Count; i++)
                if (!_rows.Contains(i)) _rows.Add(i);
        }

        public void Remove(int RowIndex) => _rows.Remove(RowIndex);

        public void Clear() => _rows.Clear();

        /// <summary>The selected row at a position, in row or selection order.</summary>
        public int Item(object Index, BoOrderType OrderType = BoOrderType.ot_SelectionOrder)
        {
            var list = OrderType == BoOrderType.ot_RowOrder ? _rows.OrderBy(r => r).ToList() : _rows;
            return list[Convert.ToInt32(Index)];
        }

        internal bool Contains(int row) => _rows.Contains(row);
    }

    /// <summary>Settings of a grid's rows and columns: row background and column font colours (RGB as the client takes them).</summary>
    public class CommonSetting
    {
        private readonly Dictionary<int, int> _rowBackColors = new Dictionary<int, int>();

        public void SetRowBackColor(int Row, int Color) => _rowBackColors[Row] = Color;

        public int GetRowBackColor(int Row) => _rowBackColors.TryGetValue(Row, out var color) ? color : -1;

        private readonly Dictionary<int, int> _columnFontColors = new Dictionary<int, int>();

        public void SetColumnFontColor(int Column, int Color) => _columnFontColors[Column] = Color;

        public int GetColumnFontColor(int Column) => _columnFontColors.TryGetValue(Column, out var color) ? color : -1;
    }

    public class RowHeaders
    {
        private readonly Dictionary<int, string> _texts = new Dictionary<int, string>();

        public int Width { get; set; } = 20;
        public ColumnTitle TitleObject { get; } = new ColumnTitle();

        public void SetText(int RowIndex, string Text) => _texts[RowIndex] = Text ?? string.Empty;

        public string GetText(int RowIndex) => _texts.TryGetValue(RowIndex, out var text) ? text : string.Empty;
    }
}
