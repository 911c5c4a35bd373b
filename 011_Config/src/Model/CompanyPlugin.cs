using SBO;
using Shared.Model;

namespace Config.Model
{
    /// <summary>
    /// A plugin switched on for this company (@BOY_PLUGINS), with the users it runs for.
    /// </summary>
    [B1Table("@BOY_PLUGINS")]
    public class CompanyPlugin : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("Name")]
        public string Name { get; set; }

        [B1Field("U_BOY_PID")]
        public string PluginIdentifier { get; set; }

        [B1Field("U_BOY_USER")]
        public string Users { get; set; }

        [B1Field("U_BOY_USERSET")]
        public UserSetting UserSettings { get; set; }
    }
}
