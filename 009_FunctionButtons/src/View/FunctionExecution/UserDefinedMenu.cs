using FunctionButtons.LRF;
using SBO.UI;

namespace FunctionButtons.View.FunctionExecution
{
    /// <summary>
    /// Function 025: runs an entry of the client's menus (the client's own or an add-on's) as if
    /// the user had chosen it.
    /// </summary>
    public static class UserDefinedMenu
    {
        /// <summary>
        /// Activates the menu entry with the UID the button holds.
        /// </summary>
        public static void Execute(string menuUid)
        {
            if (string.IsNullOrEmpty(menuUid))
            {
                Notification.StatusbarError(Translation.NoMenuUidGiven);
                return;
            }
            B1MenuItem.ActivateMenuItem(menuUid.Trim());
        }
    }
}
