using SBO;

namespace UniversalFunctions.Model
{
    public partial class Configuration
    {
        /// <summary>
        /// The message settings (pane 2).
        /// </summary>
        [B1SubObject]
        public ConfigurationMessage Message { get; set; }
    }

    /// <summary>
    /// The settings of a message function (pane 2 of the setup form): the columns U_BOY_MSG,
    /// U_BOY_MSGT and U_BOY_MSGB of its row in @BOY_41_FUNCTIONS.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public class ConfigurationMessage
    {
        /// <summary>The text shown.</summary>
        [B1Field("U_BOY_MSG")]
        public string Text { get; set; }

        /// <summary>Where it is shown: BOX, ERROR, WARNING or SUCCESS (MessageTypeController).</summary>
        [B1Field("U_BOY_MSGT")]
        public string MessageType { get; set; }

        /// <summary>Whether the event that ran the function is blocked.</summary>
        [B1Field("U_BOY_MSGB")]
        public bool BlockEvent { get; set; }
    }
}
