// Stand-in for the client's UI API (SAPbouiCOM): the connection (SboGuiApi) and the client
// application: its forms, menus, status bar, message boxes, event filter, XML batches and the
// events it raises to the add-on. The client's user is played by UserActions (see Perform).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    /// <summary>Connects to the client; the connection string is the one the client hands the add-on.</summary>
    public class SboGuiApi
    {
        private string _connectionString;
        private Application _application;

        public void Connect(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString)) throw Errors.Com("Connection - The connection string is empty");
            _connectionString = connectionString;
        }

        /// <summary>The client application. Called on the add-on's main thread, it starts the user's actions (see Application).</summary>
        public Application GetApplication(int ConnectionNumber = -1)
        {
            if (_connectionString == null) throw Errors.Com("Connection - Not connected");
            return _application ?? (_application = new Application(_connectionString));
        }
    }

    /// <summary>
    /// The client. Forms, menus and data live in memory (data sources read the company database).
    /// The user's actions come one a line from the file named by B1_SCRIPT or from standard input;
    /// a WinForms timer applies one action a tick once the add-on's message loop runs (see
    /// <see cref="Perform"/>). What a user would see is printed to standard output.
    /// </summary>
    public class Application
    {
        private EventFilters _filter;
        private readonly List<Form> _zOrder = new List<Form>();
        private List<string> _lastBatchErrors = new List<string>();
        private SAPbobsCOM.Company _session;
        private bool _inStatusEvent;

        internal Application(string connectionString)
        {
            ConnectionString = connectionString;
            Forms = new Forms(this);
            Menus = new Menus(this, null, null);
            StatusBar = new StatusBar(this);
            Company = new Company(this);
            ResourceData = new ResourceData(this);
            User = new UserActions(this);
            AppId = Environment.TickCount & 0xFFFF;
            ClientMenus.Seed(Menus);
            Forms.Create(null, "169", true).Visible = true; // the main menu, open as long as the client runs: the active form when no other is
            User.StartScript();
        }

        internal string ConnectionString { get; }
        internal UserActions User { get; }

        /// <summary>The client's own DI session (the company data sources and data tables read from).</summary>
        internal SAPbobsCOM.Company Session => _session ?? (_session = CompanyDb.Connect(null));

        public Forms Forms { get; }
        public Menus Menus { get; }
        public StatusBar StatusBar { get; }
        public Company Company { get; }
        public ResourceData ResourceData { get; }
        public Desktop Desktop { get; } = new Desktop();
        public BoLanguages Language { get; set; } = BoLanguages.ln_English;
        public int AppId { get; }
        public BoClientType ClientType => BoClientType.ct_Desktop;
        public bool MetadataAutoRefresh { get; set; } = true;

        public event ItemEventHandler ItemEvent;
        public event MenuEventHandler MenuEvent;
        public event RightClickEventHandler RightClickEvent;
        public event FormDataEventHandler FormDataEvent;
        public event PrintEventHandler PrintEvent;
        public event ReportDataEventHandler ReportDataEvent;
        public event ProgressBarEventHandler ProgressBarEvent;
        public event StatusBarEventHandler StatusBarEvent;
        public event WidgetEventHandler WidgetEvent;
        public event AppEventHandler AppEvent;

        /// <summary>Applies one user action line (see UserActions) at once, raising the client's events.</summary>
        public void Perform(string action) => User.Perform(action);

        /// <summary>Makes the client pass only these events (and form types) to the add-on.</summary>
        public void SetFilter(EventFilters oFilters = null) => _filter = oFilters?.Copy();

        public EventFilters GetFilter() => _filter?.Copy() ?? new EventFilters();

        public object CreateObject(BoCreatableObjectType Type)
        {
            switch (Type)
            {
                case BoCreatableObjectType.cot_FormCreationParams: return new FormCreationParams();
                case BoCreatableObjectType.cot_MenuCreationParams: return new MenuCreationParams();
                case BoCreatableObjectType.cot_ChooseFromListCreationParams: return new ChooseFromListCreationParams();
                default: throw Errors.Com("Application - Cannot create " + Type);
            }
        }

        /// <summary>
        /// Shows a message box: printed as "[messagebox] text -> button", answered with the button the user chose beforehand (action answer), else the default button.
        /// While it is shown it is a client form of type "0" (buttons 1-3, DefButton the default one) that gets the user's next actions on form "0" (e.g. keys).
        /// </summary>
        public int MessageBox(string Text, int DefaultBtn = 1, string Btn1Caption = "Ok", string Btn2Caption = "", string Btn3Caption = "")
        {
            var captions = new[] { string.IsNullOrEmpty(Btn1Caption) ? "Ok" : Btn1Caption, Btn2Caption, Btn3Caption };
            var box = Forms.Create(null, "0", true);
            try
            {
                for (var b = 1; b <= 3; b++)
                    if (!string.IsNullOrEmpty(captions[b - 1])) box.Items.Add(b.ToString(System.Globalization.CultureInfo.InvariantCulture), BoFormItemTypes.it_BUTTON).Caption = captions[b - 1];
                box.DefButton = DefaultBtn.ToString(System.Globalization.CultureInfo.InvariantCulture);
                User.OnMessageBox();
                int.TryParse(box.DefButton, out DefaultBtn);
            }
            finally
            {
                Removed(box);
            }
            if (NextAnswer > 0) DefaultBtn = NextAnswer;
            NextAnswer = 0;
            var answer = DefaultBtn >= 1 && DefaultBtn <= 3 && !string.IsNullOrEmpty(captions[DefaultBtn - 1]) ? DefaultBtn : 1;
            Say("[messagebox] " + Text + " -> " + captions[answer - 1].Replace("&", string.Empty));
            return answer;
        }

        public void SetStatusBarMessage(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, bool IsError = true)
        {
            ShowStatus(Text, IsError ? BoStatusBarMessageType.smt_Error : BoStatusBarMessageType.smt_Warning);
        }

        /// <summary>Adds and updates forms from XML (see FormXml); errors are kept for GetLastBatchResults.</summary>
        public void LoadBatchActions(ref string Str)
        {
            var errors = new List<string>();
            FormXml.Batch(this, Str, null, errors);
            _lastBatchErrors = errors;
        }

        public string GetLastBatchResults()
        {
            var xml = new System.Text.StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-16\"?><result><errors>");
            foreach (var e in _lastBatchErrors) xml.AppendFormat("<error code=\"-7000\" descr=\"{0}\"/>", XmlText.Escape(e));
            return xml.Append("</errors></result>").ToString();
        }

        /// <summary>Chooses a menu entry as the user would.</summary>
        public void ActivateMenuItem(string MenuUID) => User.Menu(MenuUID);

        /// <summary>Opens the client's form of an object type (the code's object type number) at a key.</summary>
        public Form OpenForm(BoFormObjectEnum Type, string ObjectId, string ObjectKey)
        {
            var objectType = ((int)Type).ToString(System.Globalization.CultureInfo.InvariantCulture);
            var known = ClientObjects.ForObject(objectType);
            return User.Open(known?.FormType ?? objectType, ObjectKey);
        }

        // ----- the stand-in's own workings -----

        /// <summary>The active form: the last one shown or selected that is still open.</summary>
        internal Form ActiveForm => _zOrder.LastOrDefault(f => f.Visible);

        internal void Shown(Form form)
        {
            RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_FORM_VISIBLE, ActionSuccess = true });
            Activate(form);
        }

        internal void Activate(Form form)
        {
            if (form.Closed || ActiveForm == form) return;
            _zOrder.Remove(form);
            _zOrder.Add(form);
            if (form.Visible) RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_FORM_ACTIVATE, ActionSuccess = true });
        }

        internal void Removed(Form form)
        {
            form.Closed = true;
            _zOrder.Remove(form);
            Forms.List.Remove(form);
        }

        /// <summary>The button (1-3) that answers the next message box; 0 for its default.</summary>
        internal int NextAnswer { get; set; }

        internal void ShowStatus(string text, BoStatusBarMessageType type)
        {
            if (string.IsNullOrEmpty(text)) return;
            var kind = Enum.IsDefined(typeof(BoStatusBarMessageType), type) ? type.ToString().Substring(4).ToLowerInvariant() : "none";
            Say("[status:" + kind + "] " + text);
            if (_inStatusEvent) return;
            _inStatusEvent = true;
            try { Guard(() => StatusBarEvent?.Invoke(text, type)); }
            finally { _inStatusEvent = false; }
        }

        internal static void Say(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        private bool Passes(BoEventTypes type, Form form) => _filter == null || _filter.Passes(type, form?.TypeEx);

        /// <summary>Raises an item event on a form (filled in from the form); returns BubbleEvent.</summary>
        internal bool RaiseItem(Form form, ItemEvent pVal, BoFormMode? mode = null)
        {
            pVal.FormUID = form.UniqueID;
            pVal.FormTypeEx = form.TypeEx;
            pVal.FormType = form.Type;
            pVal.FormTypeCount = form.TypeCount;
            pVal.FormMode = (int)(mode ?? form.Mode);
            if (ItemEvent == null || !Passes(pVal.EventType, form)) return true;
            return Bubble(ItemEvent.GetInvocationList(), h =>
            {
                var e = pVal;
                ((ItemEventHandler)h)(form.UniqueID, ref e, out var bubble);
                return bubble;
            });
        }

        internal bool RaiseMenu(MenuEvent pVal)
        {
            if (MenuEvent == null || !Passes(BoEventTypes.et_MENU_CLICK, ActiveForm)) return true;
            return Bubble(MenuEvent.GetInvocationList(), h => { var e = pVal; ((MenuEventHandler)h)(ref e, out var b); return b; });
        }

        internal bool RaiseRightClick(Form form, ContextMenuInfo info)
        {
            info.FormUID = form.UniqueID;
            if (RightClickEvent == null || !Passes(BoEventTypes.et_RIGHT_CLICK, form)) return true;
            return Bubble(RightClickEvent.GetInvocationList(), h => { var e = info; ((RightClickEventHandler)h)(ref e, out var b); return b; });
        }

        internal bool RaiseFormData(Form form, BusinessObjectInfo info)
        {
            info.FormUID = form.UniqueID;
            info.FormTypeEx = form.TypeEx;
            info.Type = form.BusinessObject.Type;
            if (FormDataEvent == null || !Passes(info.EventType, form)) return true;
            return Bubble(FormDataEvent.GetInvocationList(), h => { var e = info; ((FormDataEventHandler)h)(ref e, out var b); return b; });
        }

        internal bool RaisePrint(Form form, PrintEventInfo info)
        {
            info.FormUID = form.UniqueID;
            if (PrintEvent == null || !Passes(info.EventType, form)) return true;
            return Bubble(PrintEvent.GetInvocationList(), h => { var e = info; ((PrintEventHandler)h)(ref e, out var b); return b; });
        }

        internal bool RaiseReportData(Form form, ReportDataInfo info)
        {
            info.FormUID = form.UniqueID;
            if (ReportDataEvent == null || !Passes(info.EventType, form)) return true;
            return Bubble(ReportDataEvent.GetInvocationList(), h => { var e = info; ((ReportDataEventHandler)h)(ref e, out var b); return b; });
        }

        internal bool RaiseProgressBar(ProgressBarEvent pVal)
        {
            if (ProgressBarEvent == null) return true;
            return Bubble(ProgressBarEvent.GetInvocationList(), h => { var e = pVal; ((ProgressBarEventHandler)h)(ref e, out var b); return b; });
        }

        internal bool RaiseWidget(WidgetData data)
        {
            if (WidgetEvent == null) return true;
            return Bubble(WidgetEvent.GetInvocationList(), h => { var e = data; ((WidgetEventHandler)h)(ref e, out var b); return b; });
        }

        internal void RaiseApp(BoAppEventTypes type)
        {
            if (AppEvent == null) return;
            foreach (var h in AppEvent.GetInvocationList()) Guard(() => ((AppEventHandler)h)(type));
        }

        /// <summary>Calls each handler; BubbleEvent is false when any handler says so. A handler's exception is printed, as the client would not stop on it.</summary>
        private static bool Bubble(Delegate[] handlers, Func<Delegate, bool> call)
        {
            var bubble = true;
            foreach (var h in handlers)
            {
                var result = true;
                Guard(() => result = call(h));
                bubble &= result;
            }
            return bubble;
        }

        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine("[addon exception] " + e); }
        }
    }

    /// <summary>The client's own menus: the top menus, the data menu and the help entry the add-on's code uses.</summary>
    internal static class ClientMenus
    {
        internal static void Seed(Menus root)
        {
            var file = root.Add("512", "&File", BoMenuType.mt_POPUP, -1).SubMenus;
            file.Add("514", "&Close", BoMenuType.mt_STRING, -1);
            file.Add("519", "Print Pre&view", BoMenuType.mt_STRING, -1);
            file.Add("520", "&Print...", BoMenuType.mt_STRING, -1);
            root.Add("768", "&Edit", BoMenuType.mt_POPUP, -1);
            var data = root.Add("1280", "&Data", BoMenuType.mt_POPUP, -1).SubMenus;
            foreach (var entry in new[]
                     {
                         "1281:&Find", "1282:&Add", "1290:F&irst Data Record", "1288:&Next Record", "1289:&Previous Record",
                         "1291:&Last Data Record", "1283:&Remove", "1284:&Cancel", "1285:Re&store", "1286:Cl&ose",
                         "1287:&Duplicate", "1292:Add &Row", "1293:Dele&te Row", "1294:Duplicate Ro&w", "1299:Close Row"
                     })
            {
                var parts = entry.Split(':');
                data.Add(parts[0], parts[1], BoMenuType.mt_STRING, -1);
            }
            root.Add("1024", "&Window", BoMenuType.mt_POPUP, -1);
            var tools = root.Add("3328", "&Tools", BoMenuType.mt_POPUP, -1).SubMenus;
            tools.Add("3333", "Exchange Rates and Indexes", BoMenuType.mt_STRING, -1);
            tools.Add(UserTableWindows.MenuUid, "User-Defined Windows", BoMenuType.mt_POPUP, -1);
            var modules = root.Add("43520", "&Modules", BoMenuType.mt_POPUP, -1).SubMenus;
            modules.Add("43535", "&Business Partners", BoMenuType.mt_POPUP, -1);
            foreach (var section in new[] { "2560:Sales Opportunities", "2048:&Sales - A/R", "2304:&Purchasing - A/P", "43537:Ban&king", "3072:&Inventory", "4352:Productio&n", "43543:&MRP", "3584:Ser&vice" })
                modules.Add(section.Split(':')[0], section.Split(':')[1], BoMenuType.mt_POPUP, -1);
            var windows = modules.Add("43540", "&Windows", BoMenuType.mt_POPUP, -1).SubMenus;
            foreach (var entry in Windows) windows.Add(entry.Key, entry.Value.Split(':')[1], BoMenuType.mt_STRING, -1);
            root.Add("1536", "&Help", BoMenuType.mt_POPUP, -1).SubMenus.Add("275", "&Documentation", BoMenuType.mt_STRING, -1);
        }

        /// <summary>The client's menu entries that open one of its windows: menu UID → "form type:title".</summary>
        internal static readonly Dictionary<string, string> Windows = new Dictionary<string, string>
        {
            { "2049", "149:Sales Quotation" }, { "2050", "139:Sales Order" }, { "2051", "140:Delivery" },
            { "2052", "180:Return" }, { "2053", "133:A/R Invoice" }, { "2055", "179:A/R Credit Memo" },
            { "2071", "65300:A/R Down Payment" }, { "2305", "142:Purchase Order" }, { "2306", "143:Goods Receipt PO" },
            { "2307", "182:Goods Return" }, { "2308", "141:A/P Invoice" }, { "2309", "181:A/P Credit Memo" },
            { "2317", "65301:A/P Down Payment" }, { "2563", "651:Activity" }, { "2566", "320:Sales Opportunity" },
            { "2817", "170:Incoming Payments" }, { "2818", "426:Outgoing Payments" }, { "3078", "721:Goods Receipt" },
            { "3079", "720:Goods Issue" }, { "3080", "940:Inventory Transfer" }, { "3587", "60110:Service Call" },
            { "8456", "10000:Posting Periods" }, { "9459", "120060805:Internal Reconciliation" },
            { "11778", "333:Special Prices" }, { "11786", "60009:Discount Groups" }, { "12545", "10001:Last Prices Report" },
            { "1794", "10002:Customer Receivables Aging" }, { "1062", "1250000100:Blanket Agreement" }
        };
    }
}
