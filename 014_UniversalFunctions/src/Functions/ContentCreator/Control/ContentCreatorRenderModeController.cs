using System.Collections.Generic;

namespace UniversalFunctions.Functions.ContentCreator.Control
{
    /// <summary>
    /// How a content creator adds its items to a window (U_BOY_CCRENMODE): XML adds them all in one
    /// XML batch, CODE adds them one at a time.
    /// </summary>
    public static class ContentCreatorRenderModeController
    {
        /// <summary>
        /// The render modes keyed by their stored code.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"XML", "All items in one XML batch"},
                {"CODE", "One item at a time"}
            };
        }
    }
}
