/*
 * Placement overloads taking an item uid and a MarginType. Both place the item at
 * DefaultHorizontalSpacing, 5 pixels, through the spacing-based overloads.
 */
using SBO.UI.FormItems.Xml;

namespace SBO.UI.FormItems
{
    public partial class B1Item
    {
        public void PlaceRightTo(string itemUid, MarginType margin)
        {
            PlaceRightTo(itemUid, DefaultHorizontalSpacing);
        }

        public void PlaceLeftTo(string itemUid, MarginType margin)
        {
            PlaceLeftTo(itemUid, DefaultHorizontalSpacing);
        }
    }
}
