// Stand-in for the client's UI API (SAPbouiCOM): the open forms, a form and what hangs off it
// (settings, business object, choose-from-lists) and the creation parameters for forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SAPbouiCOM
{
    /// <summary>
    /// Imitates the client's form API: creation parameters, the open forms, each form with its
    /// settings, business object and choose-from-lists. Forms.Add builds a form from XML when
    /// XmlData is set; otherwise it creates one directly, generating an "F_n" UID when none is
    /// given and giving it the lowest type count not yet used by its type. Setting a form's Mode
    /// re-applies the auto-managed enabled and visible states of its items. A choose-from-list
    /// keeps a private copy of its conditions on both get and set.
    /// </summary>
    public class FormCreationParams
    {
        public string UniqueID { get; set; } = string.Empty;
        public string FormType { get; set; } = string.Empty;
        public BoFormBorderStyle BorderStyle { get; set; } = BoFormBorderStyle.fbs_Fixed;
        /// <summary>The form as XML (the shape of a batch's form element); when set it defines the form.</summary>
        public string XmlData { get; set; } = string.Empty;
        /// <summary>The business object (UDO) the form edits.</summary>
        public string ObjectType { get; set; } = string.Empty;
    }

    /// <summary>The open forms, oldest first.</summary>
    public class Forms : IEnumerable
    {
        private readonly Application _application;
        internal readonly Keyed<Form> List = new Keyed<Form>(f => f.UniqueID, "Form");
        private int _next;

        internal Forms(Application application) { _application = application; }

        public int Count => List.Count;

        /// <summary>The form the user works in (the last one shown or selected), or null when none is open.</summary>
        public Form ActiveForm => _application.ActiveForm;

        public Form Add(FormCreationParams creationPackage)
        {
            if (!string.IsNullOrEmpty(creationPackage.XmlData))
            {
                var uid = FormXml.Load(_application, creationPackage.XmlData, creationPackage.UniqueID, creationPackage.FormType);
                return Item(uid);
            }
            var form = Create(creationPackage.UniqueID, creationPackage.FormType, false);
            form.BorderStyle = creationPackage.BorderStyle;
            form.BusinessObject.Type = creationPackage.ObjectType ?? string.Empty;
            UdoForms.AddDataSources(_application, form);
            return form;
        }

        public Form AddEx(FormCreationParams creationPackage) => Add(creationPackage);

        public Form Item(object Index)
        {
            try
            {
                return List.Get(Index);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                throw Errors.Com("Form - Invalid Form (" + Index + ")");
            }
        }

        /// <summary>The form of a type with a type count (the how-many-th open form of that type).</summary>
        public Form GetForm(object Type, int TypeCount)
        {
            var type = Convert.ToString(Type, CultureInfo.InvariantCulture);
            return List.FirstOrDefault(f => f.TypeEx == type && f.TypeCount == TypeCount) ?? throw Errors.Com("Form - Invalid Form (" + type + ", " + TypeCount + ")");
        }

        public Form GetFormByTypeAndCount(int Type, int TypeCount) => GetForm(Type, TypeCount);

        public IEnumerator GetEnumerator() => List.ToList().GetEnumerator();

        internal Form Create(string uid, string type, bool system)
        {
            if (string.IsNullOrEmpty(uid))
            {
                do uid = "F_" + (++_next).ToString(CultureInfo.InvariantCulture);
                while (List.Find(uid) != null);
            }
            if (List.Find(uid) != null) throw Errors.Com("Form - Already exists (" + uid + ")");
            var count = 1;
            while (List.Any(f => f.TypeEx == type && f.TypeCount == count)) count++;
            return List.Add(new Form(_application, uid, type ?? string.Empty, count, system));
        }

        /// <summary>The form named by a UID, or else the newest form of that type.</summary>
        internal Form Find(string uidOrType)
        {
            return List.Find(uidOrType) ?? List.LastOrDefault(f => f.TypeEx == uidOrType);
        }
    }

    public class Form
    {
        private BoFormMode _mode = BoFormMode.fm_OK_MODE;
        private bool _visible;
        private int _freeze;
        private readonly Dictionary<string, bool> _menus = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        internal Form(Application application, string uid, string type, int typeCount, bool system)
        {
            Application = application;
            UniqueID = uid;
            TypeEx = type;
            TypeCount = typeCount;
            IsSystem = system;
            AutoManaged = system;
            Items = new Items(this);
            DataSources = new DataSources(this);
            ChooseFromLists = new ChooseFromListCollection(this);
            Menu = new Menus(application, null, this);
            var info = ClientObjects.ForForm(type);
            Title = info?.Title ?? string.Empty;
            BusinessObject = new BusinessObject { Type = info?.ObjectType ?? string.Empty };
        }

        internal Application Application { get; }
        internal bool Closed, Closing;

        public string UniqueID { get; }
        public string TypeEx { get; }
        /// <summary>The form type as a number (-1 when the type is not a number).</summary>
        public int Type => int.TryParse(TypeEx, NumberStyles.Integer, CultureInfo.InvariantCulture, out var t) ? t : -1;
        public int TypeCount { get; }
        public bool IsSystem { get; }
        public string Title { get; set; }
        public BoFormBorderStyle BorderStyle { get; internal set; } = BoFormBorderStyle.fbs_Fixed;
        public bool Modal => BorderStyle == BoFormBorderStyle.fbs_Modal;
        public int PaneLevel { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; } = 400;
        public int Height { get; set; } = 300;
        public int ClientWidth { get; set; } = 390;
        public int ClientHeight { get; set; } = 270;
        public string DefButton { get; set; } = string.Empty;
        public string ActiveItem { get; set; } = string.Empty;
        /// <summary>The modes the form supports, a <see cref="BoAutoFormMode"/> bit set (-1 all).</summary>
        public int SupportedModes { get; set; } = -1;
        public bool AutoManaged { get; set; }
        public BoFormStateEnum State { get; set; } = BoFormStateEnum.fs_Restore;
        /// <summary>
        /// Always empty in this stub; in the client it gives the UID of the form's user-defined
        /// fields form.
        /// </summary>
        public string UDFFormUID => string.Empty;
        public Items Items { get; }
        public DataSources DataSources { get; }
        public ChooseFromListCollection ChooseFromLists { get; }
        /// <summary>The form's own menu (its right-click menu entries).</summary>
        public Menus Menu { get; }
        public FormSettings Settings { get; } = new FormSettings();
        /// <summary>Record browsing: the item whose (DB-bound) value is the key the data menu's record navigation goes by.</summary>
        public DataBrowser DataBrowser { get; } = new DataBrowser();
        public BusinessObject BusinessObject { get; }
        public bool Frozen => _freeze > 0;
        public bool Selected => Application.ActiveForm == this;

        public BoFormMode Mode
        {
            get => _mode;
            set
            {
                _mode = value;
                ApplyAutoManaged();
            }
        }

        /// <summary>Showing the form for the first time makes it the active form.</summary>
        public bool Visible
        {
            get => _visible;
            set
            {
                if (value == _visible) return;
                _visible = value;
                if (value) Application.Shown(this);
            }
        }

        public void Freeze(bool newVal)
        {
            _freeze = newVal ? _freeze + 1 : Math.Max(0, _freeze - 1);
        }

        /// <summary>
        /// Does nothing in this stub, whereas in the client it redraws the form.
        /// </summary>
        public void Update() { }

        public void Refresh() { }

        public void Select() => Application.Activate(this);

        /// <summary>Closes the form as the client does, with its close and unload events.</summary>
        public void Close() => Application.User.CloseForm(this);

        public void Resize(int lWidth, int lHeight)
        {
            Width += lWidth;
            Height += lHeight;
            ClientWidth += lWidth;
            ClientHeight += lHeight;
        }

        public void EnableMenu(string MenuUID, bool EnableFlag) => _menus[MenuUID] = EnableFlag;

        internal bool IsMenuEnabled(string menuUid) => !_menus.TryGetValue(menuUid, out var enabled) || enabled;

        public string GetAsXML() => FormXml.Write(this);

        /// <summary>Applies the auto-managed attributes of the items for the current mode.</summary>
        internal void ApplyAutoManaged()
        {
            if (!AutoManaged) return;
            var bit = ModeBit(_mode);
            foreach (Item item in Items)
                foreach (var attribute in item.AutoManagedOff)
                {
                    var on = (attribute.Value & bit) == 0;
                    if (attribute.Key == BoAutoManagedAttr.ama_Editable) item.Enabled = on;
                    else item.Visible = on;
                }
        }

        internal static int ModeBit(BoFormMode mode)
        {
            switch (mode)
            {
                case BoFormMode.fm_ADD_MODE: return (int)BoAutoFormMode.afm_Add;
                case BoFormMode.fm_FIND_MODE: return (int)BoAutoFormMode.afm_Find;
                case BoFormMode.fm_VIEW_MODE: return (int)BoAutoFormMode.afm_View;
                default: return (int)BoAutoFormMode.afm_Ok;
            }
        }
    }

    public class DataBrowser
    {
        public string BrowseBy { get; set; } = string.Empty;
    }

    public class FormSettings
    {
        public bool Enabled { get; set; } = true;
        public string MatrixUID { get; set; } = string.Empty;
    }

    /// <summary>The business object a form edits: its object type and the key of the record shown.</summary>
    public class BusinessObject
    {
        public string Type { get; internal set; } = string.Empty;
        public string Key { get; internal set; } = string.Empty;
    }

    public class ChooseFromListCreationParams
    {
        public string UniqueID { get; set; } = string.Empty;
        public string ObjectType { get; set; } = string.Empty;
        public bool MultiSelection { get; set; }
    }

    public class ChooseFromListCollection : IEnumerable
    {
        private readonly Form _form;
        internal readonly Keyed<ChooseFromList> List = new Keyed<ChooseFromList>(c => c.UniqueID, "ChooseFromList");

        internal ChooseFromListCollection(Form form) { _form = form; }

        public int Count => List.Count;

        public ChooseFromList Add(ChooseFromListCreationParams CreationParams)
        {
            return List.Add(new ChooseFromList(CreationParams.UniqueID, CreationParams.ObjectType, CreationParams.MultiSelection, _form.IsSystem));
        }

        public ChooseFromList Item(object Index) => List.Get(Index);

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    /// <summary>A list the user picks records of an object type from.</summary>
    public class ChooseFromList
    {
        private Conditions _conditions = new Conditions();

        internal ChooseFromList(string uid, string objectType, bool multiSelection, bool isSystem)
        {
            UniqueID = uid;
            ObjectType = objectType ?? string.Empty;
            MultiSelection = multiSelection;
            IsSystem = isSystem;
        }

        public string UniqueID { get; }
        public string ObjectType { get; }
        public bool MultiSelection { get; }
        public bool IsSystem { get; }

        /// <summary>A copy of the conditions; change them with SetConditions.</summary>
        public Conditions GetConditions() => Copy(_conditions);

        public void SetConditions(Conditions Conditions) => _conditions = Copy(Conditions ?? new Conditions());

        internal Conditions Current => _conditions;

        private static Conditions Copy(Conditions source)
        {
            var copy = new Conditions();
            foreach (Condition c in source)
            {
                var n = copy.Add();
                n.Alias = c.Alias;
                n.Operation = c.Operation;
                n.CondVal = c.CondVal;
                n.CondEndVal = c.CondEndVal;
                n.Relationship = c.Relationship;
                n.BracketOpenNum = c.BracketOpenNum;
                n.BracketCloseNum = c.BracketCloseNum;
            }
            return copy;
        }
    }
}
