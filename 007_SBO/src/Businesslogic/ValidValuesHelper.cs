using System.Collections.Generic;
using System.Linq;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Valid values for combo boxes: value and description pairs, in the order shown.
    /// </summary>
    public static partial class ValidValuesHelper
    {
        /// <summary>
        /// Puts the fixed value first; an entry with the same value is dropped from the rest.
        /// </summary>
        public static void AddFixedValidValueInFront(KeyValuePair<string, string> fixedValue, ref Dictionary<string, string> validValues)
        {
            var result = new Dictionary<string, string> { { fixedValue.Key, fixedValue.Value } };
            foreach (var validValue in validValues.Where(x => x.Key != fixedValue.Key))
                result.Add(validValue.Key, validValue.Value);
            validValues = result;
        }

        /// <summary>
        /// Puts the fixed value last; an entry with the same value is dropped from the rest.
        /// </summary>
        public static void AddFixedValidValueInTheEnd(KeyValuePair<string, string> fixedValue, ref Dictionary<string, string> validValues)
        {
            var result = validValues.Where(x => x.Key != fixedValue.Key).ToDictionary(x => x.Key, x => x.Value);
            result.Add(fixedValue.Key, fixedValue.Value);
            validValues = result;
        }
    }
}
