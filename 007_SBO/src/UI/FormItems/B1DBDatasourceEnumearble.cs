using System.Collections;
using System.Collections.Generic;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// The records of a DB data source, walked by moving its Offset to each record in turn.
    /// </summary>
    public class B1DBDatasourceEnumearble : IEnumerable<B1DBDatasource>
    {
        private readonly B1DBDatasource _dbds;

        public B1DBDatasourceEnumearble(B1DBDatasource dbds)
        {
            _dbds = dbds;
        }

        public int Count { get { return _dbds.Size; } }

        /// <summary>
        /// Yields the data source once a record, its Offset on that record.
        /// </summary>
        public IEnumerator<B1DBDatasource> GetEnumerator()
        {
            var size = _dbds.Size;
            for (var record = 0; record < size; record++)
            {
                _dbds.Offset = record;
                yield return _dbds;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
