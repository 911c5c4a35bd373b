using SBO.UI;

namespace SBO.Businesslogic
{
    public partial class B1CompanyInfo
    {
        /// <summary>
        /// The modules the company has hidden from its users (their menus are not in the client).
        /// </summary>
        public CompanyHiddenFunctions HiddenFunctions
        {
            get { return new CompanyHiddenFunctions(); }
        }
    }

    /// <summary>
    /// Whether a module of the client is hidden: a hidden module has no menu.
    /// </summary>
    public class CompanyHiddenFunctions
    {
        public bool IsProductionHidden
        {
            get { return !Connection.SboApplication.Menus.Exists("4352"); }
        }

        public bool IsMrpHidden
        {
            get { return !Connection.SboApplication.Menus.Exists("43543"); }
        }
    }
}
