using System.Collections.Generic;

namespace UniversalFunctions.Functions.LineLoop.Control
{
    /// <summary>
    /// How an action line compares the final result of a line loop with its compare value
    /// (U_BOY_LL_FRCT): the final result stands on the left, the compare value on the right.
    /// </summary>
    public static class LineLoopFinalResultCompareTypeController
    {
        /// <summary>
        /// The comparisons keyed by their stored code, shown as their operator.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"EQ", "="},
                {"NE", "<>"},
                {"GT", ">"},
                {"GE", ">="},
                {"LT", "<"},
                {"LE", "<="}
            };
        }
    }
}
