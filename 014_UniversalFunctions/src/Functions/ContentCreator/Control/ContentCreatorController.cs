/*
 * Turns a content creator's lines into form items in one of two ways. AddItems picks the path by
 * render mode. The XML path collects missing data sources and one XmlItem per line in an
 * XmlGuiGenerator and applies them to the form at once, then groups option buttons. The code path
 * freezes the form, adds the missing data sources, creates each item through AddItem and then sets
 * the layout on it. Both paths share the same helpers: IsBound and IsInput decide binding and
 * editability, GetValidValues parses combo entries and GetColor parses colours.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SAPbouiCOM;
using SBO.UI;
using SBO.UI.FormItems;
using SBO.UI.FormItems.Xml;
using UniversalFunctions.Functions.ContentCreator.Model;
using UniversalFunctions.Model;

namespace UniversalFunctions.Functions.ContentCreator.Control
{
    /// <summary>
    /// Adds the items of a content creator's lines to a form, either in one XML batch or one item
    /// at a time in code; an item bound to a field brings its table's data source when the form
    /// lacks it.
    /// </summary>
    public static class ContentCreatorController
    {
        /// <summary>
        /// The render mode that adds the items one at a time; any other adds them in one batch.
        /// </summary>
        public const string CodeRenderMode = "CODE";

        /// <summary>
        /// Adds the items of the lines in the render mode.
        /// </summary>
        public static void AddItems(B1Form form, IList<ConfigurationContentCreatorLine> lines, string renderMode)
        {
            // The comparison is ordinal and case-sensitive, so "code", null or any other text
            // takes the XML path.
            if (renderMode == CodeRenderMode)
            {
                AddItemsByCode(form, lines);
            }
            else
            {
                AddItemsByXml(form, lines);
            }
        }

        private static void AddItemsByXml(B1Form form, IList<ConfigurationContentCreatorLine> lines)
        {
            var generator = new XmlGuiGenerator();
            // Missing data sources go into the same generator ahead of the items, so the tables
            // and the items bound to them reach the form in one Apply.
            foreach (string table in GetMissingTables(form, lines))
            {
                generator.AddDBDatasource(new XmlDBDataSource(table));
            }

            foreach (ConfigurationContentCreatorLine line in lines)
            {
                generator.AddItem(CreateXmlItem(line));
            }

            // Nothing reaches the form before this call, so the option-button grouping below has
            // to run after it, once the items exist.
            generator.Apply(form.UniqueID);

            // The batch groups folders only; option buttons join their group here.
            foreach (ConfigurationContentCreatorLine line in lines.Where(x => x.Type == ItemType.OptionButton && !string.IsNullOrEmpty(x.GroupWith)))
            {
                // The indexer looks the button up on the form, so the item named in GroupWith must
                // already be on the form or have come in this batch.
                form.OptionBtns[line.ItemUid].GroupWith(line.GroupWith);
            }
        }

        /// <summary>
        /// AddItem and the loop in AddItemsByCode build the same items in code, so a new item type
        /// or property has to be handled in both places for the two render modes to match.
        /// </summary>
        private static XmlItem CreateXmlItem(ConfigurationContentCreatorLine line)
        {
            string caption = line.Description ?? string.Empty;
            // Lines that are not input items, or that lack either the table or the field, get null
            // binding and stay unbound.
            string table = IsBound(line) ? line.BindingTable : null;
            string alias = IsBound(line) ? line.BindingField : null;
            XmlItem item;
            switch (line.Type)
            {
                case ItemType.StaticText:
                    item = new XmlStaticText(line.ItemUid, caption);
                    break;
                case ItemType.ComboBox:
                    item = new XmlComboBox(line.ItemUid) { ValidValues = GetValidValues(line.ValidValues), DataBindTable = table, DatabindAlias = alias };
                    break;
                case ItemType.CheckBox:
                    var checkBox = new XmlCheckBox(line.ItemUid, caption) { DataBindTable = table, DatabindAlias = alias };
                    // An empty ValueOn or ValueOff keeps the value the item already has after
                    // construction.
                    checkBox.ValOn = string.IsNullOrEmpty(line.ValueOn) ? checkBox.ValOn : line.ValueOn;
                    checkBox.ValOff = string.IsNullOrEmpty(line.ValueOff) ? checkBox.ValOff : line.ValueOff;
                    item = checkBox;
                    break;
                case ItemType.Button:
                    item = new XmlButton(line.ItemUid, caption) { ButtonType = BoButtonTypes.bt_Caption };
                    break;
                case ItemType.LinkedButton:
                    // A null linked object becomes an empty string. The item it links to comes
                    // from LinkTo, which is set below.
                    item = new XmlLinkedButton(line.ItemUid, line.LinkedObject ?? string.Empty);
                    break;
                case ItemType.TextArea:
                    item = new XmlTextArea(line.ItemUid) { ScrollBars = BoScrollBars.sb_Vertical, DataBindTable = table, DatabindAlias = alias };
                    break;
                case ItemType.OptionButton:
                    var optionButton = new XmlOptionButton(line.ItemUid, caption) { DataBindTable = table, DatabindAlias = alias };
                    optionButton.ValOn = string.IsNullOrEmpty(line.ValueOn) ? optionButton.ValOn : line.ValueOn;
                    optionButton.ValOff = string.IsNullOrEmpty(line.ValueOff) ? optionButton.ValOff : line.ValueOff;
                    item = optionButton;
                    break;
                case ItemType.Folder:
                    // A folder without a folder to group with forms a group of its own.
                    item = new XmlFolder(line.ItemUid, caption, line.FromPane, string.IsNullOrEmpty(line.GroupWith) ? line.ItemUid : line.GroupWith);
                    break;
                // Any type not listed, EditText included, becomes an edit text.
                default:
                    item = new XmlEditText(line.ItemUid) { DataBindTable = table, DatabindAlias = alias, IsPassword = line.IsPassword, SuppressZeros = line.SuppressZeros };
                    break;
            }

            item.Description = caption;
            item.Left = line.Left;
            item.Top = line.Top;
            // A width or height of 0 or less leaves the item at its default size.
            if (line.Width > 0)
            {
                item.Width = line.Width;
            }
            if (line.Height > 0)
            {
                item.Height = line.Height;
            }
            // A folder shows on every pane; its from pane is the pane it opens.
            if (line.Type != ItemType.Folder)
            {
                item.FromPane = line.FromPane;
                item.ToPane = line.ToPane;
            }
            item.LinkTo = line.LinkTo ?? string.Empty;
            item.AffectsFormMode = line.AffectsFormMode;
            item.RightJustified = line.RightJustified;
            item.TextStyle = line.TextStyle;
            item.FontSize = line.FontSize;
            // GetColor returns -1 when the text is unset or unparsable, which gives Color.Empty.
            // For example "255" is read as an OLE colour and becomes red.
            item.ForeColor = GetColor(line.ForeColor) >= 0 ? System.Drawing.ColorTranslator.FromOle(GetColor(line.ForeColor)) : System.Drawing.Color.Empty;
            item.BackColor = GetColor(line.BackColor) >= 0 ? System.Drawing.ColorTranslator.FromOle(GetColor(line.BackColor)) : System.Drawing.Color.Empty;
            // Only input items get per-mode editability. Buttons, texts, folders and linked
            // buttons keep their defaults.
            if (IsInput(line.Type))
            {
                item.EditableInAddMode = line.EditableInAddMode;
                item.EditableInFindMode = line.EditableInFindMode;
                item.EditableInOkMode = line.EditableInOkMode;
            }

            return item;
        }

        private static void AddItemsByCode(B1Form form, IList<ConfigurationContentCreatorLine> lines)
        {
            // The freeze lasts to the end of the using block, including when a line throws partway
            // through.
            using (form.Freeze())
            {
                foreach (string table in GetMissingTables(form, lines))
                {
                    // Data sources are added before any item, so the binding that AddItem passes
                    // for each item already has its table on the form.
                    form.DBDatasources.Add(table);
                }

                foreach (ConfigurationContentCreatorLine line in lines)
                {
                    B1Item item = AddItem(form, line);
                    item.Description = line.Description ?? string.Empty;
                    item.Move(line.Left, line.Top);
                    if (line.Width > 0)
                    {
                        item.Width = line.Width;
                    }
                    if (line.Height > 0)
                    {
                        item.Height = line.Height;
                    }
                    if (line.Type != ItemType.Folder)
                    {
                        item.FromPane = line.FromPane;
                        item.ToPane = line.ToPane;
                    }
                    // An empty LinkTo is skipped here, whereas the XML path sets it to an empty
                    // string.
                    if (!string.IsNullOrEmpty(line.LinkTo))
                    {
                        item.LinkTo(line.LinkTo);
                    }
                    item.AffectsFormMode = line.AffectsFormMode;
                    item.RightJustified = line.RightJustified;
                    item.TextStyle = line.TextStyle;
                    // A font size of 0 or less keeps the client's size. The XML path passes the
                    // value on unchanged.
                    if (line.FontSize > 0)
                    {
                        item.FontSize = line.FontSize;
                    }
                    if (GetColor(line.ForeColor) >= 0)
                    {
                        item.ForeColor = GetColor(line.ForeColor);
                    }
                    if (GetColor(line.BackColor) >= 0)
                    {
                        item.BackColor = GetColor(line.BackColor);
                    }
                    // For example, an input line editable only in add mode yields afm_Find |
                    // afm_Ok, and those modes are switched to not editable. A result of 0 leaves
                    // the attribute untouched.
                    int notEditableModes = GetNotEditableModes(line);
                    if (notEditableModes != 0)
                    {
                        item.SetAutoManagedAttribute(BoAutoManagedAttr.ama_Editable, notEditableModes, BoModeVisualBehavior.mvb_False);
                    }
                }
            }
        }

        private static B1Item AddItem(B1Form form, ConfigurationContentCreatorLine line)
        {
            string caption = line.Description ?? string.Empty;
            string table = IsBound(line) ? line.BindingTable : null;
            string alias = IsBound(line) ? line.BindingField : null;
            switch (line.Type)
            {
                case ItemType.StaticText:
                    return form.StaticTexts.Add(line.ItemUid, caption);
                case ItemType.ComboBox:
                    return form.ComboBoxes.Add(line.ItemUid, GetValidValues(line.ValidValues), false, table, alias);
                case ItemType.CheckBox:
                    B1CheckBox checkBox = form.CheckBoxes.Add(line.ItemUid, caption, table, alias);
                    checkBox.ValOn = string.IsNullOrEmpty(line.ValueOn) ? checkBox.ValOn : line.ValueOn;
                    checkBox.ValOff = string.IsNullOrEmpty(line.ValueOff) ? checkBox.ValOff : line.ValueOff;
                    return checkBox;
                case ItemType.Button:
                    return form.Buttons.Add(line.ItemUid, caption);
                case ItemType.LinkedButton:
                    // The linked button is tied to the LinkTo item at creation. It is linked to
                    // that item again below when LinkTo is not empty.
                    B1LinkedButton linkedButton = form.LinkedButtons.Add(line.ItemUid, line.LinkTo);
                    if (!string.IsNullOrEmpty(line.LinkedObject))
                    {
                        linkedButton.LinkedObjectType = line.LinkedObject;
                    }
                    return linkedButton;
                case ItemType.TextArea:
                    return form.EditTexts.AddTextArea(line.ItemUid, caption, table, alias, 0, 0);
                case ItemType.OptionButton:
                    // An empty GroupWith becomes null, so the button is created without a group.
                    B1OptionBtn optionButton = form.OptionBtns.Add(line.ItemUid, caption, table, alias, string.IsNullOrEmpty(line.GroupWith) ? null : line.GroupWith);
                    optionButton.ValOn = string.IsNullOrEmpty(line.ValueOn) ? optionButton.ValOn : line.ValueOn;
                    optionButton.ValOff = string.IsNullOrEmpty(line.ValueOff) ? optionButton.ValOff : line.ValueOff;
                    return optionButton;
                case ItemType.Folder:
                    // With no GroupWith this passes null, while the XML path makes the folder
                    // group with itself.
                    return form.Folders.Add(line.ItemUid, caption, line.FromPane, string.IsNullOrEmpty(line.GroupWith) ? null : line.GroupWith);
                default:
                    B1EditText editText = form.EditTexts.Add(line.ItemUid, caption, table, alias);
                    editText.IsPassword = line.IsPassword;
                    editText.SuppressZeros = line.SuppressZeros;
                    return editText;
            }
        }

        /// <summary>
        /// The tables the lines bind to that the form has no data source for, each once.
        /// </summary>
        private static IEnumerable<string> GetMissingTables(B1Form form, IEnumerable<ConfigurationContentCreatorLine> lines)
        {
            // Distinct ignores case, so "OCRD" and "ocrd" add one data source. ToList takes the
            // result before the callers begin adding sources.
            return lines.Where(IsBound).Select(x => x.BindingTable).Distinct(StringComparer.OrdinalIgnoreCase)
                .Where(x => !form.DBDatasources.Contains(x)).ToList();
        }

        private static bool IsBound(ConfigurationContentCreatorLine line)
        {
            // Only input items count as bound, and only when both the table and the field are set.
            return IsInput(line.Type) && !string.IsNullOrEmpty(line.BindingTable) && !string.IsNullOrEmpty(line.BindingField);
        }

        /// <summary>
        /// Items that hold a value; only these are bound and editable per form mode.
        /// </summary>
        private static bool IsInput(ItemType type)
        {
            return type == ItemType.EditText || type == ItemType.TextArea || type == ItemType.ComboBox || type == ItemType.CheckBox || type == ItemType.OptionButton;
        }

        /// <summary>
        /// The form modes (add, find, OK) in which an input item may not be edited.
        /// </summary>
        private static int GetNotEditableModes(ConfigurationContentCreatorLine line)
        {
            if (!IsInput(line.Type))
            {
                return 0;
            }

            int modes = 0;
            // Each mode in which the line is not editable adds its flag to the mask with OR.
            if (!line.EditableInAddMode) modes |= (int)BoAutoFormMode.afm_Add;
            if (!line.EditableInFindMode) modes |= (int)BoAutoFormMode.afm_Find;
            if (!line.EditableInOkMode) modes |= (int)BoAutoFormMode.afm_Ok;
            return modes;
        }

        /// <summary>
        /// The entries of a combo box: separated by ';', each "value" (shown as it is) or
        /// "value,description".
        /// </summary>
        private static Dictionary<string, string> GetValidValues(string text)
        {
            var validValues = new Dictionary<string, string>();
            // Blank entries are skipped. For example "A,Alpha;B;;C, Gamma" gives A→Alpha, B→B,
            // C→Gamma. A repeated value keeps its last description.
            foreach (string entry in (text ?? string.Empty).Split(';').Where(x => x.Trim().Length > 0))
            {
                // The split is limited to two parts, so a description may itself hold commas:
                // "X,a,b" gives X→"a,b".
                string[] parts = entry.Split(new[] { ',' }, 2);
                string value = parts[0].Trim();
                validValues[value] = parts.Length > 1 ? parts[1].Trim() : value;
            }

            return validValues;
        }

        /// <summary>
        /// A stored OLE colour, or -1 (the client's) when none is set.
        /// </summary>
        private static int GetColor(string text)
        {
            int color;
            // Numbers are parsed with the invariant culture. Null, empty or non-numeric text gives
            // -1. A stored negative number also fails the callers' >= 0 checks, so it is treated
            // the same as no colour.
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out color) ? color : -1;
        }
    }
}
