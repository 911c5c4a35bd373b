using System.Runtime.CompilerServices;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a rectangle, a frame drawn around a group of items.
    /// </summary>
    public class B1Rectangle : B1Item
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Rectangle(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        /// <summary>
        /// Lays items out in a grid inside the rectangle, starting at its top left corner (see
        /// B1Form.PlaceItems).
        /// </summary>
        public void PlaceItems(int columns, bool linkToFirstInRow, params B1Item[] items)
        {
            if (items.Length == 0)
                return;
            items[0].Move(Left + 5, Top + 5);
            InnerB1Form.PlaceItems(columns, linkToFirstInRow, items);
        }

        /// <summary>
        /// Frames the items: the rectangle encloses them with a margin on every side.
        /// </summary>
        public void Surround(int margin, params B1Item[] items)
        {
            if (items.Length == 0)
                return;
            var left = int.MaxValue;
            var top = int.MaxValue;
            var right = int.MinValue;
            var bottom = int.MinValue;
            foreach (var item in items)
            {
                left = System.Math.Min(left, item.Left);
                top = System.Math.Min(top, item.Top);
                right = System.Math.Max(right, item.Right);
                bottom = System.Math.Max(bottom, item.Bottom);
            }
            Move(left - margin, top - margin);
            Resize(right - left + 2 * margin, bottom - top + 2 * margin);
        }
    }
}
