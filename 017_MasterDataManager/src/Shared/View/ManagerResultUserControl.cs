using System;
using System.Collections.Generic;
using System.Linq;
using SBO.UI;
using SBO.UI.FormItems;

namespace MasterDataManager.Shared.View
{
    /// <summary>
    /// Result grid of a manager ("BOY_R_G1" with the status text "BOY_R_S1"): one row a found
    /// record, ticked in the include column; the key column gives the records to work on.
    /// </summary>
    public abstract class ManagerResultUserControl : B1UserControl
    {
        private const string GridUid = "BOY_R_G1";
        private const string StatusUid = "BOY_R_S1";

        private readonly string _dataTableUid;
        private readonly string _includeColumn;
        private readonly string _keyColumn;

        protected ManagerResultUserControl(B1Form form, string dataTableUid, string includeColumn, string keyColumn)
            : base(form)
        {
            _dataTableUid = dataTableUid;
            _includeColumn = includeColumn;
            _keyColumn = keyColumn;
        }

        /// <summary>
        /// Runs the finder's query with the where condition; resetAllSettings may be offered first.
        /// </summary>
        public abstract void Fill(string whereCondition, Action resetAllSettings);

        public abstract void Format();

        /// <summary>
        /// The keys of the ticked rows, in grid order.
        /// </summary>
        public List<T> GetSelectedPrimaryKeys<T>()
        {
            var dataTable = Form.DataTables[_dataTableUid];
            return dataTable.Rows
                .Where(x => x.GetValueAsBoolean(_includeColumn))
                .Select(x => (T)Convert.ChangeType(x.GetValueAsString(_keyColumn), typeof(T), System.Globalization.CultureInfo.InvariantCulture))
                .ToList();
        }

        /// <summary>
        /// Ticks every row when none is ticked, else clears them all.
        /// </summary>
        protected void HandleSelectAll()
        {
            using (Form.Freeze())
            {
                var dataTable = Form.DataTables[_dataTableUid];
                var deselect = dataTable.Rows.Any(x => x.GetValueAsBoolean(_includeColumn));
                foreach (var row in dataTable.Rows)
                {
                    row.SetValue(_includeColumn, deselect ? "N" : "Y");
                }
            }
        }

        protected B1Grid GridResult { get { return Form.Grids[GridUid]; } }

        protected B1StaticText StaticTextStatus { get { return Form.StaticTexts[StatusUid]; } }
    }
}
