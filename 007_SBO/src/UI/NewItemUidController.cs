using System;
using System.Collections.Generic;
using System.Linq;

namespace SBO.UI
{
    /// <summary>
    /// Suggests uids for the items users define for forms (content-creator lines): "BOY_CC" and a
    /// number, short enough for the client's item uids (10 characters).
    /// </summary>
    public static class NewItemUidController
    {
        private const string UidPrefix = "BOY_CC";

        /// <summary>
        /// The first of BOY_CC1, BOY_CC2, … that none of the existing uids takes.
        /// </summary>
        public static string GetNextSuggestedMenuUid(IEnumerable<string> existingUids)
        {
            var takenUids = new HashSet<string>(existingUids.Where(x => !string.IsNullOrEmpty(x)), StringComparer.OrdinalIgnoreCase);
            var number = 1;
            while (takenUids.Contains(UidPrefix + number))
            {
                number++;
            }

            return UidPrefix + number;
        }
    }
}
