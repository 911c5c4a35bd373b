using SBO.UI;

namespace SBO.Businesslogic.FormInfo
{
    /// <summary>
    /// Gives a client form the keyboard focus back after the add-on changed it while it loaded.
    /// </summary>
    public static class Refocus
    {
        public static void DoRefocus(B1Form form)
        {
            if (form != null && form.Visible)
                form.Select();
        }
    }
}
