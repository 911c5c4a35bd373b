/*
 * Adapts a sequence of B1RecordsetRow items into IDataLayerReaderRow items. The enumerable hands
 * out an enumerator over the wrapped rows. That enumerator forwards MoveNext, Reset and Dispose to
 * the inner enumerator and wraps each current row when it is read.
 */
using System.Collections;
using System.Collections.Generic;
using SBO.DI;

namespace SBO.DataAccess.DI
{
    /// <summary>
    /// Every GetEnumerator call starts a new enumeration of the rows, from the first.
    /// </summary>
    internal class B1RecordsetDataLayerEnumerable : IEnumerable<IDataLayerReaderRow>
    {
        private readonly IEnumerable<B1RecordsetRow> _rows;

        public B1RecordsetDataLayerEnumerable(IEnumerable<B1RecordsetRow> rows)
        {
            _rows = rows;
        }

        public IEnumerator<IDataLayerReaderRow> GetEnumerator()
        {
            return new B1RecordsetDataLayerEnumerator(_rows.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal class B1RecordsetDataLayerEnumerator : IEnumerator<IDataLayerReaderRow>
    {
        private readonly IEnumerator<B1RecordsetRow> _enumerator;

        public B1RecordsetDataLayerEnumerator(IEnumerator<B1RecordsetRow> enumerator)
        {
            _enumerator = enumerator;
        }

        public void Dispose()
        {
            _enumerator.Dispose();
        }

        public bool MoveNext()
        {
            return _enumerator.MoveNext();
        }

        public void Reset()
        {
            // Whether Reset works depends on the inner enumerator, since this class keeps no
            // position of its own to rewind.
            _enumerator.Reset();
        }

        public IDataLayerReaderRow Current
        {
            // A new wrapper is built on every read of Current, so reading it twice in one step
            // gives two distinct objects over the same row.
            get { return new B1RecordsetDataLayerReaderRow(_enumerator.Current); }
        }
        object IEnumerator.Current
        {
            get { return Current; }
        }
    }
}
