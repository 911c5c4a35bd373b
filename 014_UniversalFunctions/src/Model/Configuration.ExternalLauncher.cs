using SBO;

namespace UniversalFunctions.Model
{
    public partial class Configuration
    {
        /// <summary>
        /// The external launcher settings (pane 5).
        /// </summary>
        [B1SubObject]
        public ConfigurationExternalLauncher ExternalLauncher { get; set; }
    }

    /// <summary>
    /// The settings of an external launcher (pane 5 of the setup form): the columns U_BOY_FILE,
    /// U_BOY_ARGSEX, U_BOY_STY and U_BOY_WDIR of its row in @BOY_41_FUNCTIONS.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public class ConfigurationExternalLauncher
    {
        /// <summary>The program, document or link started.</summary>
        [B1Field("U_BOY_FILE")]
        public string File { get; set; }

        /// <summary>The arguments; they may hold the form's dynamic keywords and the special keywords.</summary>
        [B1Field("U_BOY_ARGSEX")]
        public string Arguments { get; set; }

        /// <summary>The window style: NOR, MIN, MAX or HID (empty is normal).</summary>
        [B1Field("U_BOY_STY")]
        public string WindowStyle { get; set; }

        /// <summary>The working folder; empty for the add-on's own.</summary>
        [B1Field("U_BOY_WDIR")]
        public string WorkingDirectory { get; set; }
    }
}
