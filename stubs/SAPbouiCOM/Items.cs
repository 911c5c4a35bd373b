// Stand-in for the client's UI API (SAPbouiCOM): the items of a form and their typed objects
// (Item.Specific): edit, static, button, button combo, check box, combo box, option button,
// folder, picture, linked button, rectangle, ActiveX and web browser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    public class Items : IEnumerable
    {
        private readonly Form _form;
        internal readonly Keyed<Item> List = new Keyed<Item>(i => i.UniqueID, "Item");

        internal Items(Form form) { _form = form; }

        public int Count => List.Count;

        public Item Add(string UniqueID, BoFormItemTypes Type)
        {
            if (string.IsNullOrEmpty(UniqueID)) throw Errors.Com("Item - Invalid unique ID (" + UniqueID + ")");
            return List.Add(new Item(_form, UniqueID, Type));
        }

        /// <summary>
        /// An item by UID or index; on a client (system) form an unknown UID comes into being as an
        /// edit item (bound to the key field when it is the item that shows the form's key, or to its field in ClientItems), with
        /// its own type where the client's form has another (ClientItems; a matrix of the record's
        /// lines with its columns and lines: ClientLines), or as a button for "1" and "2" (every
        /// client form's OK and Cancel).
        /// </summary>
        public Item Item(object Index)
        {
            if (_form.IsSystem && Index is string uid && List.Find(uid) == null)
            {
                var item = Add(uid, uid == "1" || uid == "2" ? BoFormItemTypes.it_BUTTON : ClientItems.TypeOf(_form.TypeEx, uid));
                var known = ClientObjects.ForForm(_form.TypeEx);
                if (known?.KeyItem == uid) item.DataBind.SetBound(true, known.Table, known.Key);
                else if (ClientItems.FieldOf(_form.TypeEx, uid) is string field) item.DataBind.SetBound(true, known.Table, field);
                ClientLines.Bind(_form, item);
                return item;
            }
            return List.Get(Index);
        }

        public void Remove(object Index) => List.Remove(List.Get(Index));

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    public interface IItem
    {
        string UniqueID { get; }
        string LinkTo { get; set; }
    }

    public class Item : IItem
    {
        private object _specific;
        private readonly Dictionary<BoAutoManagedAttr, int> _autoManaged = new Dictionary<BoAutoManagedAttr, int>();

        internal Item(Form form, string uid, BoFormItemTypes type)
        {
            Form = form;
            UniqueID = uid;
            Type = type;
            DataBind = new DataBind(form);
        }

        internal Form Form { get; }
        internal DataBind DataBind { get; }
        /// <summary>The value of an unbound item.</summary>
        internal string OwnValue = string.Empty;
        internal string Caption = string.Empty;

        public string UniqueID { get; }
        public BoFormItemTypes Type { get; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; } = 80;
        public int Height { get; set; } = 14;
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public int FromPane { get; set; }
        public int ToPane { get; set; }
        public string LinkTo { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public bool AffectsFormMode { get; set; } = true;
        public bool DisplayDesc { get; set; }
        public bool RightJustified { get; set; }
        public int TextStyle { get; set; }
        public int FontSize { get; set; }
        public int BackColor { get; set; } = -1;
        public int ForeColor { get; set; } = -1;

        /// <summary>The typed object of the item; cast it to the class of the item's type.</summary>
        public object Specific => _specific ?? (_specific = CreateSpecific());

        /// <summary>Sets for which form modes (a <see cref="BoAutoFormMode"/> bit set) the attribute is on.</summary>
        public void SetAutoManagedAttribute(BoAutoManagedAttr Attribute, int Mode, BoModeVisualBehavior Value)
        {
            var modes = _autoManaged.TryGetValue(Attribute, out var current) ? current : 0;
            _autoManaged[Attribute] = Value == BoModeVisualBehavior.mvb_False ? modes | Mode : modes & ~Mode;
            Form.ApplyAutoManaged();
        }

        internal IEnumerable<KeyValuePair<BoAutoManagedAttr, int>> AutoManagedOff => _autoManaged;

        /// <summary>Clicks the item as a user would: the client raises the click and pressed events.</summary>
        public void Click(BoCellClickType ClickType = BoCellClickType.ct_Regular)
        {
            Form.Application.User.Press(Form, this, null, -1, ClickType == BoCellClickType.ct_Double);
        }

        private object CreateSpecific()
        {
            switch (Type)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT: return new EditText(this);
                case BoFormItemTypes.it_STATIC: return new StaticText(this);
                case BoFormItemTypes.it_BUTTON: return new Button(this);
                case BoFormItemTypes.it_BUTTON_COMBO: return new ButtonCombo(this);
                case BoFormItemTypes.it_CHECK_BOX: return new CheckBox(this);
                case BoFormItemTypes.it_COMBO_BOX:
                case BoFormItemTypes.it_PANE_COMBO_BOX: return new ComboBox(this);
                case BoFormItemTypes.it_OPTION_BUTTON: return new OptionBtn(this);
                case BoFormItemTypes.it_FOLDER: return new Folder(this);
                case BoFormItemTypes.it_MATRIX: return new Matrix(this);
                case BoFormItemTypes.it_GRID: return new Grid(this);
                case BoFormItemTypes.it_PICTURE: return new PictureBox(this);
                case BoFormItemTypes.it_LINKED_BUTTON: return new LinkedButton(this);
                case BoFormItemTypes.it_RECTANGLE: return new Rectangle(this);
                case BoFormItemTypes.it_ACTIVE_X: return new ActiveX(this);
                case BoFormItemTypes.it_WEB_BROWSER: return new WebBrowser(this);
                default: throw Errors.Com("Item - Unknown type " + Type);
            }
        }

        /// <summary>The item's value: its data bind when bound, else its own.</summary>
        internal string Value
        {
            get => DataBind.DataBound ? DataBind.Read() : OwnValue;
            set
            {
                if (DataBind.DataBound) DataBind.Write(value ?? string.Empty);
                else OwnValue = value ?? string.Empty;
            }
        }
    }

    /// <summary>Where the value of a typed object lives: an item, or a cell of a matrix.</summary>
    internal interface ISlot
    {
        string Get();
        void Set(string value);
        DataBind DataBind { get; }
        ValidValues ValidValues { get; }
    }

    internal sealed class ItemSlot : ISlot
    {
        private readonly Item _item;
        private ValidValues _validValues;
        internal ItemSlot(Item item) { _item = item; }
        public string Get() => _item.Value;
        public void Set(string value) => _item.Value = value;
        public DataBind DataBind => _item.DataBind;
        public ValidValues ValidValues => _validValues ?? (_validValues = new ValidValues());
    }

    /// <summary>Base of the typed objects: the item they belong to and where their value lives.</summary>
    public abstract class ItemSpecific
    {
        internal readonly ISlot Slot;

        internal ItemSpecific(Item item, ISlot slot = null)
        {
            Item = item;
            Slot = slot ?? new ItemSlot(item);
        }

        public Item Item { get; }
    }

    public class EditText : ItemSpecific
    {
        internal EditText(Item item, ISlot slot = null) : base(item, slot) { }

        public string Value { get => Slot.Get(); set => Slot.Set(value); }
        public string String { get => Slot.Get(); set => Slot.Set(value); }
        public DataBind DataBind => Slot.DataBind;
        public string ChooseFromListUID { get; set; } = string.Empty;
        public string ChooseFromListAlias { get; set; } = string.Empty;
        public bool IsPassword { get; set; }
        public bool SuppressZeros { get; set; }
        public int TabOrder { get; set; }
        public BoScrollBars ScrollBars { get; set; }

        /// <summary>Whether the item has the focus; setting it true moves the focus here.</summary>
        public bool Active
        {
            get => Item.Form.ActiveItem == Item.UniqueID;
            set { if (value) Item.Form.ActiveItem = Item.UniqueID; }
        }
    }

    public class StaticText : ItemSpecific
    {
        internal StaticText(Item item) : base(item) { }

        public string Caption { get => Item.Caption; set => Item.Caption = value ?? string.Empty; }
    }

    public class Button : ItemSpecific
    {
        internal Button(Item item) : base(item) { }

        public string Caption { get => Item.Caption; set => Item.Caption = value ?? string.Empty; }
        public BoButtonTypes Type { get; set; }
        public string Image { get; set; } = string.Empty;
        public string ChooseFromListUID { get; set; } = string.Empty;
    }

    public class ComboBox : ItemSpecific
    {
        internal ComboBox(Item item, ISlot slot = null) : base(item, slot) { }

        public ValidValues ValidValues => Slot.ValidValues;
        public DataBind DataBind => Slot.DataBind;
        public BoExpandType ExpandType { get; set; } = BoExpandType.et_ValueOnly;
        public string Value => Slot.Get();
        public int TabOrder { get; set; }

        /// <summary>The chosen valid value, or null when the value is none of them.</summary>
        public ValidValue Selected => ValidValues.Find(Slot.Get());

        /// <summary>Chooses a value as the client does when the add-on selects it: the combo select event follows.</summary>
        public void Select(object Index, BoSearchKey SearchKey = BoSearchKey.psk_ByValue)
        {
            if (SearchKey != BoSearchKey.psk_Index) Index = Convert.ToString(Index, System.Globalization.CultureInfo.InvariantCulture);
            // A combo of a client form takes the values this stand-in does not know, as the user's select does.
            if (SearchKey == BoSearchKey.psk_ByValue && Item.Form.IsSystem && ValidValues.Find((string)Index) == null) ValidValues.Add((string)Index, (string)Index);
            SetSelected(ValidValues.Item(Index, SearchKey).Value);
            Item.Form.Application.RaiseItem(Item.Form, new ItemEvent { EventType = BoEventTypes.et_COMBO_SELECT, ActionSuccess = true, ItemUID = Item.UniqueID, ItemChanged = true });
        }

        internal void SetSelected(string value) => Slot.Set(value);
    }

    public class ButtonCombo : ComboBox
    {
        internal ButtonCombo(Item item) : base(item) { }

        public string Caption { get => Item.Caption; set => Item.Caption = value ?? string.Empty; }
    }

    public class CheckBox : ItemSpecific
    {
        internal CheckBox(Item item, ISlot slot = null) : base(item, slot) { }

        public string Caption { get => Item.Caption; set => Item.Caption = value ?? string.Empty; }
        public string ValOn { get; set; } = "Y";
        public string ValOff { get; set; } = "N";
        public DataBind DataBind => Slot.DataBind;

        public bool Checked
        {
            get => Slot.Get() == ValOn;
            set => Slot.Set(value ? ValOn : ValOff);
        }
    }

    /// <summary>Option buttons and folders: one of a group is selected.</summary>
    public abstract class GroupedItem : ItemSpecific
    {
        private List<Item> _group;
        private bool _selected;

        internal GroupedItem(Item item) : base(item) { }

        public string Caption { get => Item.Caption; set => Item.Caption = value ?? string.Empty; }
        public string ValOn { get; set; } = string.Empty;
        public string ValOff { get; set; } = string.Empty;
        public DataBind DataBind => Slot.DataBind;

        public bool Selected => Slot.DataBind.DataBound && ValOn.Length > 0 ? Slot.Get() == ValOn : _selected;

        internal List<Item> Group => _group ?? (_group = new List<Item> { Item });

        /// <summary>Puts this item in the group of the other item.</summary>
        public void GroupWith(string ItemUID)
        {
            var other = (GroupedItem)Item.Form.Items.Item(ItemUID).Specific;
            foreach (var member in Group.Where(m => !other.Group.Contains(m)).ToList())
            {
                other.Group.Add(member);
                ((GroupedItem)member.Specific)._group = other.Group;
            }
        }

        /// <summary>Selects this item and clears the others of its group.</summary>
        public void Select()
        {
            foreach (var member in Group) ((GroupedItem)member.Specific)._selected = member == Item;
            if (Slot.DataBind.DataBound) Slot.Set(ValOn);
        }
    }

    public class OptionBtn : GroupedItem
    {
        internal OptionBtn(Item item) : base(item) { }
    }

    public class Folder : GroupedItem
    {
        internal Folder(Item item) : base(item) { }

        /// <summary>The pane this folder shows.</summary>
        public int Pane { get; set; }
    }

    public class PictureBox : ItemSpecific
    {
        internal PictureBox(Item item) : base(item) { }

        public string Picture { get => Slot.Get(); set => Slot.Set(value); }
        public DataBind DataBind => Slot.DataBind;
    }

    public class LinkedButton : ItemSpecific
    {
        internal LinkedButton(Item item, ISlot slot = null) : base(item, slot) { }

        public BoLinkedObject LinkedObject { get; set; } = BoLinkedObject.lf_None;
        public string LinkedObjectType { get; set; } = string.Empty;
        public string LinkedFormXmlPath { get; set; } = string.Empty;
    }

    public class Rectangle : ItemSpecific
    {
        internal Rectangle(Item item) : base(item) { }
    }

    public class ActiveX : ItemSpecific
    {
        internal ActiveX(Item item) : base(item) { }

        public string ClassID { get; set; } = string.Empty;
        public object Object { get; set; }
    }

    public class WebBrowser : ItemSpecific
    {
        internal WebBrowser(Item item) : base(item) { }

        public string Url { get; set; } = string.Empty;
    }

    public class ValidValues : IEnumerable
    {
        private readonly List<ValidValue> _values = new List<ValidValue>();

        public int Count => _values.Count;

        public ValidValue Add(string Value, string Description)
        {
            if (Find(Value) != null) throw Errors.Com("Valid values - Already exists (" + Value + ")");
            var validValue = new ValidValue(Value ?? string.Empty, Description ?? string.Empty);
            _values.Add(validValue);
            return validValue;
        }

        [System.Runtime.CompilerServices.IndexerName("ByIndex")]
        public ValidValue this[int index] => Item(index, BoSearchKey.psk_Index);
        [System.Runtime.CompilerServices.IndexerName("ByIndex")]
        public ValidValue this[string value] => Item(value);

        public ValidValue Item(object Index, BoSearchKey SearchKey = BoSearchKey.psk_ByValue)
        {
            ValidValue found;
            if (SearchKey == BoSearchKey.psk_Index || Index is int || Index is short)
            {
                var i = Convert.ToInt32(Index);
                found = i >= 0 && i < _values.Count ? _values[i] : null;
            }
            else if (SearchKey == BoSearchKey.psk_ByDescription)
                found = _values.FirstOrDefault(v => v.Description == Convert.ToString(Index));
            else
                found = Find(Convert.ToString(Index));
            return found ?? throw Errors.Com("Valid values - Invalid value (" + Index + ")");
        }

        public void Remove(object Index, BoSearchKey SearchKey = BoSearchKey.psk_ByValue)
        {
            _values.Remove(Item(Index, SearchKey));
        }

        internal ValidValue Find(string value) => _values.FirstOrDefault(v => v.Value == (value ?? string.Empty));

        internal void Clear() => _values.Clear();

        public IEnumerator GetEnumerator() => _values.GetEnumerator();
    }

    public class ValidValue
    {
        internal ValidValue(string value, string description)
        {
            Value = value;
            Description = description;
        }

        public string Value { get; }
        public string Description { get; }
    }
}
