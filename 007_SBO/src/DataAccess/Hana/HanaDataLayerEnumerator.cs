/*
 * Walks an ODBC data reader one row per MoveNext. Each access to Current wraps the reader's
 * current row in a new HanaDataLayerReaderRow, so a row is only valid until the next MoveNext.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Odbc;

namespace SBO.DataAccess.Hana
{
    public class HanaDataLayerEnumerator : IEnumerator<IDataLayerReaderRow>
    {
        private readonly OdbcDataReader _reader;

        public HanaDataLayerEnumerator(OdbcDataReader reader)
        {
            _reader = reader;
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            // Read both advances the reader and reports whether a row exists, so enumeration ends
            // when the reader is exhausted.
            return _reader.Read();
        }

        public void Reset()
        {
        }

        public IDataLayerReaderRow Current
        {
            get { return new HanaDataLayerReaderRow(_reader); }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }
    }
}
