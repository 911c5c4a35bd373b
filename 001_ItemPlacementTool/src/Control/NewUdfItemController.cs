/*
 * Suggests the next free item UID by scanning the UIDs in use for the highest number after "IPT_".
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ItemPlacementTool.Control
{
    public static class NewUdfItemController
    {
        private const string Prefix = "IPT_";

        /// <summary>
        /// "IPT_" and the number after the highest one among the item UIDs in use.
        /// </summary>
        public static string GetNextSuggestedItemUid(IEnumerable<string> itemUidsInUse)
        {
            int highest = 0;
            foreach (string uid in itemUidsInUse.Where(u => u != null && u.StartsWith(Prefix)))
            {
                int number;
                // NumberStyles.None accepts only plain digits, so suffixes with a sign, spaces or
                // letters are skipped.
                if (int.TryParse(uid.Substring(Prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out number) && number > highest)
                    highest = number;
            }
            // With no numbered UID this gives "IPT_1"; for "IPT_3", "IPT_10" and "Item1" it gives
            // "IPT_11".
            return Prefix + (highest + 1).ToString(CultureInfo.InvariantCulture);
        }
    }
}
