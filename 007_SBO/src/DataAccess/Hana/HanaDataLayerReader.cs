/*
 * Wraps an OdbcDataReader as an IDataLayerReader. Column metadata and HasRows come straight from
 * the reader, rows are handed out through HanaDataLayerEnumerable over that same reader, and Close
 * or Dispose closes it.
 */
using System.Data.Odbc;

namespace SBO.DataAccess.Hana
{
    internal class HanaDataLayerReader : IDataLayerReader
    {
        private readonly OdbcDataReader _reader;

        public HanaDataLayerReader(OdbcDataReader reader)
        {
            _reader = reader;
        }

        public System.Collections.Generic.IEnumerable<IDataLayerReaderRow> Rows
        {
            // Each access builds a new enumerable over the one shared reader, not over a copy of
            // the rows.
            get { return new HanaDataLayerEnumerable(_reader); }
        }
        
        public void Close()
        {
            _reader.Close();
        }
        
        public bool HasRows
        {
            get { return _reader.HasRows; }
        }

        public int ColumnCount
        {
            get { return _reader.FieldCount; }
        }

        public string GetColumnName(int index)
        {
            return _reader.GetName(index);
        }
        
        public void Dispose()
        {
            Close();
        }
    }
}
