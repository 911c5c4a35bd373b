using System.Collections.Generic;

namespace UniversalFunctions.Functions.LineLoop.Control
{
    /// <summary>
    /// As what an action line reads the final result and its compare value before comparing them
    /// (U_BOY_LL_FRCVT): as text, as a number or as a date.
    /// </summary>
    public static class LineLoopFinalResultCompareValueTypeController
    {
        /// <summary>
        /// The value types keyed by their stored code.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"TEXT", "Text"},
                {"NUMBER", "Number"},
                {"DATE", "Date"}
            };
        }
    }
}
