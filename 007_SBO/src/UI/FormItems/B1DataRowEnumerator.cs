/*
 * Walks a B1DataTable's rows by position. MoveNext advances a counter up to a row count fixed at
 * construction, and Current wraps the table and the current zero-based offset in a new B1DataRow
 * on each read.
 */
using System.Collections.Generic;
using System.Collections;

namespace SBO.UI.FormItems
{
    public class B1DataRowEnumerator : IEnumerator<B1DataRow>
    {
        #region Private Fields

        private readonly B1DataTable _innerDataTable;
        /// <summary>
        /// Taken once when the enumerator is made, so later row changes do not alter how many times
        /// MoveNext returns true.
        /// </summary>
        private readonly int _count;
        private int _counter;
        private int _offSet;
        

        #endregion Private Fields

        #region Class Initializers

        public B1DataRowEnumerator(B1DataTable innerDataTable, int count)
        {
            _innerDataTable = innerDataTable;
            _count = count;
            _counter = 0;
        }

        #endregion Class Initializers

        #region IEnumerator Members
        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            // Return true while counter is less than the count of rows
            if (_counter < _count)
            {
                _counter++;
                // The counter is one-based and the offset zero-based: with a count of 3, calls
                // give offsets 0, 1 and 2, then the fourth returns false.
                _offSet=_counter-1;
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Reset()
        {
            _counter = 0;
            _offSet = 0;
        }

        public B1DataRow Current
        {
            get
            {
                // Before the first MoveNext or after Reset the offset is 0, which points at the
                // first row.
                return new B1DataRow(_innerDataTable,_offSet);
            }

        }

        #endregion IEnumerator Members



        #region IEnumerator Members

        object IEnumerator.Current
        {
            get { return Current; }
        }

        #endregion
    }
}
