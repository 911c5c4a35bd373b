/*
 * Exposes the row collection of a B1DataTable's inner UI data table. Add, remove, clear, count and
 * offset are forwarded to one IDataRows object, and enumeration hands off to B1DataRowEnumerator.
 */
using System;
using System.Collections.Generic;
using SAPbouiCOM;
using System.Collections;

namespace SBO.UI.FormItems
{
    public class B1DataRows : IEnumerable<B1DataRow>
    {
        #region Private Fields

        private IDataRows cachedRows;

        #endregion Private Fields

        #region Getters and Setters

        public B1DataTable InnerB1DataTable { get; private set; }

        #endregion Getters and Setters

        #region Class Initializers
        
        internal B1DataRows(B1DataTable innerB1DataTable)
        {
            InnerB1DataTable = innerB1DataTable;
        }

        #endregion Class Initializers

        #region Public Methods

        /// <summary>
        /// With no argument, one row is appended.
        /// </summary>
        public void Add(int count = 1)
        {
            GetCachedRows().Add(count);
        }

        #endregion Public Methods

        private IDataRows GetCachedRows()
        {
            // The collection is fetched from the inner table on first use and reused afterwards,
            // so every member acts on the same IDataRows object.
            return cachedRows ?? (cachedRows = InnerB1DataTable.InnerDataTable.Rows);
        }

        public void Remove(int index)
        {
            GetCachedRows().Remove(index);
        }

        public void Clear()
        {
            GetCachedRows().Clear();
        }

        public int Count
        {
            get { return GetCachedRows().Count; }
        }

        public int Offset
        {
            get { return GetCachedRows().Offset; }
            set { GetCachedRows().Offset = value; }
        }


        #region IEnumerable<B1DataRow> Members


        public IEnumerator<B1DataRow> GetEnumerator()
        {
            // Count is read only once here, so the loop visits that many rows even if rows are
            // added during it.
            return new B1DataRowEnumerator(InnerB1DataTable, this.Count);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
