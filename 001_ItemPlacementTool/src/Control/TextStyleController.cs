/*
 * Offers the text styles as combo-box values; each key is the numeric style value as text, which
 * ApplyUdfLines later casts back to an integer, paired with its translated name.
 */
using System.Collections.Generic;
using SBO.AddonLogic.LRF;

namespace ItemPlacementTool.Control
{
    public class TextStyleController
    {
        public Dictionary<string, string> GetValidValues()
        {
            return new Dictionary<string, string>()
                       {
                           {"0", SboTranslation.Normal},
                           {"1", SboTranslation.Bold},
                           {"32", SboTranslation.Condense},
                           {"64", SboTranslation.Extended},
                           {"2", SboTranslation.Italic},
                           {"16", SboTranslation.Shadow},
                           {"8", SboTranslation.Strikeout},
                           {"4", SboTranslation.Underline}
                       };
        }
    }
}
