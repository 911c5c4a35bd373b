/*
 * Walks an SqlDataReader forward, yielding a row wrapper over the reader each time Read succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace SBO.DataAccess.AdoNet
{
    public class AdoNetDataLayerEnumerator : IEnumerator<IDataLayerReaderRow>
    {
        private readonly SqlDataReader _reader;

        public AdoNetDataLayerEnumerator(SqlDataReader reader)
        {
            _reader = reader;
        }

        /// <summary>
        /// Leaves the reader open; closing it is left to the caller.
        /// </summary>
        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            return _reader.Read();
        }

        /// <summary>
        /// Does nothing, since the reader only moves forward.
        /// </summary>
        public void Reset()
        {
        }

        public IDataLayerReaderRow Current
        {
            // Builds a new wrapper on every access, each over the same reader.
            get { return new AdoNetDataLayerReaderRow(_reader); }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }
    }
}
