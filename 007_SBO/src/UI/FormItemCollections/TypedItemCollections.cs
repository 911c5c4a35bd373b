/*
 * Gives one typed item collection per kind of form item; each fixes the item types it lists and a
 * factory that wraps a client item as the matching wrapper class. Every Add goes through
 * AddInnerItem, which places the item at the top left corner on the given pane with a defaulted
 * size. It then sets type-specific properties on the item's Specific object, binds the item's data
 * with Bind, and wraps it with Create. Some Add methods then move the item against the form's
 * client size or next to another item. Grid columns have their own collections, and the typed one
 * turns a column into its type when the column is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SAPbouiCOM;
using SBO.UI.FormItems;

namespace SBO.UI.FormItemCollections
{
    /// <summary>
    /// Labels. Add places a label at the top left corner; callers move it afterwards.
    /// </summary>
    public class StaticTextCollection : ItemCollection<B1StaticText>
    {
        /// <summary>
        /// The lambda is the factory that Create and the typed indexers use; it_STATIC is the only
        /// type this collection lists.
        /// </summary>
        public StaticTextCollection(B1Form form) : base(form, (i, f) => new B1StaticText(i, f), BoFormItemTypes.it_STATIC)
        {
        }

        public B1StaticText Add(string uid, string caption, int width = DefaultWidth)
        {
            // Pane 0 puts the label on every pane.
            return AddToPane(0, uid, caption, width);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1StaticText AddToPane(int paneLevel, string uid, string caption, int width = DefaultWidth)
        {
            // The height is always DefaultHeight (14); a width of 0 or less falls back to
            // DefaultWidth (80) in AddInnerItem.
            var item = AddInnerItem(uid, BoFormItemTypes.it_STATIC, paneLevel, width, DefaultHeight);
            ((SAPbouiCOM.StaticText)item.Specific).Caption = caption ?? string.Empty;
            return Create(item);
        }
    }

    /// <summary>
    /// Edit fields and text areas, bound to a user data source or to a field of a DB data source.
    /// The caption becomes the field's description.
    /// </summary>
    public class EditTextCollection : ItemCollection<B1EditText>
    {
        /// <summary>
        /// Both it_EDIT and it_EXTEDIT are listed, so text areas show up here as well as
        /// single-line edits.
        /// </summary>
        public EditTextCollection(B1Form form) : base(form, (i, f) => new B1EditText(i, f), BoFormItemTypes.it_EDIT, BoFormItemTypes.it_EXTEDIT)
        {
        }

        /// <summary>
        /// This overload binds nothing: table and alias are null, and Bind returns at once on an
        /// empty alias. A call such as Add("e1", "Name", 120) picks it because its third argument
        /// is an int.
        /// </summary>
        public B1EditText Add(string uid, string caption, int width)
        {
            return AddEdit(0, uid, caption, null, null, width, DefaultHeight, BoFormItemTypes.it_EDIT, true);
        }

        public B1EditText Add(string uid, string caption, string bindingDataSource = null, int width = DefaultWidth)
        {
            // The data source uid goes into the alias slot with a null table, and Bind turns that
            // into an empty table name, which binds to a user data source.
            return AddEdit(0, uid, caption, null, bindingDataSource, width, DefaultHeight, BoFormItemTypes.it_EDIT, true);
        }

        public B1EditText Add(string uid, string caption, string table, string alias, int width = DefaultWidth)
        {
            // Table and alias bind the field to a DB data source column.
            return AddEdit(0, uid, caption, table, alias, width, DefaultHeight, BoFormItemTypes.it_EDIT, true);
        }

        public B1EditText AddToPane(int paneLevel, string uid, string caption, string bindingDataSource = null, int width = DefaultWidth)
        {
            return AddEdit(paneLevel, uid, caption, null, bindingDataSource, width, DefaultHeight, BoFormItemTypes.it_EDIT, true);
        }

        public B1EditText AddToPane(int paneLevel, string uid, string caption, string table, string alias, int width = DefaultWidth)
        {
            return AddEdit(paneLevel, uid, caption, table, alias, width, DefaultHeight, BoFormItemTypes.it_EDIT, true);
        }

        public B1EditText AddTextArea(string uid, string caption, string bindingDataSource, int width, int height, bool enabled = true)
        {
            // Text areas take an explicit height and an enabled flag; the single-line Add methods
            // always pass DefaultHeight and enabled = true.
            return AddEdit(0, uid, caption, null, bindingDataSource, width, height, BoFormItemTypes.it_EXTEDIT, enabled);
        }

        public B1EditText AddTextArea(string uid, string caption, string table, string alias, int width, int height, bool enabled = true)
        {
            return AddEdit(0, uid, caption, table, alias, width, height, BoFormItemTypes.it_EXTEDIT, enabled);
        }

        public B1EditText AddTextAreaToPane(int paneLevel, string uid, string caption, string bindingDataSource, int width, int height, bool enabled = true)
        {
            return AddEdit(paneLevel, uid, caption, null, bindingDataSource, width, height, BoFormItemTypes.it_EXTEDIT, enabled);
        }

        public B1EditText AddTextAreaToPane(int paneLevel, string uid, string caption, string table, string alias, int width, int height, bool enabled = true)
        {
            return AddEdit(paneLevel, uid, caption, table, alias, width, height, BoFormItemTypes.it_EXTEDIT, enabled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private B1EditText AddEdit(int paneLevel, string uid, string caption, string table, string alias, int width, int height, BoFormItemTypes type, bool enabled)
        {
            var item = AddInnerItem(uid, type, paneLevel, width, height);
            // The caption is kept as the item's Description, not shown as a label; a null caption
            // becomes an empty string.
            item.Description = caption ?? string.Empty;
            item.Enabled = enabled;
            var edit = (SAPbouiCOM.EditText)item.Specific;
            // Only text areas (it_EXTEDIT) get a vertical scroll bar.
            if (type == BoFormItemTypes.it_EXTEDIT)
                edit.ScrollBars = BoScrollBars.sb_Vertical;
            // Binding comes last, after the item is set up; an empty alias leaves the field
            // unbound.
            Bind(edit.DataBind, table, alias);
            return Create(item);
        }
    }

    /// <summary>
    /// Buttons. OK ("1") and Cancel ("2") sit at the bottom left, AddBottomRight at the bottom
    /// right; help buttons ("?") sit next to the item they explain.
    /// </summary>
    public class ButtonCollection : ItemCollection<B1Button>
    {
        /// <summary>
        /// Also used by AddCancel to place Cancel just right of OK, and by ButtonComboboxCollection
        /// as its defaults.
        /// </summary>
        public const int DefaultButtonWidth = 65;
        public const int DefaultButtonHeight = 19;
        /// <summary>
        /// Prefix of a help button's uid; the rest is the uid of the item it explains.
        /// </summary>
        public const string HelpButtonPrefix = "HLP_";

        public ButtonCollection(B1Form form) : base(form, (i, f) => new B1Button(i, f), BoFormItemTypes.it_BUTTON)
        {
        }

        /// <summary>
        /// Pane 0 shows the button on every pane.
        /// </summary>
        public B1Button Add(string uid, string caption, int width = DefaultButtonWidth, int height = DefaultButtonHeight)
        {
            return AddToPane(0, uid, caption, width, height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Button AddToPane(int paneLevel, string uid, string caption, int width = DefaultButtonWidth, int height = DefaultButtonHeight)
        {
            // The width and height are passed through, so values of 0 or less fall back to the
            // ItemCollection defaults rather than to the button defaults.
            var item = AddInnerItem(uid, BoFormItemTypes.it_BUTTON, paneLevel, width, height);
            var button = (SAPbouiCOM.Button)item.Specific;
            // The button is made a caption button before the caption is set; a null caption
            // becomes an empty string.
            button.Type = BoButtonTypes.bt_Caption;
            button.Caption = caption ?? string.Empty;
            return Create(item);
        }

        /// <summary>
        /// The OK button (uid "1" unless given) at the bottom left; it is the default button.
        /// </summary>
        public B1Button AddOk(string uid = "1", string caption = null)
        {
            // Without a caption, the text comes from AddonLogic.LRF.SboTranslation.Ok.
            var button = Add(uid, caption ?? AddonLogic.LRF.SboTranslation.Ok);
            // The button is added first and then moved, because its height is needed for the top.
            // With a ClientHeight of 300 and the default height of 19, top = 300 - 5 - 19 = 276
            // and left = 5.
            button.Move(Margin, Form.ClientHeight - Margin - button.Height);
            // The form's DefButton takes the button's uid, so a caller-given uid is used here too.
            Form.DefButton = button.UniqueID;
            return button;
        }

        /// <summary>
        /// The Cancel button (uid "2" unless given), right of where OK sits.
        /// </summary>
        public B1Button AddCancel(string uid = "2", string caption = null)
        {
            var button = Add(uid, caption ?? AddonLogic.LRF.SboTranslation.Cancel);
            // AddOk always uses the default width of 65, so left = 5 + 65 + 5 = 75 leaves exactly
            // one Margin between OK and Cancel.
            button.Move(Margin + DefaultButtonWidth + Margin, Form.ClientHeight - Margin - button.Height);
            return button;
        }

        public B1Button AddBottomRight(string uid, string caption, int width = DefaultButtonWidth)
        {
            var button = Add(uid, caption, width);
            // With a ClientWidth of 500 and a width of 100, left = 500 - 5 - 100 = 395, so the
            // right edge sits Margin from the form's edge.
            button.Move(Form.ClientWidth - Margin - width, Form.ClientHeight - Margin - button.Height);
            return button;
        }

        public B1Button AddHelpButton(string itemUid, bool placeLeftOfItem = false)
        {
            return AddHelpButtonToPane(0, itemUid, placeLeftOfItem);
        }

        /// <summary>
        /// A small "?" button next to an item (right of it, or left with placeLeftOfItem); its
        /// uid is HelpButtonPrefix and the item's uid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Button AddHelpButtonToPane(int paneLevel, string itemUid, bool placeLeftOfItem = false)
        {
            // The target is looked up before the button is added, so if this lookup throws, no
            // button has been created yet.
            var target = Form.Items[itemUid];
            // The button is a 14 x 14 square (DefaultHeight both ways). For item "txtName" its uid
            // is "HLP_txtName".
            var button = AddToPane(paneLevel, HelpButtonPrefix + itemUid, "?", DefaultHeight, DefaultHeight);
            if (placeLeftOfItem)
                button.PlaceLeftTo(target, 1);
            else
                button.PlaceRightTo(target, 1);
            // The help button copies the target's Description; for an edit field made by AddEdit,
            // that is its caption.
            button.Description = target.Description;
            return button;
        }

        /// <summary>
        /// The uid of the item a help button explains, or null when the uid is no help button's.
        /// </summary>
        public static string GetItemUidOfHelpButton(string buttonUid)
        {
            // The prefix test is ordinal and case-sensitive: "HLP_txtName" gives "txtName",
            // "hlp_txtName" gives null, and "HLP_" alone gives an empty string.
            return buttonUid != null && buttonUid.StartsWith(HelpButtonPrefix, StringComparison.Ordinal) ? buttonUid.Substring(HelpButtonPrefix.Length) : null;
        }
    }

    /// <summary>
    /// Buttons with a drop-down list of choices.
    /// </summary>
    public class ButtonComboboxCollection : ItemCollection<B1ButtonCombobox>
    {
        /// <summary>
        /// Sizes default to the ButtonCollection button sizes, not to the ItemCollection defaults.
        /// </summary>
        public ButtonComboboxCollection(B1Form form) : base(form, (i, f) => new B1ButtonCombobox(i, f), BoFormItemTypes.it_BUTTON_COMBO)
        {
        }

        public B1ButtonCombobox Add(string uid, string caption, bool displayDescription = false, int width = ButtonCollection.DefaultButtonWidth, int height = ButtonCollection.DefaultButtonHeight)
        {
            return AddToPane(0, uid, caption, displayDescription, width, height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1ButtonCombobox AddToPane(int paneLevel, string uid, string caption, bool displayDescription = false, int width = ButtonCollection.DefaultButtonWidth, int height = ButtonCollection.DefaultButtonHeight)
        {
            var item = AddInnerItem(uid, BoFormItemTypes.it_BUTTON_COMBO, paneLevel, width, height);
            // DisplayDesc decides whether the description or the value of the chosen entry is
            // shown; it is set before the caption.
            item.DisplayDesc = displayDescription;
            ((SAPbouiCOM.ButtonCombo)item.Specific).Caption = caption ?? string.Empty;
            return Create(item);
        }

        /// <summary>
        /// A button combo at the bottom right, its value bound to a user data source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1ButtonCombobox AddBottomRight(string uid, bool displayDescription, string bindingDataSource, int width = ButtonCollection.DefaultButtonWidth)
        {
            // This one always goes on pane 0 with the default button height, and it gets no
            // caption.
            var item = AddInnerItem(uid, BoFormItemTypes.it_BUTTON_COMBO, 0, width, ButtonCollection.DefaultButtonHeight);
            item.DisplayDesc = displayDescription;
            // A null table makes this a user data source binding; an empty bindingDataSource
            // leaves the combo unbound.
            Bind(((SAPbouiCOM.ButtonCombo)item.Specific).DataBind, null, bindingDataSource);
            // Left and Top are set straight on the client item, using the same formula as
            // ButtonCollection.AddBottomRight; item.Height is read back after AddInnerItem has set
            // it.
            item.Left = Form.ClientWidth - Margin - width;
            item.Top = Form.ClientHeight - Margin - item.Height;
            return Create(item);
        }
    }

    /// <summary>
    /// Check boxes, bound to a one-character data source (Y/N).
    /// </summary>
    public class CheckBoxCollection : ItemCollection<B1CheckBox>
    {
        /// <summary>
        /// Only it_CHECK_BOX items are listed.
        /// </summary>
        public CheckBoxCollection(B1Form form) : base(form, (i, f) => new B1CheckBox(i, f), BoFormItemTypes.it_CHECK_BOX)
        {
        }

        public B1CheckBox Add(string uid, string caption, string bindingDataSource, int width = DefaultWidth)
        {
            return AddCheckBox(0, uid, caption, null, bindingDataSource, width);
        }

        public B1CheckBox Add(string uid, string caption, string table, string alias, int width = DefaultWidth)
        {
            return AddCheckBox(0, uid, caption, table, alias, width);
        }

        public B1CheckBox AddToPane(int paneLevel, string uid, string caption, string bindingDataSource, int width = DefaultWidth)
        {
            return AddCheckBox(paneLevel, uid, caption, null, bindingDataSource, width);
        }

        public B1CheckBox AddToPane(int paneLevel, string uid, string caption, string table, string alias, int width = DefaultWidth)
        {
            return AddCheckBox(paneLevel, uid, caption, table, alias, width);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private B1CheckBox AddCheckBox(int paneLevel, string uid, string caption, string table, string alias, int width)
        {
            var item = AddInnerItem(uid, BoFormItemTypes.it_CHECK_BOX, paneLevel, width, DefaultHeight);
            var checkBox = (SAPbouiCOM.CheckBox)item.Specific;
            checkBox.Caption = caption ?? string.Empty;
            // ValOn and ValOff are set before binding, so the bound field holds "Y" or "N".
            checkBox.ValOn = "Y";
            checkBox.ValOff = "N";
            Bind(checkBox.DataBind, table, alias);
            return Create(item);
        }
    }

    /// <summary>
    /// Combo boxes, bound to a user data source or a field of a DB data source, optionally filled
    /// with valid values (value and description).
    /// </summary>
    public class ComboBoxCollection : ItemCollection<B1ComboBox>
    {
        /// <summary>
        /// Pane combo boxes are listed and wrapped as B1ComboBox, but AddCombo only ever creates
        /// it_COMBO_BOX.
        /// </summary>
        public ComboBoxCollection(B1Form form) : base(form, (i, f) => new B1ComboBox(i, f), BoFormItemTypes.it_COMBO_BOX, BoFormItemTypes.it_PANE_COMBO_BOX)
        {
        }

        public B1ComboBox Add(string uid, bool displayDescription, int width)
        {
            // This forwards to the bindingDataSource overload with no data source, so the combo
            // stays unbound.
            return Add(uid, displayDescription, (string)null, width);
        }

        public B1ComboBox Add(string uid, bool displayDescription = false, string bindingDataSource = null, int width = DefaultWidth)
        {
            return AddCombo(0, uid, null, displayDescription, null, bindingDataSource, width);
        }

        public B1ComboBox Add(string uid, bool displayDescription, string table, string alias, int width = DefaultWidth)
        {
            return AddCombo(0, uid, null, displayDescription, table, alias, width);
        }

        public B1ComboBox Add(string uid, IEnumerable<KeyValuePair<string, string>> validValues, bool displayDescription = false, string bindingDataSource = null, int width = DefaultWidth)
        {
            return AddCombo(0, uid, validValues, displayDescription, null, bindingDataSource, width);
        }

        public B1ComboBox Add(string uid, IEnumerable<KeyValuePair<string, string>> validValues, bool displayDescription, string table, string alias, int width = DefaultWidth)
        {
            return AddCombo(0, uid, validValues, displayDescription, table, alias, width);
        }

        public B1ComboBox AddToPane(int paneLevel, string uid, bool displayDescription = false, string bindingDataSource = null, int width = DefaultWidth)
        {
            return AddCombo(paneLevel, uid, null, displayDescription, null, bindingDataSource, width);
        }

        public B1ComboBox AddToPane(int paneLevel, string uid, bool displayDescription, string table, string alias, int width = DefaultWidth)
        {
            return AddCombo(paneLevel, uid, null, displayDescription, table, alias, width);
        }

        public B1ComboBox AddToPane(int paneLevel, string uid, IEnumerable<KeyValuePair<string, string>> validValues, bool displayDescription = false, string bindingDataSource = null, int width = DefaultWidth)
        {
            return AddCombo(paneLevel, uid, validValues, displayDescription, null, bindingDataSource, width);
        }

        public B1ComboBox AddToPane(int paneLevel, string uid, IEnumerable<KeyValuePair<string, string>> validValues, bool displayDescription, string table, string alias, int width = DefaultWidth)
        {
            return AddCombo(paneLevel, uid, validValues, displayDescription, table, alias, width);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private B1ComboBox AddCombo(int paneLevel, string uid, IEnumerable<KeyValuePair<string, string>> validValues, bool displayDescription, string table, string alias, int width)
        {
            // The item type is always it_COMBO_BOX, whichever overload is called.
            var item = AddInnerItem(uid, BoFormItemTypes.it_COMBO_BOX, paneLevel, width, DefaultHeight);
            item.DisplayDesc = displayDescription;
            Bind(((SAPbouiCOM.ComboBox)item.Specific).DataBind, table, alias);
            // Valid values are added through the wrapper after binding; with null the combo starts
            // with no valid values.
            var comboBox = Create(item);
            if (validValues != null)
                comboBox.SetValidValues(validValues);
            return comboBox;
        }
    }

    /// <summary>
    /// Option buttons; the buttons of a group share one data source, each with its own ValOn.
    /// </summary>
    public class OptionBtnCollection : ItemCollection<B1OptionBtn>
    {
        /// <summary>
        /// Only it_OPTION_BUTTON items are listed; AddOption counts through them when it picks
        /// ValOn.
        /// </summary>
        public OptionBtnCollection(B1Form form) : base(form, (i, f) => new B1OptionBtn(i, f), BoFormItemTypes.it_OPTION_BUTTON)
        {
        }

        /// <summary>
        /// An option button bound to a DB field (table and alias) or a user data source
        /// (bindingDataSource), grouped with another option button when group names one. Its
        /// ValOn is its position in the group (1, 2, …).
        /// </summary>
        public B1OptionBtn Add(string uid, string caption, string table = null, string alias = null, string group = null, string bindingDataSource = null)
        {
            // A non-empty bindingDataSource wins: the table is dropped and the data source uid
            // takes the alias slot. For example, table "@T", alias "U_X" and bindingDataSource
            // "UD1" bind to user data source "UD1".
            return AddOption(0, uid, caption, string.IsNullOrEmpty(bindingDataSource) ? table : null, string.IsNullOrEmpty(bindingDataSource) ? alias : bindingDataSource, group);
        }

        public B1OptionBtn AddToPane(int paneLevel, string uid, string caption, string bindingDataSource, string group)
        {
            return AddOption(paneLevel, uid, caption, null, bindingDataSource, group);
        }

        public B1OptionBtn AddToPane(int paneLevel, string uid, string caption, string table, string alias, string group)
        {
            return AddOption(paneLevel, uid, caption, table, alias, group);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private B1OptionBtn AddOption(int paneLevel, string uid, string caption, string table, string alias, string group)
        {
            // Option buttons always get the default size of 80 x 14; no width parameter is
            // offered.
            var item = AddInnerItem(uid, BoFormItemTypes.it_OPTION_BUTTON, paneLevel, DefaultWidth, DefaultHeight);
            var option = (SAPbouiCOM.OptionBtn)item.Specific;
            option.Caption = caption ?? string.Empty;
            // Grouping happens before ValOn is chosen and before binding.
            if (!string.IsNullOrEmpty(group))
                option.GroupWith(group);
            // The option buttons sharing the data source take the values 1, 2, … in the order added.
            var position = string.IsNullOrEmpty(alias) ? 1 : 1 + ((IEnumerable<B1OptionBtn>)this).Count(o => o.UniqueID != uid && o.DataBind.DataBound && o.DataBind.Alias == alias && o.DataBind.TableName == (table ?? string.Empty));
            // Invariant culture keeps the value as plain digits such as "3".
            option.ValOn = position.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // No position is 0, so "0" never matches any button's ValOn.
            option.ValOff = "0";
            // Binding comes after the count, so the new button cannot count itself even without
            // the uid check.
            Bind(option.DataBind, table, alias);
            return Create(item);
        }
    }

    /// <summary>
    /// Folders (tabs); each shows one pane, and the folders of a form are grouped.
    /// </summary>
    public class FolderCollection : ItemCollection<B1Folder>
    {
        /// <summary>
        /// Width of each folder tab when the caller gives none; AddRangeEx uses it for every tab.
        /// </summary>
        public const int FolderWidth = 100;
        /// <summary>
        /// Tab height; AddRangeEx puts the frame this far below the given top.
        /// </summary>
        public const int FolderHeight = 19;

        public FolderCollection(B1Form form) : base(form, (i, f) => new B1Folder(i, f), BoFormItemTypes.it_FOLDER)
        {
        }

        /// <summary>
        /// A folder showing a pane, grouped with another folder when groupWith names one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Folder Add(string uid, string caption, int pane, string groupWith = null, int width = FolderWidth)
        {
            // The folder itself goes on pane 0, so its tab shows on every pane; folder.Pane below
            // is the pane it shows.
            var item = AddInnerItem(uid, BoFormItemTypes.it_FOLDER, 0, width, FolderHeight);
            var folder = (SAPbouiCOM.Folder)item.Specific;
            folder.Caption = caption ?? string.Empty;
            folder.Pane = pane;
            // An empty groupWith leaves the folder ungrouped; AddRangeEx uses this for the first
            // folder.
            if (!string.IsNullOrEmpty(groupWith))
                folder.GroupWith(groupWith);
            return Create(item);
        }

        /// <summary>
        /// A row of grouped folders "prefix_key" (key: the pane, value: the caption) at left and
        /// top, with a frame of width and height below them around the panes; returns the frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Rectangle AddRangeEx(string prefix, IDictionary<int, string> folders, int width, int height, int left, int top)
        {
            // The list keeps the folders in the order they were added, for grouping with the first
            // one and placing right of the last one.
            var added = new List<B1Folder>();
            // Tab order follows the dictionary's own enumeration order, which for a
            // SortedDictionary is key order.
            foreach (var entry in folders)
            {
                // With prefix "F" and key 2 the uid is "F_2". The first folder gets no group, and
                // every later one groups with the first.
                var folder = Add(prefix + "_" + entry.Key.ToString(System.Globalization.CultureInfo.InvariantCulture), entry.Value, entry.Key,
                    added.Count > 0 ? added[0].UniqueID : null);
                // Only the first folder is moved to left and top; each later one is placed right
                // of the previous one with 0 as the second argument.
                if (added.Count == 0)
                    folder.Move(left, top);
                else
                    folder.PlaceRightTo(added[added.Count - 1], 0);
                added.Add(folder);
            }
            // The frame's uid is prefix + "_R". It is added even when the dictionary is empty.
            var frame = Form.Rectangles.Add(prefix + "_R", width, height);
            // The frame starts right under the tabs: a top of 10 gives a frame top of 10 + 19 =
            // 29.
            frame.Move(left, top + FolderHeight);
            return frame;
        }
    }

    /// <summary>
    /// Rectangles (frames); AddRangeEx in FolderCollection adds one through here below its folders.
    /// </summary>
    public class RectangleCollection : ItemCollection<B1Rectangle>
    {
        public RectangleCollection(B1Form form) : base(form, (i, f) => new B1Rectangle(i, f), BoFormItemTypes.it_RECTANGLE)
        {
        }

        public B1Rectangle Add(string uid, int width, int height)
        {
            return AddToPane(0, uid, width, height);
        }

        public B1Rectangle AddToPane(int paneLevel, string uid, int width, int height)
        {
            // The width and height go through AddInnerItem, so a value of 0 or less falls back to
            // the defaults.
            return Create(AddInnerItem(uid, BoFormItemTypes.it_RECTANGLE, paneLevel, width, height));
        }
    }

    /// <summary>
    /// Picture boxes; a null picture becomes an empty string.
    /// </summary>
    public class PictureBoxCollection : ItemCollection<B1PictureBox>
    {
        public PictureBoxCollection(B1Form form) : base(form, (i, f) => new B1PictureBox(i, f), BoFormItemTypes.it_PICTURE)
        {
        }

        public B1PictureBox Add(string uid, string picture, int width, int height)
        {
            return AddToPane(0, uid, picture, width, height);
        }

        public B1PictureBox AddToPane(int paneLevel, string uid, string picture, int width, int height)
        {
            var item = AddInnerItem(uid, BoFormItemTypes.it_PICTURE, paneLevel, width, height);
            ((SAPbouiCOM.PictureBox)item.Specific).Picture = picture ?? string.Empty;
            return Create(item);
        }
    }

    /// <summary>
    /// Linked buttons (golden arrows) that open the record of the item they are linked to.
    /// </summary>
    public class LinkedButtonCollection : ItemCollection<B1LinkedButton>
    {
        /// <summary>
        /// Only it_LINKED_BUTTON items are listed.
        /// </summary>
        public LinkedButtonCollection(B1Form form) : base(form, (i, f) => new B1LinkedButton(i, f), BoFormItemTypes.it_LINKED_BUTTON)
        {
        }

        public B1LinkedButton Add(string uid, string linkToUid, BoLinkedObject linkedObject = BoLinkedObject.lf_None)
        {
            return AddToPane(0, uid, linkToUid, linkedObject);
        }

        /// <summary>
        /// A linked button just left of the item it links to, on that item's row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1LinkedButton AddToPane(int paneLevel, string uid, string linkToUid, BoLinkedObject linkedObject = BoLinkedObject.lf_None)
        {
            // It starts at width 12 with the default height; when the target exists, its position
            // and height are taken over below.
            var item = AddInnerItem(uid, BoFormItemTypes.it_LINKED_BUTTON, paneLevel, 12, DefaultHeight);
            var linkedButton = Create(item);
            // The linked object is set through the wrapper; the default lf_None is passed on as
            // is.
            linkedButton.LinkedObject = linkedObject;
            // When no item has this uid, the button stays at the top left corner, but LinkTo below
            // is still set.
            var target = Form.FindInnerItem(linkToUid);
            if (target != null)
            {
                item.Top = target.Top;
                // With a target Left of 120, left = 120 - 12 - 1 = 107, one pixel left of the
                // target, and the height matches the target's.
                item.Left = target.Left - item.Width - 1;
                item.Height = target.Height;
            }
            // LinkTo is set last, after the button has been placed.
            item.LinkTo = linkToUid;
            return linkedButton;
        }
    }

    /// <summary>
    /// Matrices; the selection mode defaults to ms_None here, but grids default to ms_Auto.
    /// </summary>
    public class MatrixCollection : ItemCollection<B1Matrix>
    {
        public MatrixCollection(B1Form form) : base(form, (i, f) => new B1Matrix(i, f), BoFormItemTypes.it_MATRIX)
        {
        }

        public B1Matrix Add(string uid, int width, int height, BoMatrixSelect selectionMode = BoMatrixSelect.ms_None)
        {
            return AddToPane(0, uid, width, height, selectionMode);
        }

        public B1Matrix AddToPane(int paneLevel, string uid, int width, int height, BoMatrixSelect selectionMode = BoMatrixSelect.ms_None)
        {
            var matrix = Create(AddInnerItem(uid, BoFormItemTypes.it_MATRIX, paneLevel, width, height));
            // The selection mode is set through the wrapper after the item exists.
            matrix.SelectionMode = selectionMode;
            return matrix;
        }
    }

    /// <summary>
    /// Grids, each showing a data table of the form.
    /// </summary>
    public class GridCollection : ItemCollection<B1Grid>
    {
        /// <summary>
        /// Only it_GRID items are listed.
        /// </summary>
        public GridCollection(B1Form form) : base(form, (i, f) => new B1Grid(i, f), BoFormItemTypes.it_GRID)
        {
        }

        public B1Grid Add(string uid, B1DataTable dataTable, int width, int height, BoMatrixSelect selectionMode = BoMatrixSelect.ms_Auto)
        {
            // The overloads without collapseLevel pass 0.
            return AddGrid(0, uid, dataTable, 0, width, height, selectionMode);
        }

        public B1Grid Add(string uid, B1DataTable dataTable, int collapseLevel, int width, int height, BoMatrixSelect selectionMode = BoMatrixSelect.ms_Auto)
        {
            return AddGrid(0, uid, dataTable, collapseLevel, width, height, selectionMode);
        }

        public B1Grid AddToPane(int paneLevel, string uid, B1DataTable dataTable, int width, int height, BoMatrixSelect selectionMode = BoMatrixSelect.ms_Auto)
        {
            return AddGrid(paneLevel, uid, dataTable, 0, width, height, selectionMode);
        }

        public B1Grid AddToPane(int paneLevel, string uid, B1DataTable dataTable, int collapseLevel, int width, int height, BoMatrixSelect selectionMode = BoMatrixSelect.ms_Auto)
        {
            return AddGrid(paneLevel, uid, dataTable, collapseLevel, width, height, selectionMode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private B1Grid AddGrid(int paneLevel, string uid, B1DataTable dataTable, int collapseLevel, int width, int height, BoMatrixSelect selectionMode)
        {
            // Size and pane come from AddInnerItem; the data table, selection mode and collapse
            // level are then set in that order.
            var grid = Create(AddInnerItem(uid, BoFormItemTypes.it_GRID, paneLevel, width, height));
            grid.DataTable = dataTable;
            grid.SelectionMode = selectionMode;
            grid.CollapseLevel = collapseLevel;
            return grid;
        }
    }

    /// <summary>
    /// The columns of a grid by uid or index, optionally typed: reading a column of a typed
    /// collection first turns the grid column into that type.
    /// </summary>
    public class GridColumnCollection : IEnumerable<B1GridColumn>
    {
        /// <summary>
        /// The grid is the only state; every member reads Grid.InnerGrid.Columns anew.
        /// </summary>
        public GridColumnCollection(B1Grid grid)
        {
            Grid = grid;
        }

        protected B1Grid Grid { get; private set; }

        /// <summary>
        /// The count is read from the grid each time, so columns added by a new query show up.
        /// </summary>
        public int Count { get { return Grid.InnerGrid.Columns.Count; } }

        public B1GridColumn this[string uid] { get { return new B1GridColumn(Grid, Grid.InnerGrid.Columns.Item(uid)); } }

        public B1GridColumn this[int index] { get { return new B1GridColumn(Grid, Grid.InnerGrid.Columns.Item(index)); } }

        public IEnumerator<B1GridColumn> GetEnumerator()
        {
            // The base indexer is used here even in a GridColumnCollection<T>, because the typed
            // indexer only hides it. So enumeration yields plain B1GridColumn objects and changes
            // no column types.
            return Enumerable.Range(0, Count).Select(i => this[i]).ToList().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GridColumnCollection<T> : GridColumnCollection where T : B1GridColumn
    {
        /// <summary>
        /// The column type every column of this collection is turned into when read.
        /// </summary>
        private readonly BoGridColumnType _type;

        public GridColumnCollection(B1Grid grid, BoGridColumnType type) : base(grid)
        {
            _type = type;
        }

        /// <summary>
        /// The typed indexers hide the base ones, so they run only when called through a
        /// GridColumnCollection&lt;T&gt; reference.
        /// </summary>
        public new T this[string uid] { get { return Typed(uid); } }

        public new T this[int index] { get { return Typed(index); } }

        private T Typed(object index)
        {
            // Columns.Item takes either the uid or the index as an object, so one method serves
            // both indexers.
            var column = Grid.InnerGrid.Columns.Item(index);
            // The type changes only when it differs; for example, reading a text column through a
            // combo-box collection turns it into a combo-box column.
            if (column.Type != _type)
            {
                column.Type = _type;
                // The column is fetched again after its type changes, and the wrapper gets this
                // new object, not the one read before the change.
                column = Grid.InnerGrid.Columns.Item(index);
            }
            // Activator needs T to have a public constructor taking the grid and the column;
            // without one the call throws at run time.
            return (T)Activator.CreateInstance(typeof(T), Grid, column);
        }
    }
}
