using System.Collections.Generic;
using System.Globalization;
using SBO.AddonLogic.LRF;

namespace UniversalFunctions.Functions.SqlReport.Control
{
    /// <summary>
    /// The collapse levels a SQL report can group its grid by, keyed by the number stored in
    /// U_BOY_CL.
    /// </summary>
    public static class SqlReportCollapsLevelController
    {
        private const int MaximumLevel = 10;

        /// <summary>
        /// "0" (no grouping) and the levels 1 to 10: the number of leading columns grouped by.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            var validValues = new Dictionary<string, string> { { "0", SboTranslation.None } };
            for (var level = 1; level <= MaximumLevel; level++)
            {
                var key = level.ToString(CultureInfo.InvariantCulture);
                validValues.Add(key, key);
            }

            return validValues;
        }
    }
}
