using System.Collections.Generic;
using SBO.AddonLogic.LRF;

namespace UniversalFunctions.Functions.ContentCreator.Control
{
    /// <summary>
    /// The text styles of a content creator item (U_BOY_TS), keyed by the client's text style bit
    /// value; one entry is one style, not a combination.
    /// </summary>
    public static class ContentCreatorTextStyleController
    {
        /// <summary>
        /// The text styles for the text style column.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"0", SboTranslation.Normal},
                {"1", SboTranslation.Bold},
                {"2", SboTranslation.Italic},
                {"4", SboTranslation.Underline},
                {"8", SboTranslation.Strikeout},
                {"16", SboTranslation.Shadow},
                {"32", SboTranslation.Condense},
                {"64", SboTranslation.Extended}
            };
        }
    }
}
