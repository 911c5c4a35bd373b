using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SAPbouiCOM;
using SBO.UI.FormItems;

namespace SBO.UI
{
    /// <summary>
    /// Placement helpers of a form: item grids, centring, tab order and mass enabling.
    /// </summary>
    public partial class B1Form
    {
        /// <summary>
        /// Default gap between two columns of PlaceItems, in pixels.
        /// </summary>
        public const int DefaultHorizontalSpacing = 5;
        /// <summary>
        /// Default gap between two rows of PlaceItems, in pixels.
        /// </summary>
        public const int DefaultVerticalSpacing = 1;

        public void PlaceItems(int columns, bool linkToFirstInRow, params string[] itemUids)
        {
            PlaceItems(columns, linkToFirstInRow, DefaultHorizontalSpacing, DefaultVerticalSpacing, itemUids.Select(uid => Items[uid]).ToArray());
        }

        public void PlaceItems(int columns, bool linkToFirstInRow, params B1Item[] items)
        {
            PlaceItems(columns, linkToFirstInRow, DefaultHorizontalSpacing, DefaultVerticalSpacing, items);
        }

        /// <summary>
        /// Lays items out in a grid of the given number of columns, row by row, starting where the
        /// first item is. Each column starts right of the widest item of the column before it;
        /// each row starts below the tallest item of the row before it. With linkToFirstInRow the
        /// other items of a row are linked to its first one (label and field pairs).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlaceItems(int columns, bool linkToFirstInRow, int horizontalSpacing, int verticalSpacing, params B1Item[] items)
        {
            if (columns < 1)
                throw new ArgumentOutOfRangeException("columns");
            var list = items.Where(i => i != null).ToList();
            if (list.Count == 0)
                return;
            var columnLefts = new int[columns];
            columnLefts[0] = list[0].Left;
            for (var column = 1; column < columns; column++)
            {
                var previous = list.Where((item, index) => index % columns == column - 1).ToList();
                columnLefts[column] = columnLefts[column - 1] + previous.Max(i => i.Width) + horizontalSpacing;
            }
            var top = list[0].Top;
            for (var rowStart = 0; rowStart < list.Count; rowStart += columns)
            {
                var row = list.Skip(rowStart).Take(columns).ToList();
                for (var column = 0; column < row.Count; column++)
                {
                    row[column].Left = columnLefts[column];
                    row[column].Top = top;
                    if (linkToFirstInRow && column > 0)
                        row[column].LinkTo(row[0]);
                }
                top += row.Max(i => i.Height) + verticalSpacing;
            }
        }

        /// <summary>
        /// Centres the form on the client's main window.
        /// </summary>
        public void Centrer()
        {
            var desktop = Connection.SboApplication.Desktop;
            Left = Math.Max(0, (desktop.Width - Width) / 2);
            Top = Math.Max(0, (desktop.Height - Height) / 2);
        }

        public void SetTabOrder(params string[] itemUids)
        {
            SetTabOrder(1, itemUids);
        }

        public void SetTabOrder(int firstTabOrder, params string[] itemUids)
        {
            SetTabOrder(firstTabOrder, itemUids.Select(uid => Items[uid]).ToArray());
        }

        public void SetTabOrder(params B1Item[] items)
        {
            SetTabOrder(1, items);
        }

        /// <summary>
        /// Gives the edit fields among the items tab orders in the given sequence, from
        /// firstTabOrder on; items that take no tab order are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTabOrder(int firstTabOrder, params B1Item[] items)
        {
            var tabOrder = firstTabOrder;
            foreach (var item in items.Where(i => i != null))
            {
                var edit = item.InnerItem.Specific as SAPbouiCOM.EditText;
                if (edit == null)
                    continue;
                edit.TabOrder = tabOrder;
                tabOrder++;
            }
        }

        /// <summary>
        /// Makes the items editable or not in the given form mode (the client applies it when the
        /// form enters that mode).
        /// </summary>
        public void MassSetEnabledStatus(BoAutoFormMode formMode, bool enabled, params string[] itemUids)
        {
            _innerForm.AutoManaged = true;
            foreach (var uid in itemUids)
                _innerForm.Items.Item(uid).SetAutoManagedAttribute(BoAutoManagedAttr.ama_Editable, (int)formMode,
                    enabled ? BoModeVisualBehavior.mvb_True : BoModeVisualBehavior.mvb_False);
        }

        /// <summary>
        /// The item (of any type) under a unique id, or null when the form has none.
        /// </summary>
        internal SAPbouiCOM.Item FindInnerItem(string uid)
        {
            foreach (SAPbouiCOM.Item item in _innerForm.Items)
            {
                if (string.Equals(item.UniqueID, uid, StringComparison.OrdinalIgnoreCase))
                    return item;
            }
            return null;
        }
    }
}
