/*
 * Wraps a client grid and hands out lightweight wrappers for its data table, columns and rows.
 * Each property read builds a fresh wrapper around the live client objects. Rows are addressed by
 * grid row index, and B1GridRow turns that into a data table row through GetDataTableRowIndex
 * before reading any value. Column colours go through the grid's common settings, which take a
 * 1-based column number found by scanning the grid's columns by unique ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using SAPbouiCOM;
using SBO.UI.FormItemCollections;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a grid: it shows the rows of a data table (rows 0-based); its columns come typed
    /// (edit, check box, combo box) through the column collections.
    /// </summary>
    public class B1Grid : B1Item
    {
        /// <summary>
        /// Filled on the first read of InnerGrid. Later reads reuse it instead of casting
        /// InnerItem.Specific again.
        /// </summary>
        private SAPbouiCOM.Grid _cachedInnerSpecific;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Grid(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.Grid InnerGrid
        {
            get { return _cachedInnerSpecific ?? (_cachedInnerSpecific = (SAPbouiCOM.Grid)InnerItem.Specific); }
        }

        /// <summary>
        /// The data table the grid shows; setting it shows another one.
        /// </summary>
        public B1DataTable DataTable
        {
            // Each read builds a new B1DataTable wrapper around the grid's current table, or
            // returns null when the grid has no table.
            get { return InnerGrid.DataTable == null ? null : new B1DataTable(InnerGrid.DataTable); }
            // Assigning null clears the grid's table. Otherwise the wrapped client table is handed
            // to the grid.
            set { InnerGrid.DataTable = value == null ? null : value.InnerDataTable; }
        }

        /// <summary>
        /// Each column property builds a new collection on every read. The typed ones also pass a
        /// BoGridColumnType together with the matching wrapper class.
        /// </summary>
        public GridColumnCollection Columns { get { return new GridColumnCollection(this); } }
        public GridColumnCollection<B1GridColumnEditText> EditTextColumns { get { return new GridColumnCollection<B1GridColumnEditText>(this, BoGridColumnType.gct_EditText); } }
        public GridColumnCollection<B1GridColumnCheckBox> CheckBoxColumns { get { return new GridColumnCollection<B1GridColumnCheckBox>(this, BoGridColumnType.gct_CheckBox); } }
        public GridColumnCollection<B1GridColumnComboBox> ComboBoxColumns { get { return new GridColumnCollection<B1GridColumnComboBox>(this, BoGridColumnType.gct_ComboBox); } }
        /// <summary>
        /// A new B1GridRows on every read. It holds only the grid and reads counts and the
        /// selection live.
        /// </summary>
        public B1GridRows Rows { get { return new B1GridRows(this); } }
        public RowHeaders RowHeaders { get { return InnerGrid.RowHeaders; } }
        public BoMatrixSelect SelectionMode { get { return InnerGrid.SelectionMode; } set { InnerGrid.SelectionMode = value; } }
        public int CollapseLevel { get { return InnerGrid.CollapseLevel; } set { InnerGrid.CollapseLevel = value; } }
        public int FixedColumnsCount { get { return InnerGrid.FixedColumnsCount; } set { InnerGrid.FixedColumnsCount = value; } }

        public void AutoResizeColumns()
        {
            InnerGrid.AutoResizeColumns();
        }

        /// <summary>
        /// The data table row shown in a grid row.
        /// </summary>
        public int GetDataTableRowIndex(int rowIndex)
        {
            // Row value reads in B1GridRow pass through here, so they read the data table row the
            // grid reports rather than using the grid row index directly.
            return InnerGrid.GetDataTableRowIndex(rowIndex);
        }

        /// <summary>
        /// Colours the background of a grid row (1-based, as the client counts grid rows here).
        /// </summary>
        public void SetRowBackColor(int row, Color color)
        {
            // ColorTranslator.ToWin32 packs the colour as 0x00BBGGRR, so Color.Red becomes 255 and
            // Color.Blue becomes 16711680.
            InnerGrid.CommonSetting.SetRowBackColor(row, ColorTranslator.ToWin32(color));
        }
    }

    /// <summary>
    /// A column of a grid; the typed subclasses add their column type's members.
    /// </summary>
    public class B1GridColumn
    {
        /// <summary>
        /// Keeps the owning grid because column colours are read and written through the grid's
        /// common settings, not through the column itself.
        /// </summary>
        public B1GridColumn(B1Grid grid, GridColumn innerColumn)
        {
            Grid = grid;
            InnerColumn = innerColumn;
        }

        public B1Grid Grid { get; private set; }
        public GridColumn InnerColumn { get; private set; }
        public string UniqueID { get { return InnerColumn.UniqueID; } }
        public BoGridColumnType Type { get { return InnerColumn.Type; } }
        public ColumnTitle TitleObject { get { return InnerColumn.TitleObject; } }
        public string Title { get { return TitleObject.Caption; } set { TitleObject.Caption = value; } }
        public bool Editable { get { return InnerColumn.Editable; } set { InnerColumn.Editable = value; } }
        public bool Visible { get { return InnerColumn.Visible; } set { InnerColumn.Visible = value; } }
        public int Width { get { return InnerColumn.Width; } set { InnerColumn.Width = value; } }

        /// <summary>
        /// Sets whether the column is editable, its width and its title in one call.
        /// </summary>
        public void SetInfo(bool editable, int width, string caption)
        {
            Editable = editable;
            Width = width;
            TitleObject.Caption = caption;
        }

        /// <summary>
        /// The text colour of the column's cells (set through the grid's common settings).
        /// </summary>
        public System.Drawing.Color ForeColorEx
        {
            // ColumnNumber locates this column among the grid's columns. ColorTranslator converts
            // between the OLE colour number and the drawing colour in both directions.
            get { return System.Drawing.ColorTranslator.FromOle(Grid.InnerGrid.CommonSetting.GetColumnFontColor(ColumnNumber)); }
            set { Grid.InnerGrid.CommonSetting.SetColumnFontColor(ColumnNumber, System.Drawing.ColorTranslator.ToOle(value)); }
        }

        /// <summary>
        /// The column's 1-based position, as the common settings count columns.
        /// </summary>
        private int ColumnNumber
        {
            get
            {
                // Linear scan matching on UniqueID, costing one client lookup per column checked.
                // For example, the third column (index 2) yields 3.
                for (int i = 0; i < Grid.InnerGrid.Columns.Count; i++)
                {
                    if (Grid.InnerGrid.Columns.Item(i).UniqueID == UniqueID)
                    {
                        return i + 1;
                    }
                }

                // When no column has this UniqueID the result is 0, and ForeColorEx passes it on
                // to the common settings unchanged.
                return 0;
            }
        }
        public string Description { get { return InnerColumn.Description; } set { InnerColumn.Description = value; } }
        public bool RightJustified { get { return InnerColumn.RightJustified; } set { InnerColumn.RightJustified = value; } }
        public int TextStyle { get { return InnerColumn.TextStyle; } set { InnerColumn.TextStyle = value; } }
    }

    public class B1GridColumnEditText : B1GridColumn
    {
        public B1GridColumnEditText(B1Grid grid, GridColumn innerColumn) : base(grid, innerColumn)
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException when the wrapped column is not an edit text column.
        /// The combo box wrapper's Inner behaves the same way for combo box columns.
        /// </summary>
        private EditTextColumn Inner { get { return (EditTextColumn)InnerColumn; } }

        /// <summary>
        /// The object type a golden arrow in the column opens (empty: no arrow).
        /// </summary>
        public string LinkedObjectType { get { return Inner.LinkedObjectType; } set { Inner.LinkedObjectType = value; } }
        public string ChooseFromListUID { get { return Inner.ChooseFromListUID; } set { Inner.ChooseFromListUID = value; } }
        public string ChooseFromListAlias { get { return Inner.ChooseFromListAlias; } set { Inner.ChooseFromListAlias = value; } }
        public ColumnSetting ColumnSetting { get { return Inner.ColumnSetting; } }
    }

    public class B1GridColumnCheckBox : B1GridColumn
    {
        public B1GridColumnCheckBox(B1Grid grid, GridColumn innerColumn) : base(grid, innerColumn)
        {
        }
    }

    public class B1GridColumnComboBox : B1GridColumn
    {
        public B1GridColumnComboBox(B1Grid grid, GridColumn innerColumn) : base(grid, innerColumn)
        {
        }

        private ComboBoxColumn Inner { get { return (ComboBoxColumn)InnerColumn; } }

        public SAPbouiCOM.ValidValues ValidValues { get { return Inner.ValidValues; } }
        public BoComboDisplayType DisplayType { get { return Inner.DisplayType; } set { Inner.DisplayType = value; } }
        public BoExpandType ExpandType { get { return Inner.ExpandType; } set { Inner.ExpandType = value; } }

        /// <summary>
        /// Replaces the valid values; with displayDescription the cells show descriptions.
        /// </summary>
        public void SetValidValues(IEnumerable<KeyValuePair<string, string>> validValues, bool displayDescription = false)
        {
            ValidValuesFiller.Fill(Inner.ValidValues, validValues);
            // Passing false leaves DisplayType as it was instead of resetting it, so an earlier
            // cdt_Description setting stays in place.
            if (displayDescription)
                Inner.DisplayType = BoComboDisplayType.cdt_Description;
        }
    }

    /// <summary>
    /// The rows of a grid (0-based) and its selection.
    /// </summary>
    public class B1GridRows : IEnumerable<B1GridRow>
    {
        private readonly B1Grid _grid;

        internal B1GridRows(B1Grid grid)
        {
            _grid = grid;
        }

        /// <summary>
        /// Count and SelectedRows query the client grid on every call; nothing is cached.
        /// </summary>
        public int Count { get { return _grid.InnerGrid.Rows.Count; } }
        public SelectedRows SelectedRows { get { return _grid.InnerGrid.Rows.SelectedRows; } }

        /// <summary>
        /// The indexer does no range check. The index is only used when the returned B1GridRow
        /// reads from the grid.
        /// </summary>
        public B1GridRow this[int rowIndex] { get { return new B1GridRow(_grid, rowIndex); } }

        public bool IsLeaf(int rowIndex)
        {
            return _grid.InnerGrid.Rows.IsLeaf(rowIndex);
        }

        public void CollapseAll()
        {
            _grid.InnerGrid.Rows.CollapseAll();
        }

        public void ExpandAll()
        {
            _grid.InnerGrid.Rows.ExpandAll();
        }

        public IEnumerator<B1GridRow> GetEnumerator()
        {
            // Count is read once, so rows added or removed while enumerating are not reflected.
            // Rows are produced lazily, one new B1GridRow per index starting from 0.
            var count = Count;
            for (var row = 0; row < count; row++)
                yield return new B1GridRow(_grid, row);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One row of a grid, reading the data table row it shows.
    /// </summary>
    public class B1GridRow
    {
        private readonly B1Grid _grid;

        internal B1GridRow(B1Grid grid, int rowIndex)
        {
            _grid = grid;
            RowIndex = rowIndex;
        }

        public int RowIndex { get; private set; }

        /// <summary>
        /// Recomputed on every read by asking the grid, so it follows the grid's current row
        /// mapping. Each value getter below calls it once.
        /// </summary>
        public int DataTableRowIndex { get { return _grid.GetDataTableRowIndex(RowIndex); } }

        public bool IsSelected
        {
            get
            {
                // Scans the selection list for this row's index. For example, with rows 2 and 5
                // selected, row 5 matches the second entry, while row 3 returns false after both
                // entries are checked.
                var selected = _grid.InnerGrid.Rows.SelectedRows;
                for (var i = 0; i < selected.Count; i++)
                {
                    if (selected.Item(i) == RowIndex)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Each getter reads _grid.DataTable afresh, which builds a new wrapper or returns null
        /// when the grid has no table, so these need a data table bound to the grid. The string
        /// overloads look up the column by unique ID and the int overloads by index.
        /// </summary>
        public string GetValueAsString(string columnUid) { return _grid.DataTable.GetValueAsString(columnUid, DataTableRowIndex); }
        public int GetValueAsInteger(string columnUid) { return _grid.DataTable.GetValueAsInteger(columnUid, DataTableRowIndex); }
        public double GetValueAsDouble(string columnUid) { return _grid.DataTable.GetValueAsDouble(columnUid, DataTableRowIndex); }
        public decimal GetValueAsDecimal(string columnUid) { return _grid.DataTable.GetValueAsDecimal(columnUid, DataTableRowIndex); }
        public DateTime GetValueAsDateTime(string columnUid) { return _grid.DataTable.GetValueAsDateTime(columnUid, DataTableRowIndex); }
        public bool GetValueAsBoolean(string columnUid) { return _grid.DataTable.GetValueAsBoolean(columnUid, DataTableRowIndex); }
        public string GetValueAsString(int columnIndex) { return _grid.DataTable.GetValueAsString(columnIndex, DataTableRowIndex); }
        public int GetValueAsInteger(int columnIndex) { return _grid.DataTable.GetValueAsInteger(columnIndex, DataTableRowIndex); }
        public bool GetValueAsBoolean(int columnIndex) { return _grid.DataTable.GetValueAsBoolean(columnIndex, DataTableRowIndex); }
    }
}
