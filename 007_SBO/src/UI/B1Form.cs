using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using SAPbouiCOM;
using SBO.UI.FormItemCollections;
using SBO.UI.FormItems;

namespace SBO.UI
{
    /// <summary>
    /// Wraps a client form: creates add-on forms in code or from cached XML, finds open forms, and
    /// gives typed access to the form's items and data sources through its collections.
    /// </summary>
    public partial class B1Form
    {
        private SAPbouiCOM.Form _innerForm;
        private string _typeEx;
        private int _freezeCount;
        /// <summary>
        /// A form created hidden is shown when its design is done: at the UnFreeze that ends the
        /// last freeze.
        /// </summary>
        private bool _showOnUnfreeze;

        /// <summary>
        /// For subclasses that create or attach the inner form themselves (see CreateInnerForm).
        /// </summary>
        protected B1Form()
        {
        }

        /// <summary>
        /// Wraps a form that is already open (a client form or one of the add-on's).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Form(SAPbouiCOM.Form form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            _innerForm = form;
            _typeEx = form.TypeEx;
            SetupFormItemCollections();
        }

        /// <summary>
        /// Creates a new add-on form with a generated unique id. A hidden form (visible false) is
        /// shown by the UnFreeze that ends its design.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Form(string title, string formType, BoFormBorderStyle borderStyle = BoFormBorderStyle.fbs_Fixed, int width = 400, int height = 300,
            bool visible = false, string udoType = null)
            : this(null, title, formType, borderStyle, width, height, visible, udoType)
        {
        }

        /// <summary>
        /// Creates a new add-on form that edits the user-defined object (udoType): the client
        /// gives it the data sources of the object's tables and saves its records; the form gets
        /// the OK and Cancel buttons.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Form(string title, string formType, BoFormBorderStyle borderStyle, int width, int height, string udoType, bool visible = false)
            : this(null, title, formType, borderStyle, width, height, visible, udoType)
        {
        }

        /// <summary>
        /// Creates a new add-on form with the given unique id (an empty id generates one).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Form(string uniqueId, string title, string formType, BoFormBorderStyle borderStyle, int width, int height, bool visible = false, string udoType = null)
        {
            _typeEx = formType;
            CreateInnerForm(string.IsNullOrEmpty(uniqueId) ? GenerateUniqueFormUid() : uniqueId, title, width, height, formType, borderStyle, udoType, visible);
            SetupFormItemCollections();
            // A form of an object has the client's OK (add, update, find) and Cancel buttons.
            if (!string.IsNullOrEmpty(udoType))
            {
                Buttons.AddOk();
                Buttons.AddCancel();
            }
        }

        #region Inner form

        public SAPbouiCOM.Form InnerForm
        {
            get { return _innerForm; }
            protected set
            {
                _innerForm = value;
                if (value != null)
                    _typeEx = value.TypeEx;
            }
        }

        /// <summary>
        /// Creates the client form behind this wrapper. A udoType makes the form edit that
        /// business object; a hidden form is shown at the end of its design (UnFreeze).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CreateInnerForm(string uniqueId, string title, int width, int height, string formType, BoFormBorderStyle borderStyle, string udoType, bool visible)
        {
            var creationParams = (FormCreationParams)Connection.SboApplication.CreateObject(BoCreatableObjectType.cot_FormCreationParams);
            creationParams.UniqueID = uniqueId;
            creationParams.FormType = formType;
            creationParams.BorderStyle = borderStyle;
            if (!string.IsNullOrEmpty(udoType))
                creationParams.ObjectType = udoType;
            var form = Connection.SboApplication.Forms.AddEx(creationParams);
            form.Title = title ?? string.Empty;
            form.Width = width;
            form.Height = height;
            // The client area is the form less its frame and title bar.
            form.ClientWidth = Math.Max(0, width - 16);
            form.ClientHeight = Math.Max(0, height - 38);
            _typeEx = formType;
            _innerForm = form;
            if (visible)
                form.Visible = true;
            else
                _showOnUnfreeze = true;
        }

        /// <summary>
        /// A form uid not used by any open form: the form type's letters and a running number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GenerateUniqueFormUid()
        {
            return GenerateUniqueFormUid(TypeEx);
        }

        internal static string GenerateUniqueFormUid(string formType)
        {
            var prefix = new string((formType ?? "F").Where(char.IsLetterOrDigit).ToArray());
            if (prefix.Length > 12)
                prefix = prefix.Substring(prefix.Length - 12);
            var counter = 1;
            string uid;
            do
            {
                uid = prefix + "_" + counter.ToString(CultureInfo.InvariantCulture);
                counter++;
            } while (IsUidInUse(uid));
            return uid;
        }

        private static bool IsUidInUse(string uid)
        {
            return Connection.SboApplication.Forms.Cast<SAPbouiCOM.Form>().Any(f => string.Equals(f.UniqueID, uid, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Builds the typed item collections over the inner form; run again after the inner form
        /// is replaced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal void SetupFormItemCollections()
        {
            Items = new ItemCollection(this);
            EditTexts = new EditTextCollection(this);
            StaticTexts = new StaticTextCollection(this);
            Buttons = new ButtonCollection(this);
            ButtonComboboxes = new ButtonComboboxCollection(this);
            CheckBoxes = new CheckBoxCollection(this);
            ComboBoxes = new ComboBoxCollection(this);
            OptionBtns = new OptionBtnCollection(this);
            Folders = new FolderCollection(this);
            Matrixes = new MatrixCollection(this);
            Grids = new GridCollection(this);
            Rectangles = new RectangleCollection(this);
            PictureBoxes = new PictureBoxCollection(this);
            LinkedButtons = new LinkedButtonCollection(this);
            UserDatasources = new UserDatasourceCollection(this);
            DBDatasources = new DBDatasourceCollection(this);
            DataTables = new DataTableCollection(this);
            ChooseFromLists = new B1ChooseFromListCollection(this);
        }

        /// <summary>
        /// Called when a form is built from code instead of cached XML; logs it when extended
        /// logging is on, as building is the slow path.
        /// </summary>
        protected void BeginDesignNotification()
        {
            Logging.Log.WriteExtendedDefaultLogEntry("Designing form " + TypeEx + " from code", Logging.ExtendedLogCategory.Startup);
        }

        #endregion

        #region Collections

        public ItemCollection Items { get; private set; }
        public EditTextCollection EditTexts { get; private set; }
        public StaticTextCollection StaticTexts { get; private set; }
        public ButtonCollection Buttons { get; private set; }
        public ButtonComboboxCollection ButtonComboboxes { get; private set; }
        public CheckBoxCollection CheckBoxes { get; private set; }
        public ComboBoxCollection ComboBoxes { get; private set; }
        public OptionBtnCollection OptionBtns { get; private set; }
        public FolderCollection Folders { get; private set; }
        public MatrixCollection Matrixes { get; private set; }
        public GridCollection Grids { get; private set; }
        public RectangleCollection Rectangles { get; private set; }
        public PictureBoxCollection PictureBoxes { get; private set; }
        public LinkedButtonCollection LinkedButtons { get; private set; }
        public UserDatasourceCollection UserDatasources { get; private set; }
        public DBDatasourceCollection DBDatasources { get; private set; }
        public DataTableCollection DataTables { get; private set; }
        public B1ChooseFromListCollection ChooseFromLists { get; private set; }

        #endregion

        #region Properties

        public string TypeEx
        {
            get { return _innerForm != null ? _innerForm.TypeEx : _typeEx; }
            protected set { _typeEx = value; }
        }

        public int Type { get { return _innerForm.Type; } }
        public int TypeCount { get { return _innerForm.TypeCount; } }
        public string UniqueID { get { return _innerForm.UniqueID; } }
        public string Title { get { return _innerForm.Title; } set { _innerForm.Title = value; } }
        public BoFormMode Mode { get { return _innerForm.Mode; } set { _innerForm.Mode = value; } }
        public int PaneLevel { get { return _innerForm.PaneLevel; } set { _innerForm.PaneLevel = value; } }
        public int Left { get { return _innerForm.Left; } set { _innerForm.Left = value; } }
        public int Top { get { return _innerForm.Top; } set { _innerForm.Top = value; } }
        public int Width { get { return _innerForm.Width; } set { _innerForm.Width = value; } }
        public int Height { get { return _innerForm.Height; } set { _innerForm.Height = value; } }
        public int ClientWidth { get { return _innerForm.ClientWidth; } set { _innerForm.ClientWidth = value; } }
        public int ClientHeight { get { return _innerForm.ClientHeight; } set { _innerForm.ClientHeight = value; } }
        public string DefButton { get { return _innerForm.DefButton; } set { _innerForm.DefButton = value; } }
        public string ActiveItem { get { return _innerForm.ActiveItem; } set { _innerForm.ActiveItem = value; } }
        public bool Visible { get { return _innerForm.Visible; } set { _innerForm.Visible = value; } }
        public bool Modal { get { return _innerForm.Modal; } }
        public bool Selected { get { return _innerForm.Selected; } }
        public bool IsSystem { get { return _innerForm.IsSystem; } }
        public bool AutoManaged { get { return _innerForm.AutoManaged; } set { _innerForm.AutoManaged = value; } }
        public int SupportedModes { get { return _innerForm.SupportedModes; } set { _innerForm.SupportedModes = value; } }
        public BoFormStateEnum State { get { return _innerForm.State; } set { _innerForm.State = value; } }
        public BoFormBorderStyle BorderStyle { get { return _innerForm.BorderStyle; } }
        public string BrowseBy { get { return _innerForm.DataBrowser.BrowseBy; } set { _innerForm.DataBrowser.BrowseBy = value; } }

        public SAPbouiCOM.DataBrowser DataBrowser { get { return _innerForm.DataBrowser; } }
        public BusinessObject BusinessObject { get { return _innerForm.BusinessObject; } }
        public FormSettings Settings { get { return _innerForm.Settings; } }
        public string UdfFormUid { get { return _innerForm.UDFFormUID; } }

        /// <summary>
        /// Whether the form is a widget of the client's cockpit (a borderless form).
        /// </summary>
        public bool IsWidgetForm { get { return _innerForm.BorderStyle == BoFormBorderStyle.fbs_None; } }

        #endregion

        #region Freeze

        /// <summary>
        /// Stops redrawing until the matching UnFreeze; the returned object unfreezes when
        /// disposed, so it can be used in a using block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDisposable Freeze()
        {
            _freezeCount++;
            _innerForm.Freeze(true);
            return new FreezeScope(this);
        }

        /// <summary>
        /// Ends one Freeze. When the last freeze ends, a form created hidden is shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnFreeze()
        {
            if (_freezeCount > 0)
                _freezeCount--;
            _innerForm.Freeze(false);
            if (_freezeCount == 0 && _showOnUnfreeze && IsOpen)
            {
                _showOnUnfreeze = false;
                _innerForm.Visible = true;
            }
        }

        private bool IsOpen
        {
            get { return IsUidInUse(_innerForm.UniqueID); }
        }

        private sealed class FreezeScope : IDisposable
        {
            private B1Form _form;

            internal FreezeScope(B1Form form)
            {
                _form = form;
            }

            public void Dispose()
            {
                if (_form == null)
                    return;
                var form = _form;
                _form = null;
                form.UnFreeze();
            }
        }

        #endregion

        #region Actions

        public void Close()
        {
            _innerForm.Close();
        }

        public void Select()
        {
            _innerForm.Select();
        }

        /// <summary>
        /// Redraws the form; a form created hidden and built without a freeze is shown here.
        /// </summary>
        public void Update()
        {
            _innerForm.Update();
            if (_freezeCount == 0 && _showOnUnfreeze && IsOpen)
            {
                _showOnUnfreeze = false;
                _innerForm.Visible = true;
            }
        }

        public void Refresh()
        {
            _innerForm.Refresh();
        }

        public void Resize(int width, int height)
        {
            _innerForm.Resize(width, height);
        }

        public void EnableMenu(string menuUid, bool enable)
        {
            _innerForm.EnableMenu(menuUid, enable);
        }

        public string GetAsXml()
        {
            return _innerForm.GetAsXML();
        }

        /// <summary>
        /// Puts the form in add mode (the client's data menu "Add").
        /// </summary>
        public void SwitchToAdd()
        {
            SwitchMode(BoFormMode.fm_ADD_MODE, B1MenuItem.Add);
        }

        /// <summary>
        /// Marks the form as changed, so OK becomes Update. Only a form in OK mode changes.
        /// </summary>
        public void SwitchToUpdate()
        {
            if (Mode == BoFormMode.fm_OK_MODE)
                Mode = BoFormMode.fm_UPDATE_MODE;
        }

        /// <summary>
        /// Puts the form in find mode (the client's data menu "Find").
        /// </summary>
        public void SwitchToFind()
        {
            SwitchMode(BoFormMode.fm_FIND_MODE, B1MenuItem.Find);
        }

        private void SwitchMode(BoFormMode mode, string menuUid)
        {
            if (Mode == mode)
                return;
            // The client's own menu runs its add/find handling; the mode is set if nothing did.
            if (Selected && Connection.SboApplication.Menus.Exists(menuUid))
                Connection.SboApplication.ActivateMenuItem(menuUid);
            if (Mode != mode)
                Mode = mode;
        }

        /// <summary>
        /// Lays the form out right to left, as Hebrew is read: every item is mirrored within the
        /// client width. Does nothing unless the client runs in Hebrew.
        /// </summary>
        public void AddSupportForHebrewLanguage()
        {
            if (Connection.SboApplication.Language != BoLanguages.ln_Hebrew)
                return;
            foreach (SAPbouiCOM.Item item in _innerForm.Items)
                item.Left = Math.Max(0, ClientWidth - item.Left - item.Width);
        }

        /// <summary>
        /// Adds the company database and the add-on's version to the title, as
        /// "Title - [Database] v1.2.3".
        /// </summary>
        public void AddEnviromentInformationToTitle()
        {
            var database = AddonLogic.Addon.CurrentDatabaseName;
            var version = AddonLogic.Addon.AddonData != null ? AddonLogic.Addon.AddonData.AssemblyVersion.ToString() : string.Empty;
            var suffix = string.Format(CultureInfo.InvariantCulture, " - [{0}] v{1}", database, version);
            if (!Title.EndsWith(suffix, StringComparison.Ordinal))
                Title += suffix;
        }

        #endregion

        #region Finding forms

        /// <summary>
        /// The form the user works in, or null when no form is open.
        /// </summary>
        public static B1Form ActiveForm
        {
            get
            {
                var form = Connection.SboApplication.Forms.ActiveForm;
                return form == null ? null : new B1Form(form);
            }
        }

        /// <summary>
        /// The open form with this unique id; throws when it is not open.
        /// </summary>
        public static B1Form GetForm(string uniqueId)
        {
            return new B1Form(Connection.SboApplication.Forms.Item(uniqueId));
        }

        /// <summary>
        /// The open form of a type with a type count (the how-many-th form of that type).
        /// </summary>
        public static B1Form GetForm(string formType, int typeCount)
        {
            return new B1Form(Connection.SboApplication.Forms.GetForm(formType, typeCount));
        }

        /// <summary>
        /// All open forms of a form type, oldest first.
        /// </summary>
        public static List<B1Form> GetFormsOfType(string formType)
        {
            return Connection.SboApplication.Forms.Cast<SAPbouiCOM.Form>()
                .Where(f => f.TypeEx == formType)
                .Select(f => new B1Form(f))
                .ToList();
        }

        public static bool IsFormOpen(string uniqueIdOrType)
        {
            return IsFormOpen(uniqueIdOrType, false);
        }

        public static bool IsFormOpen(string uniqueIdOrType, bool select)
        {
            B1Form form;
            return IsFormOpen(uniqueIdOrType, select, out form, 0);
        }

        /// <summary>
        /// Whether a form is open, found by unique id or else by form type (with a type count, the
        /// how-many-th form of the type; with 0, the newest). With select, the form found is
        /// brought to the front.
        /// </summary>
        public static bool IsFormOpen(string uniqueIdOrType, bool select, out B1Form form, int typeCount = 0)
        {
            form = null;
            if (string.IsNullOrEmpty(uniqueIdOrType))
                return false;
            var forms = Connection.SboApplication.Forms.Cast<SAPbouiCOM.Form>().ToList();
            var found = forms.FirstOrDefault(f => string.Equals(f.UniqueID, uniqueIdOrType, StringComparison.OrdinalIgnoreCase))
                        ?? forms.LastOrDefault(f => f.TypeEx == uniqueIdOrType && (typeCount == 0 || f.TypeCount == typeCount));
            if (found == null)
                return false;
            form = new B1Form(found);
            if (select)
                found.Select();
            return true;
        }

        /// <summary>
        /// Whether a form type is one of the client's own (a number) rather than an add-on's; a
        /// UDO form ("UDO_F_...") counts as the add-on's. With a form given, its IsSystem decides.
        /// </summary>
        public static bool IsSystemForm(string formTypeEx, B1Form form = null)
        {
            if (form != null && form.InnerForm != null)
                return form.IsSystem;
            int number;
            return int.TryParse(formTypeEx, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
        }

        #endregion

        public override string ToString()
        {
            return _innerForm == null ? TypeEx : string.Format(CultureInfo.InvariantCulture, "{0} ({1})", _innerForm.UniqueID, TypeEx);
        }
    }
}
