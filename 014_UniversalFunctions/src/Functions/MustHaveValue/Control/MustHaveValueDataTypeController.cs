using System.Collections.Generic;

namespace UniversalFunctions.Functions.MustHaveValue.Control
{
    /// <summary>
    /// As what a must-have-specific-value line reads the item's value before checking it against
    /// its valid values and its empty value (U_BOY_VTYP on @BOY_41_FUNC_L01): as text, as a number
    /// or as a date.
    /// </summary>
    public static class MustHaveValueDataTypeController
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
