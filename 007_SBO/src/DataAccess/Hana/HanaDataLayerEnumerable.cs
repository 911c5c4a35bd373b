/*
 * Exposes the rows of an open ODBC data reader as a sequence of IDataLayerReaderRow. Each
 * enumerator reads the same reader forward, so a second enumeration continues from the reader's
 * current position instead of restarting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Odbc;

namespace SBO.DataAccess.Hana
{
    public class HanaDataLayerEnumerable : IEnumerable<IDataLayerReaderRow>
    {
        private readonly OdbcDataReader _reader;

        public HanaDataLayerEnumerable(OdbcDataReader reader)
        {
            _reader = reader;
        }

        public IEnumerator<IDataLayerReaderRow> GetEnumerator()
        {
            return new HanaDataLayerEnumerator(_reader);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
