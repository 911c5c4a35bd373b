using System.Collections.Generic;
using System.Linq;
using SBO;
using Shared.Control;
using Shared.Model;

namespace ItemPlacementTool.Model
{
    /// <summary>
    /// How one form type is changed: its items moved or hidden (system lines) and new items added
    /// (UDF lines), for whom, and with which size and universal function. One record of UDO
    /// BOY_IPT (table @BOY_IPT), its lines in @BOY_IPT_SYS and @BOY_IPT_UDF.
    /// </summary>
    [B1Table("@BOY_IPT")]
    [B1Udo("BOY_IPT")]
    public class IptConfiguration : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("U_BOY_FTEX")]
        public string FormType { get; set; }

        [B1Field("U_BOY_DESC")]
        public string Description { get; set; }

        [B1Field("U_BOY_CATEGORY")]
        public string Category { get; set; }

        [B1Field("U_BOY_ISAC")]
        public bool Active { get; set; }

        /// <summary>Shows the debug information on every click on the form.</summary>
        [B1Field("U_BOY_BUG")]
        public bool DevelopmentMode { get; set; }

        [B1Field("U_BOY_UDFT")]
        public bool UseDescriptionAsFormTitle { get; set; }

        /// <summary>The form's new width; 0 keeps it.</summary>
        [B1Field("U_BOY_WDT")]
        public int Width { get; set; }

        /// <summary>The form's new height; 0 keeps it.</summary>
        [B1Field("U_BOY_HGT")]
        public int Height { get; set; }

        [B1Field("U_BOY_UF")]
        public string UniversalFunction { get; set; }

        [B1Field("U_BOY_USR")]
        public string Users { get; set; }

        [B1Field("U_BOY_USRS")]
        public UserSetting UserSettings { get; set; }

        [B1Field("U_BOY_RENMODE")]
        public RenderMode RenderMode { get; set; }

        [B1SubTable("@BOY_IPT_SYS", "Code")]
        public List<SystemLine> SystemLines { get; set; }

        [B1SubTable("@BOY_IPT_UDF", "Code")]
        public List<UdfLine> UdfLines { get; set; }
    }

    /// <summary>
    /// The stored configurations, looked up by form type and user.
    /// </summary>
    public class IptConfigurationCollection : List<IptConfiguration>
    {
        public IptConfigurationCollection(IEnumerable<IptConfiguration> configurations) : base(configurations) {}

        /// <summary>
        /// The active configuration of the form type that applies to the user; one for the user's
        /// own list comes before one for everyone.
        /// </summary>
        public IptConfiguration GetConfigByFromType(string formType, string user)
        {
            return GetActiveForUser(user).Where(c => c.FormType == formType).OrderBy(c => string.IsNullOrEmpty(c.Users)).FirstOrDefault();
        }

        /// <summary>
        /// The form types with an active configuration for the user; with onlyDevelopmentMode,
        /// only those whose configuration shows debug information.
        /// </summary>
        public List<string> GetUsedFormTypes(string user, bool onlyDevelopmentMode)
        {
            return GetActiveForUser(user).Where(c => !onlyDevelopmentMode || c.DevelopmentMode).Select(c => c.FormType).Distinct().ToList();
        }

        /// <summary>
        /// The form types whose configuration for the user adds a combo box.
        /// </summary>
        public List<string> GetUsedFormTypesWithUdfComboboxes(string user)
        {
            return GetActiveForUser(user).Where(c => c.UdfLines.Any(l => l.Active && l.Type == "CB")).Select(c => c.FormType).Distinct().ToList();
        }

        private IEnumerable<IptConfiguration> GetActiveForUser(string user)
        {
            return this.Where(c => c.Active && !string.IsNullOrEmpty(c.FormType) && UserController.IsRelevantForUser(user, c.Users, c.UserSettings));
        }
    }
}
