/*
 * Describes a known error for a null submenu value raised while inner submenus are built.
 */
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    public class KnownErrorSubMenuNull : KnownError
    {
        public KnownErrorSubMenuNull()
        {
            ErrorToLookFor = new List<string>() { "SubMenu returned value null" };
            StackTraceToLookFor = new List<string>() { "SBO.UI.B1MenuItem.GetInnerSubMenus()" };
            TextToDisplay = "There was some issues displaying Elderix right-click menuitems. Please take a screenshot of the entire B1 Client and send it to support@vendor.example for further study";
            ErrorSourcesToReactTo = new List<ErrorSource>() { ErrorSource.All };
            // Ignore is the kind chosen here, although TextToDisplay above is still assigned,
            // together with a stack-trace fragment as a second criterion.
            Type = KnownErrorType.Ignore;
        }
    }
}
