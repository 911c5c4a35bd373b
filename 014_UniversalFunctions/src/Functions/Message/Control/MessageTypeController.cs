using System.Collections.Generic;

namespace UniversalFunctions.Functions.Message.Control
{
    /// <summary>
    /// Where a message function shows its message (U_BOY_MSGT): in a message box, or in the status
    /// bar as an error, a warning or a success.
    /// </summary>
    public static class MessageTypeController
    {
        /// <summary>
        /// The message types keyed by their stored code.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"BOX", "Message box"},
                {"ERROR", "Status bar: error"},
                {"WARNING", "Status bar: warning"},
                {"SUCCESS", "Status bar: success"}
            };
        }
    }
}
