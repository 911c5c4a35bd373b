using SBO;

namespace UniversalFunctions.Model
{
    public partial class Configuration
    {
        /// <summary>
        /// The macro settings (pane 6).
        /// </summary>
        [B1SubObject]
        public ConfigurationMacro Macro { get; set; }
    }

    /// <summary>
    /// The macro of a macro function (pane 6 of the setup form): the column U_BOY_MCRO of its row
    /// in @BOY_41_FUNCTIONS.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public class ConfigurationMacro
    {
        [B1Field("U_BOY_MCRO")]
        public string Macro { get; set; }
    }
}
