using System.Collections;
using System.Collections.Generic;
using SBO.DI;

namespace SBO.DataAccess.DI
{
    /// <summary>
    /// Every GetEnumerator call wraps the same underlying enumerator, so a second enumeration
    /// continues rather than restarting.
    /// </summary>
    internal class B1RecordsetDataLayerEnumerable : IEnumerable<IDataLayerReaderRow>
    {
        private readonly IEnumerator<B1RecordsetRow> _enumerator;

        public B1RecordsetDataLayerEnumerable(IEnumerator<B1RecordsetRow> enumerator)
        {
            _enumerator = enumerator;
        }

        public IEnumerator<IDataLayerReaderRow> GetEnumerator()
        {
            return new B1RecordsetDataLayerEnumerator(_enumerator);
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
            // Disposing here disposes the shared enumerator, which ends any other enumeration over
            // it.
            _enumerator.Dispose();
        }

        public bool MoveNext()
        {
            return _enumerator.MoveNext();
        }

        public void Reset()
        {
            _enumerator.Reset();
        }

        public IDataLayerReaderRow Current
        {
            // Each read of Current makes a new wrapper, so two reads give different objects for
            // the same row.
            get { return new B1RecordsetDataLayerReaderRow(_enumerator.Current); }
        }
        object IEnumerator.Current
        {
            get { return Current; }
        }
    }
}
