using System.Collections.Generic;

namespace UniversalFunctions.Functions.LineLoop.Control
{
    /// <summary>
    /// The order in which a line loop walks the lines of the matrix (U_BOY_LL_DIR).
    /// </summary>
    public static class LineLoopDirectionController
    {
        /// <summary>
        /// DOWN runs from the first line to the last, UP from the last line to the first.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"DOWN", "First to last line"},
                {"UP", "Last to first line"}
            };
        }
    }
}
