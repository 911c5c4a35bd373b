using System;
using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps an item of a form: its position, size, panes and state, and placement relative to
    /// other items. The typed wrappers (B1EditText, B1Button, …) add their item type's members.
    /// </summary>
    public partial class B1Item
    {
        /// <summary>
        /// Gap used by PlaceBelow and PlaceAboveEx when none is given, in pixels.
        /// </summary>
        public const int DefaultVerticalSpacing = 1;
        /// <summary>
        /// Gap used by PlaceRightTo and PlaceLeftTo when none is given, in pixels.
        /// </summary>
        public const int DefaultHorizontalSpacing = 5;

        private readonly SAPbouiCOM.Item _innerItem;
        private readonly B1Form _innerB1Form;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Item(SAPbouiCOM.Item innerItem, B1Form innerB1Form)
        {
            if (innerItem == null)
                throw new ArgumentNullException("innerItem");
            _innerItem = innerItem;
            _innerB1Form = innerB1Form;
        }

        public SAPbouiCOM.Item InnerItem { get { return _innerItem; } }

        /// <summary>
        /// The form the item is on.
        /// </summary>
        public B1Form InnerB1Form { get { return _innerB1Form; } }
        public B1Form InnerForm { get { return _innerB1Form; } }

        public string UniqueID { get { return _innerItem.UniqueID; } }
        public BoFormItemTypes Type { get { return _innerItem.Type; } }

        public int Left { get { return _innerItem.Left; } set { _innerItem.Left = value; } }
        public int Top { get { return _innerItem.Top; } set { _innerItem.Top = value; } }
        public int Width { get { return _innerItem.Width; } set { _innerItem.Width = value; } }
        public int Height { get { return _innerItem.Height; } set { _innerItem.Height = value; } }
        public bool Visible { get { return _innerItem.Visible; } set { _innerItem.Visible = value; } }
        public bool Enabled { get { return _innerItem.Enabled; } set { _innerItem.Enabled = value; } }
        public int FromPane { get { return _innerItem.FromPane; } set { _innerItem.FromPane = value; } }
        public int ToPane { get { return _innerItem.ToPane; } set { _innerItem.ToPane = value; } }
        /// <summary>
        /// Links the item to another (a label to its field, a button to its edit).
        /// </summary>
        public void LinkTo(string itemUid) { _innerItem.LinkTo = itemUid; }

        public void LinkTo(B1Item item) { LinkTo(item.UniqueID); }

        /// <summary>
        /// Places a linked button (the golden arrow) to the left of the field and links it here.
        /// </summary>
        public void LinkToLinkButton(B1LinkedButton linkedButton)
        {
            linkedButton.LinkTo(UniqueID);
            linkedButton.Width = 12;
            linkedButton.Height = Height;
            linkedButton.Top = Top;
            linkedButton.Left = Left - linkedButton.Width - 1;
        }

        /// <summary>
        /// The text colour as a colour (ForeColor holds it as the client's RGB number).
        /// </summary>
        public System.Drawing.Color ForeColorEx { get { return System.Drawing.ColorTranslator.FromOle(ForeColor); } set { ForeColor = System.Drawing.ColorTranslator.ToOle(value); } }
        public string Description { get { return _innerItem.Description; } set { _innerItem.Description = value; } }
        public bool AffectsFormMode { get { return _innerItem.AffectsFormMode; } set { _innerItem.AffectsFormMode = value; } }
        public bool DisplayDesc { get { return _innerItem.DisplayDesc; } set { _innerItem.DisplayDesc = value; } }
        public bool RightJustified { get { return _innerItem.RightJustified; } set { _innerItem.RightJustified = value; } }
        public int TextStyle { get { return _innerItem.TextStyle; } set { _innerItem.TextStyle = value; } }
        public int FontSize { get { return _innerItem.FontSize; } set { _innerItem.FontSize = value; } }
        public int ForeColor { get { return _innerItem.ForeColor; } set { _innerItem.ForeColor = value; } }
        public int BackColor { get { return _innerItem.BackColor; } set { _innerItem.BackColor = value; } }

        /// <summary>
        /// The item's right edge (Left + Width).
        /// </summary>
        public int Right { get { return Left + Width; } }

        /// <summary>
        /// The item's bottom edge (Top + Height).
        /// </summary>
        public int Bottom { get { return Top + Height; } }

        /// <summary>
        /// Shows the item on one pane only.
        /// </summary>
        public int Pane
        {
            set
            {
                FromPane = value;
                ToPane = value;
            }
        }

        /// <summary>
        /// What the item shows: the caption of a caption item (static text, button, check box,
        /// option button, folder), else its value.
        /// </summary>
        public string ItemValue
        {
            get
            {
                var specific = _innerItem.Specific;
                if (specific is SAPbouiCOM.StaticText) return ((SAPbouiCOM.StaticText)specific).Caption;
                if (specific is SAPbouiCOM.ButtonCombo) return ((SAPbouiCOM.ButtonCombo)specific).Caption;
                if (specific is SAPbouiCOM.Button) return ((SAPbouiCOM.Button)specific).Caption;
                if (specific is SAPbouiCOM.CheckBox) return ((SAPbouiCOM.CheckBox)specific).Caption;
                if (specific is SAPbouiCOM.GroupedItem) return ((SAPbouiCOM.GroupedItem)specific).Caption;
                if (specific is SAPbouiCOM.EditText) return ((SAPbouiCOM.EditText)specific).Value;
                if (specific is SAPbouiCOM.ComboBox) return ((SAPbouiCOM.ComboBox)specific).Value;
                if (specific is SAPbouiCOM.PictureBox) return ((SAPbouiCOM.PictureBox)specific).Picture;
                return string.Empty;
            }
            set
            {
                var specific = _innerItem.Specific;
                if (specific is SAPbouiCOM.StaticText) ((SAPbouiCOM.StaticText)specific).Caption = value;
                else if (specific is SAPbouiCOM.ButtonCombo) ((SAPbouiCOM.ButtonCombo)specific).Caption = value;
                else if (specific is SAPbouiCOM.Button) ((SAPbouiCOM.Button)specific).Caption = value;
                else if (specific is SAPbouiCOM.CheckBox) ((SAPbouiCOM.CheckBox)specific).Caption = value;
                else if (specific is SAPbouiCOM.GroupedItem) ((SAPbouiCOM.GroupedItem)specific).Caption = value;
                else if (specific is SAPbouiCOM.EditText) ((SAPbouiCOM.EditText)specific).Value = value;
                else if (specific is SAPbouiCOM.ComboBox) ((SAPbouiCOM.ComboBox)specific).Select(value);
                else if (specific is SAPbouiCOM.PictureBox) ((SAPbouiCOM.PictureBox)specific).Picture = value;
                else throw new InvalidOperationException("Item " + UniqueID + " of type " + Type + " has no value");
            }
        }

        public void Move(int left, int top)
        {
            Left = left;
            Top = top;
        }

        public void Resize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public void PlaceBelow(B1Item item, int spacing = DefaultVerticalSpacing)
        {
            Left = item.Left;
            Top = item.Top + item.Height + spacing;
        }

        public void PlaceAboveEx(string itemUid, int spacing = DefaultVerticalSpacing)
        {
            PlaceAboveEx(InnerB1Form.Items[itemUid], spacing);
        }

        public void PlaceAboveEx(B1Item item, int spacing = DefaultVerticalSpacing)
        {
            Left = item.Left;
            Top = item.Top - Height - spacing;
        }

        public void PlaceRightTo(B1Item item, int spacing = DefaultHorizontalSpacing)
        {
            Left = item.Left + item.Width + spacing;
            Top = item.Top;
        }

        /// <summary>
        /// Shows the item on one pane only; returns the item for further settings.
        /// </summary>
        public B1Item Panelevel(int paneLevel)
        {
            FromPane = paneLevel;
            ToPane = paneLevel;
            return this;
        }

        public void PlaceBelow(string itemUid, int spacing = DefaultVerticalSpacing)
        {
            PlaceBelow(InnerB1Form.Items[itemUid], spacing);
        }

        public void PlaceRightTo(string itemUid, int spacing = DefaultHorizontalSpacing)
        {
            PlaceRightTo(InnerB1Form.Items[itemUid], spacing);
        }

        public void PlaceLeftTo(string itemUid, int spacing = DefaultHorizontalSpacing)
        {
            PlaceLeftTo(InnerB1Form.Items[itemUid], spacing);
        }

        public void PlaceLeftTo(B1Item item, int spacing = DefaultHorizontalSpacing)
        {
            Left = item.Left - Width - spacing;
            Top = item.Top;
        }

        /// <summary>
        /// Makes the item take the same size as another item.
        /// </summary>
        public void SameSizeAs(B1Item item)
        {
            Width = item.Width;
            Height = item.Height;
        }

        /// <summary>
        /// Clicks the item as the user would; the client raises its click and pressed events.
        /// </summary>
        public void Click(BoCellClickType clickType = BoCellClickType.ct_Regular)
        {
            _innerItem.Click(clickType);
        }

        /// <summary>
        /// Gives the item the focus.
        /// </summary>
        public void Focus()
        {
            InnerB1Form.ActiveItem = UniqueID;
        }

        /// <summary>
        /// Turns an attribute (editable, visible) off in the given form modes, a BoAutoFormMode bit
        /// set, or back on.
        /// </summary>
        public void SetAutoManagedAttribute(BoAutoManagedAttr attribute, int formModes, BoModeVisualBehavior behavior)
        {
            _innerItem.SetAutoManagedAttribute(attribute, formModes, behavior);
        }

        /// <summary>
        /// Editable only in add and find mode, as key fields are.
        /// </summary>
        public void EnabledOnlyInAddAndFindMode()
        {
            InnerB1Form.AutoManaged = true;
            SetAutoManagedAttribute(BoAutoManagedAttr.ama_Editable, (int)(BoAutoFormMode.afm_Ok | BoAutoFormMode.afm_View), BoModeVisualBehavior.mvb_False);
        }

        public override string ToString()
        {
            return UniqueID + " (" + Type + ")";
        }
    }
}
