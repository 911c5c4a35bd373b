/*
 * Applies a configuration to an open form while it is frozen. Active system lines are split by
 * whether their relative anchor already exists: those whose anchor exists go first, then positions
 * for relatively placed UDF lines are computed, then PlacementUdfLinesController adds the UDF
 * items by code or through XML, and last the system lines whose anchor only the UDF lines create.
 * Place holds the geometry for both system and UDF lines. The re-apply entry point removes items
 * from an earlier application before applying again and then sets the form size. The
 * universal-function methods pass a configured function name on to the module.
 */
using System.Collections.Generic;
using System.Linq;
using ItemPlacementTool.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace ItemPlacementTool.Control
{
    /// <summary>
    /// Puts a configuration on an open form: its system items moved, restyled or hidden, its new
    /// items added (item by item or as one layout, as the render mode says), its title, size and
    /// universal function.
    /// </summary>
    public static class ItemPlacementToolController
    {
        public static void ApplyConfiguration(B1Form eventForm, IptConfiguration config)
        {
            try
            {
                eventForm.Freeze();
                // A system item placed next to an item that the UDF lines add is placed once they
                // are added.
                var systemLines = config.SystemLines.Where(l => l.Active && !string.IsNullOrEmpty(l.ItemUid)).ToLookup(l => IsRelative(l.PlacementType) && !eventForm.Items.Contains(l.PlacementItem));
                foreach (var line in systemLines[false])
                {
                    ApplySystemLine(eventForm, line);
                }
                // Inactive lines and lines without an item UID are dropped before any placement.
                var udfLines = config.UdfLines.Where(l => l.Active && !string.IsNullOrEmpty(l.ItemUid)).ToList();
                // Rewrites Left, Top, size and panes on the same line objects then handed to the
                // adding calls, so it has to come first.
                PlaceRelativeUdfLines(eventForm, udfLines);
                // Any render mode other than Code takes the XML path.
                if (config.RenderMode == RenderMode.Code)
                    PlacementUdfLinesController.ApplyUdfLines(eventForm, udfLines);
                else
                    PlacementUdfLinesController.ApplyUdfLinesViaXml(eventForm, udfLines);
                // If an anchor is still missing here, ApplySystemLine skips the move but applies
                // the line's other settings.
                foreach (var line in systemLines[true])
                {
                    ApplySystemLine(eventForm, line);
                }
                if (config.UseDescriptionAsFormTitle && !string.IsNullOrEmpty(config.Description))
                    eventForm.Title = config.Description;
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// For a form that is already open: the items an earlier application added are taken off
        /// first, so they can be added again as configured now.
        /// </summary>
        public static void ApplyConfigurationAndCheckForAlreadyExistingItemsAndHandleThem(B1Form eventForm, IptConfiguration config)
        {
            // Inactive lines are included, so items of lines switched off since the last
            // application are removed too.
            foreach (var line in config.UdfLines.Where(l => !string.IsNullOrEmpty(l.ItemUid)))
            {
                // The main item and the secondary items with the "L" and "G" suffixes are each
                // removed only when present.
                foreach (var uid in new[] { line.ItemUid, UdfItemUidController.GenerateSecondaryItemUid(line.ItemUid, "L"), UdfItemUidController.GenerateSecondaryItemUid(line.ItemUid, "G") })
                {
                    if (eventForm.Items.Contains(uid))
                        eventForm.Items.Remove(uid);
                }
            }
            ApplyConfiguration(eventForm, config);
            // The size is set after ApplyConfiguration returns, outside its freeze.
            ApplyNewWidthAndheight(eventForm, config);
        }

        public static void ApplyNewWidthAndheight(B1Form eventForm, IptConfiguration config)
        {
            // A width or height of 0 keeps the form's current size.
            if (config.Width != 0)
                eventForm.Width = config.Width;
            if (config.Height != 0)
                eventForm.Height = config.Height;
        }

        public static void ActivateUniversalFunction(B1Form eventForm, IptConfiguration config, AddonData addonData, B1ItemEvent pVal)
        {
            // Without a function name nothing is activated.
            if (!string.IsNullOrEmpty(config.UniversalFunction))
                UniversalFunctions.Module.ActivateUniversalFunction(addonData, pVal, eventForm, config.UniversalFunction);
        }

        public static void ActivateUniversalFunctionExternal(B1Form eventForm, IptConfiguration config, AddonData addonData, ExternalEvent pVal)
        {
            if (!string.IsNullOrEmpty(config.UniversalFunction))
                UniversalFunctions.Module.ActivateUniversalFunction(addonData, pVal, eventForm, config.UniversalFunction);
        }

        private static void ApplySystemLine(B1Form eventForm, SystemLine line)
        {
            var item = eventForm.Items[line.ItemUid];
            // A hidden item returns at once, so none of the line's other settings are applied to
            // it.
            if (line.Hide)
            {
                item.Visible = false;
                return;
            }
            // 0 means keep the size; panes use -1 instead, since 0 is a real pane.
            if (line.Width != 0)
                item.Width = line.Width;
            if (line.Height != 0)
                item.Height = line.Height;
            if (line.FromPane != -1)
                item.FromPane = line.FromPane;
            if (line.ToPane != -1)
                item.ToPane = line.ToPane;
            if (line.PlacementType == PlacementType.PixelPlacement)
            {
                // A Left or Top of 0 leaves that coordinate as it is.
                if (line.Left != 0)
                    item.Left = line.Left;
                if (line.Top != 0)
                    item.Top = line.Top;
            }
            else if (IsRelative(line.PlacementType) && eventForm.Items.Contains(line.PlacementItem))
            {
                var anchor = eventForm.Items[line.PlacementItem];
                // The size is set above first, so Place sees the item's new width and height,
                // which matters for placing above or to the left.
                var position = Place(line.PlacementType, anchor.Left, anchor.Top, anchor.Width, anchor.Height, item.Width, item.Height, line.PlacementSpacing);
                item.Move(position[0], position[1]);
            }
            if (!string.IsNullOrEmpty(line.LinkTo))
                item.LinkTo(line.LinkTo);
            // These flags can only switch a setting on, never back off.
            if (line.RightJustified)
                item.RightJustified = true;
            // Zero suppression applies only to edit texts; other item types ignore the flag.
            if (line.SuppressZeroes && item.Type == BoFormItemTypes.it_EDIT)
                ((EditText)item.InnerItem.Specific).SuppressZeros = true;
            // Style, colours and font size of 0 keep the item's current values.
            if (line.TextStyle != 0)
                item.TextStyle = line.TextStyle;
            if (line.ForeColor != 0)
                item.ForeColor = line.ForeColor;
            if (line.BackColor != 0)
                item.BackColor = line.BackColor;
            if (line.FontSize != 0)
                item.FontSize = line.FontSize;
            if (line.UseOptionalName)
                SetCaption(item, line.Description);
        }

        private static void SetCaption(B1Item item, string caption)
        {
            switch (item.Type)
            {
                case BoFormItemTypes.it_STATIC:
                    ((StaticText)item.InnerItem.Specific).Caption = caption;
                    break;
                case BoFormItemTypes.it_BUTTON:
                    ((Button)item.InnerItem.Specific).Caption = caption;
                    break;
                case BoFormItemTypes.it_CHECK_BOX:
                    ((CheckBox)item.InnerItem.Specific).Caption = caption;
                    break;
                case BoFormItemTypes.it_FOLDER:
                    ((Folder)item.InnerItem.Specific).Caption = caption;
                    break;
                case BoFormItemTypes.it_OPTION_BUTTON:
                    ((OptionBtn)item.InnerItem.Specific).Caption = caption;
                    break;
            }
        }

        /// <summary>
        /// Works out where the relatively placed UDF lines go: next to their placement item (an
        /// item of the form or one added by an earlier line), the size taken from it where the line
        /// gives none, and the label lined up with the placement label, or in front of the item.
        /// </summary>
        private static void PlaceRelativeUdfLines(B1Form eventForm, List<UdfLine> udfLines)
        {
            // Only relative lines that name a placement item; udfLines already holds only active
            // lines with a UID.
            foreach (var line in udfLines.Where(l => IsRelative(l.PlacementType) && !string.IsNullOrEmpty(l.PlacementItem)))
            {
                int left, top, width, height, fromPane, toPane;
                // A UDF line with that UID wins over a form item; its values are read as they are
                // now, so an anchor line that is itself relative has its computed position only if
                // it comes earlier in the list.
                var anchorLine = udfLines.FirstOrDefault(l => l.ItemUid == line.PlacementItem && l != line);
                if (anchorLine != null)
                {
                    left = anchorLine.Left; top = anchorLine.Top; width = anchorLine.Width; height = anchorLine.Height;
                    fromPane = anchorLine.FromPane; toPane = anchorLine.ToPane;
                }
                else if (eventForm.Items.Contains(line.PlacementItem))
                {
                    var anchor = eventForm.Items[line.PlacementItem];
                    left = anchor.Left; top = anchor.Top; width = anchor.Width; height = anchor.Height;
                    fromPane = anchor.FromPane; toPane = anchor.ToPane;
                }
                else
                {
                    // With no anchor the line keeps its own values and gets no label.
                    continue;
                }
                // Size falls back to the anchor's, for example a line of width 0 next to an 80 by
                // 14 anchor becomes 80 by 14.
                if (line.Width == 0)
                    line.Width = width;
                if (line.Height == 0)
                    line.Height = height;
                if (line.FromPane == -1)
                    line.FromPane = fromPane;
                if (line.ToPane == -1)
                    line.ToPane = toPane;
                // Example: PlaceRightTo with anchor left 100, width 80 and spacing 5 gives left
                // 185 and the anchor's top.
                var position = Place(line.PlacementType, left, top, width, height, line.Width, line.Height, line.PlacementSpacing);
                line.Left = position[0];
                line.Top = position[1];

                // The label shares the item's top and height so it sits on the same row.
                var label = new UdfLineLabel { Top = line.Top, Height = line.Height };
                if (!string.IsNullOrEmpty(line.PlacementLabel) && eventForm.Items.Contains(line.PlacementLabel))
                {
                    var placementLabel = eventForm.Items[line.PlacementLabel];
                    label.Left = placementLabel.Left;
                    label.Width = placementLabel.Width;
                }
                else
                {
                    label.Width = line.LabelWidth != 0 ? line.LabelWidth : line.Width;
                    // The label ends one pixel before the item: item left 185 with label width 60
                    // gives label left 124.
                    label.Left = line.Left - label.Width - 1;
                }
                line.UdfLineLabel = label;
            }
        }

        private static bool IsRelative(PlacementType type)
        {
            // Every type other than these two counts as relative, including whatever falls to
            // Place's default branch.
            return type != PlacementType.PixelPlacement && type != PlacementType.Normal;
        }

        /// <summary>
        /// The left and top of an item of the given size placed next to the anchor; a spacing of 0
        /// takes the framework's default gap.
        /// </summary>
        private static int[] Place(PlacementType type, int anchorLeft, int anchorTop, int anchorWidth, int anchorHeight, int width, int height, int spacing)
        {
            // Returns {left, top}.
            switch (type)
            {
                case PlacementType.PlaceAbove:
                    // Example: anchor top 50, item height 14 and spacing 0 give top 36 minus the
                    // default vertical spacing.
                    return new[] { anchorLeft, anchorTop - height - (spacing != 0 ? spacing : B1Item.DefaultVerticalSpacing) };
                case PlacementType.PlaceBelow:
                    return new[] { anchorLeft, anchorTop + anchorHeight + (spacing != 0 ? spacing : B1Item.DefaultVerticalSpacing) };
                case PlacementType.PlaceRightTo:
                    return new[] { anchorLeft + anchorWidth + (spacing != 0 ? spacing : B1Item.DefaultHorizontalSpacing), anchorTop };
                default:
                    // Any other relative type places the item to the left of the anchor at the
                    // anchor's top.
                    return new[] { anchorLeft - width - (spacing != 0 ? spacing : B1Item.DefaultHorizontalSpacing), anchorTop };
            }
        }
    }
}
