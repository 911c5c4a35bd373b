using SBO.UI.FormItems;

namespace SBO.UI
{
    /// <summary>
    /// Where a user control's first item goes: at pixel coordinates (on a pane, within a size),
    /// or relative to an item of the form (below, above, left or right of it).
    /// </summary>
    public class B1UserControlPlacement
    {
        public enum B1UserControlPlacementType
        {
            Pixel,
            Relative
        }

        /// <summary>
        /// At Left and Top, on a pane (0: every pane), within width and height (0: the control's
        /// own size).
        /// </summary>
        public B1UserControlPlacement(int Left, int Top, int Panelevel = 0, int Width = 0, int Height = 0)
        {
            Type = B1UserControlPlacementType.Pixel;
            this.Left = Left;
            this.Top = Top;
            this.Panelevel = Panelevel;
            this.Width = Width;
            this.Height = Height;
        }

        /// <summary>
        /// Next to an item, with a gap (null: the placement method's default gap).
        /// </summary>
        public B1UserControlPlacement(B1Item relativePlacementItem, B1UserControlPlacementRule placementRule, int? relativePlacementItemSpacing = null, int panelevel = 0)
        {
            Type = B1UserControlPlacementType.Relative;
            RelativePlacementItem = relativePlacementItem;
            PlacementRule = placementRule;
            RelativePlacementItemSpacing = relativePlacementItemSpacing;
            Panelevel = panelevel;
        }

        public B1UserControlPlacementType Type { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Panelevel { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public B1Item RelativePlacementItem { get; private set; }
        public B1UserControlPlacementRule PlacementRule { get; private set; }
        public int? RelativePlacementItemSpacing { get; private set; }
    }

    public enum B1UserControlPlacementRule
    {
        Below,
        Above,
        LeftTo,
        RightTo
    }
}
