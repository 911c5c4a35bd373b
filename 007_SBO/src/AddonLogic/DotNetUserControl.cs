/*
 * Pairs a Windows Forms UserControl with its pane placement; the control is fixed at construction,
 * while the placement can be replaced later.
 */
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using System.Windows.Forms;

namespace SBO.AddonLogic
{
    class DotNetUserControl
    {
        public UserControl Control { get; private set; }

        public DotNetUserControlPlacement Placement { get; set; }

        public DotNetUserControl(UserControl control, DotNetUserControlPlacement placement)
        {
            Control = control;
            Placement = placement;
        }
    }
}
