/*
 * Base for control placements. It holds the placement kind, which only this assembly's
 * constructors can set, and the range of panes the control shows on.
 */
namespace SBO.AddonLogic
{
    public abstract class DotNetUserControlPlacement
    {
        internal DotNetUserControlPlacementType PlacementType;
        public int FromPane { get; set; }
        public int ToPane { get; set; }

        internal DotNetUserControlPlacement (DotNetUserControlPlacementType placementType , int fromPane, int toPane) {
            PlacementType = placementType;
            FromPane = fromPane;
            ToPane = toPane;
        }
    }
}
