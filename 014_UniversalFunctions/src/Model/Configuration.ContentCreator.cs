using System.Collections.Generic;
using SBO;

namespace UniversalFunctions.Model
{
    public partial class Configuration
    {
        /// <summary>
        /// The content creator settings (pane 4).
        /// </summary>
        [B1SubObject]
        public ConfigurationContentCreator ContentCreator { get; set; }

        /// <summary>
        /// The items a content creator adds (@BOY_41_FUNC_L02).
        /// </summary>
        [B1SubTable("@BOY_41_FUNC_L02", "Code")]
        public List<ConfigurationContentCreatorLine> ContentCreatorLines { get; set; }
    }

    /// <summary>
    /// The settings of a content creator (pane 4 of the setup form) in its row of
    /// @BOY_41_FUNCTIONS; its items are the lines.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public class ConfigurationContentCreator
    {
        /// <summary>How the items are added: XML (one batch; also when empty) or CODE (one at a time).</summary>
        [B1Field("U_BOY_CCRENMODE")]
        public string RenderMode { get; set; }
    }
}
