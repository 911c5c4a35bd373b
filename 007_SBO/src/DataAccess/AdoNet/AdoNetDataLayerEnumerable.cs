/*
 * Exposes an open SqlDataReader as a sequence of IDataLayerReaderRow items, so callers can read
 * its rows with foreach.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace SBO.DataAccess.AdoNet
{
    public class AdoNetDataLayerEnumerable : IEnumerable<IDataLayerReaderRow>
    {
        private readonly SqlDataReader _reader;

        public AdoNetDataLayerEnumerable(SqlDataReader reader)
        {
            _reader = reader;
        }

        public IEnumerator<IDataLayerReaderRow> GetEnumerator()
        {
            // Every enumerator shares this one reader, so a second enumeration continues from
            // wherever the first left off.
            return new AdoNetDataLayerEnumerator(_reader);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
