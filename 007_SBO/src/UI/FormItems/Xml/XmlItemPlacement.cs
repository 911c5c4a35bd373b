/*
 * Sets an XML item's Left and Top from a neighbour's position and size, so a batch's items can be
 * laid out before they exist. The neighbour is either an item already on the form, looked up by
 * uid, or another XML item. Side placements align the tops, and PlaceBelow aligns the left edges.
 */
namespace SBO.UI.FormItems.Xml
{
    /// <summary>
    /// Places an XML item next to an item already on a form or next to another XML item, before
    /// the batch is applied.
    /// </summary>
    public static class XmlItemPlacement
    {
        public static void PlaceRightTo(this XmlItem xmlItem, B1Form form, string itemUid, int spacing = B1Item.DefaultHorizontalSpacing)
        {
            var item = form.Items[itemUid];
            // The neighbour's right edge plus spacing: Left 10, Width 80 and spacing 5 give Left
            // 95.
            xmlItem.Left = item.Left + item.Width + spacing;
            xmlItem.Top = item.Top;
        }

        public static void PlaceRightTo(this XmlItem xmlItem, XmlItem other, int spacing = B1Item.DefaultHorizontalSpacing)
        {
            xmlItem.Left = other.Left + other.Width + spacing;
            xmlItem.Top = other.Top;
        }

        public static void PlaceLeftTo(this XmlItem xmlItem, B1Form form, string itemUid, int spacing = B1Item.DefaultHorizontalSpacing)
        {
            var item = form.Items[itemUid];
            // Uses this item's own Width, so set Width before placing. Neighbour Left 200, this
            // Width 80 and spacing 5 give Left 115.
            xmlItem.Left = item.Left - xmlItem.Width - spacing;
            xmlItem.Top = item.Top;
        }

        public static void PlaceLeftTo(this XmlItem xmlItem, XmlItem other, int spacing = B1Item.DefaultHorizontalSpacing)
        {
            xmlItem.Left = other.Left - xmlItem.Width - spacing;
            xmlItem.Top = other.Top;
        }

        public static void PlaceBelow(this XmlItem xmlItem, B1Form form, string itemUid, int spacing = B1Item.DefaultVerticalSpacing)
        {
            var item = form.Items[itemUid];
            xmlItem.Left = item.Left;
            xmlItem.Top = item.Top + item.Height + spacing;
        }
    }
}
