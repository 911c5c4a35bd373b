namespace SBO.UI
{
    /// <summary>
    /// Where a new menu entry goes in relation to the entry it is added to.
    /// </summary>
    public enum MenuPosition
    {
        /// <summary>As the last entry of the menu's sub menu.</summary>
        InSubMenu
    }

    public partial class B1MenuItem
    {
        /// <summary>
        /// The client's own windows that the add-on opens through their menu entries.
        /// </summary>
        public static class Favorits
        {
            public static B1MenuItem ExchangeRatesAndIndexes => GetMenuItem("3333");
        }

        public B1MenuItem AddMenuItem(string menuUid, string title, MenuPosition position, string image)
        {
            return AddMenuItem(menuUid, title, -1, image);
        }
    }
}
