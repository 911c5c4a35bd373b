/*
 * Offers the render modes as combo-box values; each key is the RenderMode enum's integer value as
 * text, paired with its translated name.
 */
using System;
using System.Collections.Generic;
using ItemPlacementTool.Model;
using ItemPlacementTool.LRF;

namespace ItemPlacementTool.Control
{
    public class RenderModeController
    {
        public Dictionary<string, string> GetValidValues()
        {
            return new Dictionary<string, string>()
                       {
                           {Convert.ToInt32(RenderMode.Xml).ToString(), Translation.RenderXml},
                           {Convert.ToInt32(RenderMode.Code).ToString(), Translation.RenderCode}
                       };
        }
    }
}
