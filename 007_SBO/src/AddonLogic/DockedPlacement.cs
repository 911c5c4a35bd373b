/*
 * Docked placement that uses one pane level as both its from and to pane.
 */
namespace SBO.AddonLogic
{
    public class DockedPlacement : DotNetUserControlPlacement
    {
        public DockedPlacement (int panelevel = 0) : base(DotNetUserControlPlacementType.Docked, panelevel, panelevel) { }
    }
}
