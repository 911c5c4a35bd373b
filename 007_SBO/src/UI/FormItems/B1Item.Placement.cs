using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    public partial class B1Item
    {
        /// <summary>
        /// Stacks buttons to the right of the item (a grid or matrix), from its top down, with
        /// spacing between them.
        /// </summary>
        public void PlaceRelatedButtons(int spacing, params B1Item[] buttons)
        {
            B1Item previous = null;
            foreach (var button in buttons)
            {
                if (previous == null)
                    button.PlaceRightTo(this, spacing);
                else
                    button.PlaceBelow(previous, spacing);
                previous = button;
            }
        }

        /// <summary>
        /// Grows (or with negative numbers shrinks) the item by the given width and height.
        /// </summary>
        public void ResizeDynamic(int width, int height)
        {
            Width += width;
            Height += height;
        }

        /// <summary>
        /// Enables or disables the item in the given form modes (a BoAutoFormMode bit set).
        /// </summary>
        public void SetEnabledStatus(BoAutoFormMode formModes, bool enabled)
        {
            SetAutoManagedAttribute(BoAutoManagedAttr.ama_Editable, (int)formModes, enabled ? BoModeVisualBehavior.mvb_True : BoModeVisualBehavior.mvb_False);
        }

        /// <summary>
        /// Keeps the item (and its data binding) on the form but out of the user's sight.
        /// </summary>
        public void MoveOffScreen()
        {
            Left = -10000;
        }
    }
}
