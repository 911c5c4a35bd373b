/*
 * Free placement that stores left, top, bottom and right coordinates. It passes one pane level to
 * the base as both the from pane and the to pane.
 */
namespace SBO.AddonLogic
{
    public class FreePlacement : DotNetUserControlPlacement
    {
        public int Left { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public int Right { get; set; }

        public FreePlacement (int left, int top, int bottom, int right, int panelevel = 0)
            : base(DotNetUserControlPlacementType.FreePlacement, panelevel, panelevel) {
            Left = left;
            Top = top;
            Bottom = bottom;
            Right = right;
        }
    }
}
