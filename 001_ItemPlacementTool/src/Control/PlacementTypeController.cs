/*
 * Builds the value-to-caption list offered when a placement type is chosen: each of the six
 * PlacementType members is keyed by its number and captioned with a Translation text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ItemPlacementTool.LRF;
using ItemPlacementTool.Model;

namespace ItemPlacementTool.Control
{
    public static class PlacementTypeController
    {
        public static Dictionary<string, string> GetAsValidValues()
        {
            // Keys are the enum's integer as invariant-culture text, so PlaceAbove gives "2"
            // whatever the current culture's number formatting is.
            Func<PlacementType, string> key = type => ((int)type).ToString(CultureInfo.InvariantCulture);
            return new Dictionary<string, string>
                       {
                           {key(PlacementType.PixelPlacement), Translation.PixelPlacement},
                           {key(PlacementType.Normal), Translation.Normal},
                           {key(PlacementType.PlaceAbove), Translation.Above},
                           {key(PlacementType.PlaceBelow), Translation.Below},
                           {key(PlacementType.PlaceRightTo), Translation.RightTo},
                           {key(PlacementType.PlaceLeftTo), Translation.LeftTo}
                       };
        }
    }
}
