/*
 * Adapts an open SqlDataReader to IDataLayerReader by passing row presence, column count, column
 * names and closing straight through to it. Rows are exposed through an AdoNetDataLayerEnumerable
 * built on that same reader.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace SBO.DataAccess.AdoNet
{
    internal class AdoNetDataLayerReader : IDataLayerReader
    {
        private readonly SqlDataReader _reader;

        public AdoNetDataLayerReader(SqlDataReader reader)
        {
            _reader = reader;
        }
        public IEnumerable<IDataLayerReaderRow> Rows
        {
            // A new enumerable is built on each access, but all of them share this one reader and
            // its current position.
            get { return new AdoNetDataLayerEnumerable(_reader); }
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

        #region Implementation of IDisposable


        /// <summary>
        /// Disposing only closes the wrapped reader.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
