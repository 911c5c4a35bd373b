/*
 * Gives named access to the client's module menus by their ids, and adds an AddMenuHeader overload
 * that takes an image but no position.
 */
namespace SBO.UI
{
    public partial class B1MenuItem
    {
        /// <summary>
        /// The client's module menus (under Modules), by their ids.
        /// </summary>
        public static class MainMenuSections
        {
            /// <summary>
            /// Each read calls GetMenuItem again and builds a new wrapper; nothing is cached
            /// between reads.
            /// </summary>
            public static B1MenuItem Financials => GetMenuItem("1536");
            public static B1MenuItem SalesOpportunities => GetMenuItem("2560");
            public static B1MenuItem Sales => GetMenuItem("2048");
            public static B1MenuItem Purchasing => GetMenuItem("2304");
            public static B1MenuItem BusinessPartners => GetMenuItem("43535");
            public static B1MenuItem Banking => GetMenuItem("43537");
            public static B1MenuItem Inventory => GetMenuItem("3072");
            public static B1MenuItem Production => GetMenuItem("4352");
            public static B1MenuItem Mrp => GetMenuItem("43543");
            public static B1MenuItem Service => GetMenuItem("3584");
        }

        public B1MenuItem AddMenuHeader(string menuUid, string title, string image)
        {
            // The -1 is passed unchanged as the new header's creation position.
            return AddMenuHeader(menuUid, title, -1, image);
        }
    }
}
