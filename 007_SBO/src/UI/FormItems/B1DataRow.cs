/*
 * Gives a view of one row of a B1DataTable. The row keeps the table and a row index, and each
 * getter and setter calls the table's method of the same name with that index as the row argument.
 * Conversion and lookup are therefore done by the table, not by the row.
 */
using System;
using System.Runtime.CompilerServices;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// One row of a data table, read and written by column uid or index.
    /// </summary>
    public class B1DataRow
    {
        /// <summary>
        /// This holds a reference, not a copy, so values are read from and written to the table at
        /// call time. Changes made through the table or another row for the same index show up
        /// here.
        /// </summary>
        private readonly B1DataTable _dataTable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1DataRow(B1DataTable dataTable, int rowIndex)
        {
            _dataTable = dataTable;
            // The index is stored without a check against the table's size; whether it lies within
            // the table is left to the table's methods.
            RowIndex = rowIndex;
        }

        /// <summary>
        /// The row's index in the data table (0-based).
        /// </summary>
        public int RowIndex { get; private set; }

        public B1DataTable DataTable { get { return _dataTable; } }

        /// <summary>
        /// These are reads by column uid. For example, on the row with index 3,
        /// GetValueAsInteger("Qty") is _dataTable.GetValueAsInteger("Qty", 3).
        /// </summary>
        public string GetValueAsString(string columnUid) { return _dataTable.GetValueAsString(columnUid, RowIndex); }
        public int GetValueAsInteger(string columnUid) { return _dataTable.GetValueAsInteger(columnUid, RowIndex); }
        public double GetValueAsDouble(string columnUid) { return _dataTable.GetValueAsDouble(columnUid, RowIndex); }
        public decimal GetValueAsDecimal(string columnUid) { return _dataTable.GetValueAsDecimal(columnUid, RowIndex); }
        public DateTime GetValueAsDateTime(string columnUid) { return _dataTable.GetValueAsDateTime(columnUid, RowIndex); }
        public bool GetValueAsBoolean(string columnUid) { return _dataTable.GetValueAsBoolean(columnUid, RowIndex); }
        public object GetValue(string columnUid) { return _dataTable.GetValue(columnUid, RowIndex); }

        /// <summary>
        /// These are the same reads with the column given by its index instead of its uid.
        /// </summary>
        public string GetValueAsString(int columnIndex) { return _dataTable.GetValueAsString(columnIndex, RowIndex); }
        public int GetValueAsInteger(int columnIndex) { return _dataTable.GetValueAsInteger(columnIndex, RowIndex); }
        public double GetValueAsDouble(int columnIndex) { return _dataTable.GetValueAsDouble(columnIndex, RowIndex); }
        public decimal GetValueAsDecimal(int columnIndex) { return _dataTable.GetValueAsDecimal(columnIndex, RowIndex); }
        public DateTime GetValueAsDateTime(int columnIndex) { return _dataTable.GetValueAsDateTime(columnIndex, RowIndex); }
        public bool GetValueAsBoolean(int columnIndex) { return _dataTable.GetValueAsBoolean(columnIndex, RowIndex); }
        public object GetValue(int columnIndex) { return _dataTable.GetValue(columnIndex, RowIndex); }

        /// <summary>
        /// For a bool argument, C# picks the bool overloads over object, so a boolean reaches the
        /// table's bool SetValue instead of being boxed into the object one.
        /// </summary>
        public void SetValue(string columnUid, object value) { _dataTable.SetValue(columnUid, RowIndex, value); }
        public void SetValue(string columnUid, bool value) { _dataTable.SetValue(columnUid, RowIndex, value); }
        public void SetValue(int columnIndex, object value) { _dataTable.SetValue(columnIndex, RowIndex, value); }
        public void SetValue(int columnIndex, bool value) { _dataTable.SetValue(columnIndex, RowIndex, value); }
    }
}
