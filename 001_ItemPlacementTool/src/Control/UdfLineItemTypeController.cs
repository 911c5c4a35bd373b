/*
 * Offers the UdfLine item types as combo-box values; the keys are the same codes that
 * PlacementUdfLinesController switches on: ET, CB, CK, TA and PI.
 */
using System.Collections.Generic;
using ItemPlacementTool.LRF;

namespace ItemPlacementTool.Control
{
    public class UdfLineItemTypeController
    {
        public Dictionary<string, string> GetValidValues()
        {
            return new Dictionary<string, string>()
                       {
                           {"ET", "EditText"},
                           {"CB", "Combobox"},
                           {"CK", "Checkbox"},
                           {"TA", "TextArea"},
                           {"PI", "Picture"}
                       };
        }
    }
}
