using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SBO.DI;

namespace Shared.Control
{
    /// <summary>
    /// Suggests the code of a new master data record: the prefix and one more than the highest
    /// number of the codes with that prefix in the UDO's table.
    /// </summary>
    public static class SuggestNewMasterDataUdoController
    {
        /// <summary>
        /// The next free code; codes already handed out but not saved yet (codesInUse) are
        /// skipped too.
        /// </summary>
        public static string GetNextCode(string table, string prefix, List<string> codesInUse)
        {
            var codes = B1Recordset.GetArrayAsStrings(string.Format("SELECT \"Code\" FROM \"@{0}\"", table), SBO.QueryParsingOptions.NoConversion)
                .Concat(codesInUse ?? new List<string>());
            int highest = 0;
            foreach (string code in codes.Where(c => c != null && c.StartsWith(prefix)))
            {
                int number;
                if (int.TryParse(code.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out number) && number > highest)
                {
                    highest = number;
                }
            }

            return prefix + (highest + 1).ToString(CultureInfo.InvariantCulture);
        }
    }
}
