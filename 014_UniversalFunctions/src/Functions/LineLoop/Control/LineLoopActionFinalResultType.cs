using System.Collections.Generic;

namespace UniversalFunctions.Functions.LineLoop.Control
{
    /// <summary>
    /// What a line of a line loop does with its final result value (U_BOY_LL_NCFRT on the header,
    /// U_BOY_LL_FRT on the result lines): the loop keeps one final result, and each line that runs
    /// sets it, adds to it, subtracts from it or appends to it.
    /// </summary>
    public static class LineLoopActionFinalResultType
    {
        /// <summary>
        /// The result actions keyed by their stored code.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"SET", "Set to value"},
                {"ADD", "Add value"},
                {"SUBTRACT", "Subtract value"},
                {"APPEND", "Append text"}
            };
        }
    }
}
