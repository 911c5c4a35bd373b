/*
 * Wraps a DI recordset as a generic reader whose rows come from B1RecordsetDataLayerEnumerable. It
 * holds the recordset until Close or Dispose releases it.
 */
using System;
using System.Collections.Generic;
using SBO.DI;

namespace SBO.DataAccess.DI
{
    internal class B1RecordsetDataLayerReader : IDataLayerReader, IDisposable
    {
        private B1Recordset _rs;

        public B1RecordsetDataLayerReader(B1Recordset rs)
        {
            _rs = rs;
        }

        #region IDataLayerReader Members

        public IEnumerable<IDataLayerReaderRow> Rows
        {
            get { return new B1RecordsetDataLayerEnumerable(_rs.Rows); }
        }

        public bool HasRows
        {
            get { return _rs.RecordCount != 0; }
        }

        public int ColumnCount
        {
            get { return _rs.FieldsCount; }
        }

        public string GetColumnName(int index)
        {
            return _rs[index].Name;
        }

        public void Close()
        {
            // Drops the only reference held here and forces a collection so the recordset can be
            // released. After this, Rows, HasRows and ColumnCount throw NullReferenceException.
            _rs = null;
            GC.Collect();
        }

        #endregion

        public void Dispose()
        {
            Close();
        }
    }
}
