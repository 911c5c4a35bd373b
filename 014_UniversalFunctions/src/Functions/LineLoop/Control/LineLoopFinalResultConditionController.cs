using System.Collections.Generic;

namespace UniversalFunctions.Functions.LineLoop.Control
{
    /// <summary>
    /// How an action line of a line loop chains with the lines above it (U_BOY_LL_FRC). The action
    /// lines are read in order: IF starts a chain, ELSEIF runs only when no line since the last IF
    /// has matched, and ELSE runs when none has matched; ELSE ignores its compare columns.
    /// </summary>
    public static class LineLoopFinalResultConditionController
    {
        /// <summary>
        /// The conditions keyed by their stored code.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"IF", "If"},
                {"ELSEIF", "Else if"},
                {"ELSE", "Else"}
            };
        }
    }
}
