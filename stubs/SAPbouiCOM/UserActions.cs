// Stand-in for the client's UI API (SAPbouiCOM): the client's user. Actions come one a line from
// the file named by B1_SCRIPT or from standard input, and each is applied as a user would, with
// the client's events before and after:
//   menu <menuUid> | open <formType> [key] | set <form> <item> [<column> <row>] <value>
//   select <form> <item> <value> | check <form> <item> | press <form> <item> [<column> <row>]
//   doubleclick <form> <item> [<column> <row>]
//   choose <form> <item> [<column> <row>] <value> | rightclick <form> <item> [<column> <row>] [then <action>]
//   (the action after "then" is done while the context menu is open, e.g. "then menu <menuUid>")
//   key <form> <item> [<column> <row>] <charCode> (e.g. 35 = End) | key <form> <charCode> (on the form, e.g. 39 = right arrow)
//   (while a message box is shown, the next actions on form "0" are applied to it before it is answered)
//   close <form> | dump [<form>] | menus | wait <ms> [<formType>] | quit
// <form> is a form's UID or type (the newest form of that type). Values with blanks go in quotes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace SAPbouiCOM
{
    /// <summary>
    /// Plays the client's user from a script, one action line at a time. Lines come from the file
    /// named by B1_SCRIPT, or from a single standard-input reader shared by the process. A 20 ms
    /// WinForms timer on the add-on's thread performs one line per tick, and skips ticks while an
    /// action runs or a modal window is open. Perform splits a line into tokens, and Dispatch hands
    /// the verb to an action that raises the client's before event, does the client's own part
    /// (mode changes, record loads into the form's DB data sources, saves through UdoForms,
    /// ClientLines and UserTableWindows) and raises the after event; a refused before event stops
    /// the action. _busy is saved and restored around each Perform, so a Perform nested in another,
    /// as from OnMessageBox, leaves it set for the outer one. While a message box is shown, the
    /// following lines for form "0" run at once and the first other line waits in _pending for the
    /// next tick; end of input becomes quit, which stops the timer and raises the shutdown event
    /// once.
    /// </summary>
    internal class UserActions
    {
        private static BlockingCollection<string> _stdin;
        private readonly Application _app;
        private BlockingCollection<string> _lines;
        private System.Windows.Forms.Timer _timer;
        private bool _busy;
        private bool _shutDown;
        /// <summary>An action taken while a message box was shown that was not for it; it comes next.</summary>
        private string _pending;

        internal UserActions(Application app) { _app = app; }

        /// <summary>
        /// Starts reading the actions and a WinForms timer (on the calling, i.e. the add-on's main
        /// thread) that applies one action a tick once the add-on runs its message loop. A tick
        /// while an action runs (a nested event or a modal loop) does nothing. End of input is quit.
        /// </summary>
        internal void StartScript()
        {
            var script = Environment.GetEnvironmentVariable("B1_SCRIPT");
            if (!string.IsNullOrEmpty(script))
            {
                _lines = new BlockingCollection<string>();
                foreach (var line in File.ReadAllLines(script)) _lines.Add(line);
                _lines.CompleteAdding();
            }
            else
                _lines = Stdin();
            _timer = new System.Windows.Forms.Timer { Interval = 20 };
            _timer.Tick += (sender, e) => Tick();
            _timer.Start();
        }

        /// <summary>One reader of standard input for the process.</summary>
        private static BlockingCollection<string> Stdin()
        {
            lock (typeof(UserActions))
            {
                if (_stdin != null) return _stdin;
                _stdin = new BlockingCollection<string>();
                var reader = new Thread(() =>
                {
                    string line;
                    while ((line = Console.In.ReadLine()) != null) _stdin.Add(line);
                    _stdin.CompleteAdding();
                }) { IsBackground = true, Name = "client user input" };
                reader.Start();
                return _stdin;
            }
        }

        private void Tick()
        {
            if (_busy || _shutDown) return;
            foreach (System.Windows.Forms.Form window in System.Windows.Forms.Application.OpenForms)
                if (window.Modal) return;
            if (_pending != null)
            {
                var next = _pending;
                _pending = null;
                Perform(next);
            }
            else if (_lines.TryTake(out var line)) Perform(line);
            else if (_lines.IsAddingCompleted) Perform("quit");
        }

        /// <summary>Applies one action line; mistakes in the line are printed as "[script] …".</summary>
        internal void Perform(string line)
        {
            var busy = _busy;
            _busy = true;
            try
            {
                var t = Tokens(line ?? string.Empty);
                if (t.Count == 0 || t[0].StartsWith("#", StringComparison.Ordinal)) return;
                Dispatch(t[0].ToLowerInvariant(), t.Skip(1).ToList());
            }
            catch (Exception e)
            {
                Application.Say("[script] " + line + ": " + e.Message);
            }
            finally
            {
                _busy = busy;
            }
        }

        private void Dispatch(string verb, List<string> a)
        {
            switch (verb)
            {
                case "menu": Need(a, 1); Menu(a[0]); break;
                case "open": Need(a, 1); Open(a[0], a.Count > 1 ? a[1] : null); break;
                case "set": Need(a, 3); Cell(a, 5, (f, i, c, r, v) => Type(f, i, c, r, v)); break;
                case "select": Need(a, 3); Select(FormOf(a[0]), a[1], a[2]); break;
                case "check": Need(a, 2); Check(FormOf(a[0]), a[1]); break;
                case "press": Need(a, 2); Cell(a, 4, (f, i, c, r, v) => Press(f, f.Items.Item(i), c, r, false)); break;
                case "doubleclick": Need(a, 2); Cell(a, 4, (f, i, c, r, v) => Press(f, f.Items.Item(i), c, r, true)); break;
                case "key" when a.Count == 2: FormKey(FormOf(a[0]), int.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "key": Need(a, 3); Cell(a, 5, (f, i, c, r, v) => Key(f, i, c, r, int.Parse(v))); break;
                case "choose": Need(a, 3); Cell(a, 5, Choose); break;
                case "rightclick":
                    var then = a.IndexOf("then");
                    var picked = then < 0 ? null : a.Skip(then + 1).ToList();
                    if (then >= 0) a = a.Take(then).ToList();
                    Need(a, 2); Cell(a, 4, (f, i, c, r, v) => RightClick(f, i, c, r, picked)); break;
                case "close": Need(a, 1); CloseForm(FormOf(a[0])); break;
                case "dump": Dump(a.Count > 0 ? FormOf(a[0]) : _app.ActiveForm ?? throw new InvalidOperationException("no form is open")); break;
                case "menus": Menus(_app.Menus, 0); break;
                case "widget": Need(a, 2); Widget(a[0], a[1]); break;
                case "wait": Need(a, 1); Wait(int.Parse(a[0], System.Globalization.CultureInfo.InvariantCulture), a.Count > 1 ? a[1] : null); break;
                case "answer": Need(a, 1); _app.NextAnswer = int.Parse(a[0], System.Globalization.CultureInfo.InvariantCulture); break;
                case "quit": Quit(); break;
                default: throw new InvalidOperationException("unknown action '" + verb + "'");
            }
        }

        /// <summary>
        /// Waits the milliseconds, or with a form type only until the add-on's background work
        /// has shown a form of that type (open, visible and not frozen), as a user waits for it.
        /// </summary>
        private void Wait(int milliseconds, string formType)
        {
            var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < until && (formType == null || !Shown(formType)))
                Thread.Sleep(50);
        }

        private bool Shown(string formType)
        {
            try
            {
                return _app.Forms.List.ToList().Any(f => f.TypeEx == formType && f.Visible && !f.Frozen);
            }
            catch (InvalidOperationException)
            {
                return false; // the forms changed while they were read: look again
            }
        }

        /// <summary>Splits "&lt;form&gt; &lt;item&gt; [&lt;column&gt; &lt;row&gt;] [value]": the cell form when the item is a matrix or grid.</summary>
        private void Cell(List<string> a, int valueAt, Action<Form, string, string, int, string> act)
        {
            var form = FormOf(a[0]);
            var item = form.Items.List.Find(a[1]) ?? (form.IsSystem && ClientLines.Has(form, a[1]) ? form.Items.Item(a[1]) : null);
            if (item == null && form.IsSystem && a.Count >= valueAt && int.TryParse(a[3], out _))
                ClientColumn(form, (Matrix)(item = form.Items.Add(a[1], BoFormItemTypes.it_MATRIX)).Specific, a[2]);
            var cell = item != null && (item.Type == BoFormItemTypes.it_MATRIX || item.Type == BoFormItemTypes.it_GRID) && a.Count >= valueAt;
            if (cell)
                act(form, a[1], a[2], int.Parse(a[3]), a.Count > 4 ? string.Join(" ", a.Skip(4)) : null);
            else
                act(form, a[1], null, -1, a.Count > 2 ? string.Join(" ", a.Skip(2)) : null);
        }

        private static void Need(List<string> a, int count)
        {
            if (a.Count < count) throw new InvalidOperationException("missing arguments");
        }

        private Form FormOf(string uidOrType)
        {
            return _app.Forms.Find(uidOrType) ?? throw new InvalidOperationException("no open form " + uidOrType);
        }

        private static List<string> Tokens(string line)
        {
            var tokens = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            for (var i = 0; i < line.Length; i++)
            {
                var c = line[i];
                if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"') { current.Append('"'); i++; }
                else if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any || current.Length > 0) tokens.Add(current.ToString());
                    current.Clear();
                    any = false;
                }
                else current.Append(c);
            }
            if (any || current.Length > 0) tokens.Add(current.ToString());
            return tokens;
        }

        // ----- the actions -----

        internal void Quit()
        {
            if (_shutDown) return;
            _shutDown = true;
            _timer?.Stop();
            _app.RaiseApp(BoAppEventTypes.aet_ShutDown);
        }

        /// <summary>Chooses a menu entry: menu event before, the client's own action, menu event after.</summary>
        internal void Menu(string uid)
        {
            var form = _app.ActiveForm;
            var item = _app.Menus.Find(uid) ?? UserTableWindows.Find(_app, uid) ?? form?.Menu.Find(uid) ?? throw Errors.Com("Menu - Not found (" + uid + ")");
            if (!item.Enabled || (form != null && !form.IsMenuEnabled(uid))) throw new InvalidOperationException("menu " + uid + " is disabled");
            if (!_app.RaiseMenu(new MenuEvent { MenuUID = uid, BeforeAction = true })) return;
            if (ClientMenus.Windows.TryGetValue(uid, out var window)) Open(window.Split(':')[0], null);
            else if (UserTableWindows.FormType(item) is string userTableWindow) Open(userTableWindow, null);
            else if (form != null) ClientMenu(form, uid);
            _app.RaiseMenu(new MenuEvent { MenuUID = uid, BeforeAction = false });
        }

        private void ClientMenu(Form form, string uid)
        {
            switch (uid)
            {
                case "1281": NewRecord(form, BoFormMode.fm_FIND_MODE); break;
                case "1282": NewRecord(form, BoFormMode.fm_ADD_MODE); break;
                case "1287": form.Mode = BoFormMode.fm_ADD_MODE; break;
                case "1283":
                    if (FormData(form, BoEventTypes.et_FORM_DATA_DELETE)) NewRecord(form, BoFormMode.fm_ADD_MODE);
                    break;
                case "1288": case "1289": case "1290": case "1291": Browse(form, uid); break;
                case "514": case "1286": CloseForm(form); break;
                case "519": case "520":
                    var preview = uid == "519";
                    // Unlike the client, menus 519 and 520 only raise the print and report data
                    // events here: no report is printed or previewed.
                    if (!_app.RaisePrint(form, new PrintEventInfo { EventType = BoEventTypes.et_PRINT, BeforeAction = true, WithPrintPreview = preview })) return;
                    if (_app.RaiseReportData(form, new ReportDataInfo { EventType = BoEventTypes.et_PRINT_DATA, BeforeAction = true }))
                        _app.RaiseReportData(form, new ReportDataInfo { EventType = BoEventTypes.et_PRINT_DATA, BeforeAction = false });
                    _app.RaisePrint(form, new PrintEventInfo { EventType = BoEventTypes.et_PRINT, BeforeAction = false, WithPrintPreview = preview });
                    break;
            }
        }

        /// <summary>Opens a client form (empty; its items come into being when touched), at a record when a key is given.</summary>
        internal Form Open(string formType, string key)
        {
            var form = _app.Forms.Create(null, formType, true);
            if (!_app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_FORM_LOAD, BeforeAction = true }))
            {
                _app.Removed(form);
                return null;
            }
            var known = ClientObjects.ForForm(formType);
            try
            {
                if (key != null) LoadRecord(form, key);
                else NewRecord(form, known != null ? BoFormMode.fm_ADD_MODE : BoFormMode.fm_OK_MODE);
                UserTableWindows.Load(form);
            }
            catch
            {
                _app.Removed(form);
                throw;
            }
            _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_FORM_LOAD, ActionSuccess = true });
            if (key != null && FormData(form, BoEventTypes.et_FORM_DATA_LOAD)) { }
            form.Visible = true;
            return form;
        }

        /// <summary>Empties the form's records (one blank record a DB data source) and sets the mode.</summary>
        private static void NewRecord(Form form, BoFormMode mode)
        {
            var main = Main(form);
            if (main != null)
            {
                foreach (DBDataSource ds in form.DataSources.DBDataSources) ds.Clear();
                main.InsertRecord(0);
                if (mode == BoFormMode.fm_ADD_MODE) UdoForms.SetDefaults(form, main);
            }
            form.BusinessObject.Key = string.Empty;
            form.Mode = mode;
            ReloadMatrices(form);
        }

        /// <summary>A column of a client form's matrix come into being: a document's item column (matrix 38, column 1) is bound to its line table's ItemCode.</summary>
        private static Column ClientColumn(Form form, Matrix matrix, string uid)
        {
            var column = matrix.Columns.Add(uid, BoFormItemTypes.it_EDIT);
            var known = ClientObjects.ForForm(form.TypeEx);
            if (known?.Key == "DocEntry" && matrix.Item.UniqueID == "38" && uid == "1") column.DataBind.SetBound(true, known.Table.Substring(1) + "1", "ItemCode");
            return column;
        }

        /// <summary>The matrices bound to the form's DB data sources show its records anew (the matrix load).</summary>
        private static void ReloadMatrices(Form form)
        {
            foreach (var item in form.Items.List.Where(i => i.Specific is Matrix m && m.Columns.List.Any(c => c.DataBind.DataBound && c.DataBind.TableName.Length > 0)).ToList())
            {
                if (!form.Application.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_MATRIX_LOAD, BeforeAction = true, ItemUID = item.UniqueID })) continue;
                ((Matrix)item.Specific).LoadFromDataSource();
                form.Application.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_MATRIX_LOAD, ActionSuccess = true, ItemUID = item.UniqueID });
            }
        }

        /// <summary>The DB data source of the form's object (the known table, else the first one).</summary>
        private static DBDataSource Main(Form form)
        {
            var known = ClientObjects.ForForm(form.TypeEx) ?? ClientObjects.ForObject(form.BusinessObject.Type);
            if (known != null) return form.DataSources.DBDataSources.List.Find(known.Table) ?? (form.IsSystem ? form.DataSources.DBDataSources.Add(known.Table) : null);
            return form.DataSources.DBDataSources.List.FirstOrDefault();
        }

        private static string KeyField(Form form, DBDataSource ds)
        {
            var known = ClientObjects.ForForm(form.TypeEx) ?? ClientObjects.ForObject(form.BusinessObject.Type);
            if (known != null) return known.Key;
            var browseBy = form.DataBrowser.BrowseBy.Length > 0 ? form.Items.List.Find(form.DataBrowser.BrowseBy) : null;
            if (browseBy != null && browseBy.DataBind.DataBound && string.Equals(browseBy.DataBind.TableName, ds.TableName, StringComparison.OrdinalIgnoreCase))
                return browseBy.DataBind.Alias;
            foreach (var name in new[] { "DocEntry", "Code" })
                if (ds.Fields.Cast<Field>().Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))) return name;
            return ds.Fields.Count > 0 ? ds.Fields.Item(0).Name : null;
        }

        /// <summary>Shows the record with the key in the form's main data source (OK mode).</summary>
        private static void LoadRecord(Form form, string key)
        {
            var main = Main(form) ?? throw new InvalidOperationException("form " + form.UniqueID + " shows no records");
            var conditions = new Conditions();
            var c = conditions.Add();
            c.Alias = KeyField(form, main);
            c.CondVal = key;
            main.Query(conditions);
            if (main.Size == 0) throw new InvalidOperationException("no record " + key + " in " + main.TableName);
            UdoForms.LoadLines(form);
            ClientLines.Query(form, key);
            form.BusinessObject.Key = key;
            form.Mode = BoFormMode.fm_OK_MODE;
            ReloadMatrices(form);
        }

        /// <summary>First, next, previous or last record of the form's main table, by its key.</summary>
        private void Browse(Form form, string uid)
        {
            var main = Main(form);
            if (main == null) return;
            var field = KeyField(form, main);
            var all = CompanyDb.Query(_app, "SELECT * FROM \"" + main.TableName.Replace("\"", "\"\"") + "\"");
            var at = all.Names.FindIndex(n => string.Equals(n, field, StringComparison.OrdinalIgnoreCase));
            var keys = all.Rows.Select(r => r[at]).OrderBy(k => k is string ? 0 : Convert.ToDecimal(k), Comparer<decimal>.Default)
                .ThenBy(k => Values.Text(k), StringComparer.Ordinal).Select(Values.Text).ToList();
            if (keys.Count == 0) return;
            var current = keys.IndexOf(form.BusinessObject.Key);
            int next;
            switch (uid)
            {
                case "1290": next = 0; break;
                case "1291": next = keys.Count - 1; break;
                case "1288": next = current < 0 || current + 1 >= keys.Count ? 0 : current + 1; break;
                default: next = current <= 0 ? keys.Count - 1 : current - 1; break;
            }
            if (!_app.RaiseFormData(form, new BusinessObjectInfo { EventType = BoEventTypes.et_FORM_DATA_LOAD, BeforeAction = true, ObjectKey = KeyXml(field, keys[next]) })) return;
            LoadRecord(form, keys[next]);
            _app.RaiseFormData(form, new BusinessObjectInfo { EventType = BoEventTypes.et_FORM_DATA_LOAD, ActionSuccess = true, ObjectKey = KeyXml(field, keys[next]) });
        }

        /// <summary>A form data event before and after (when the before one is not stopped); true when it went through.</summary>
        private bool FormData(Form form, BoEventTypes type)
        {
            var main = Main(form);
            var field = main == null ? "Key" : KeyField(form, main) ?? "Key";
            var key = form.BusinessObject.Key.Length > 0 || main == null || main.Size == 0 ? form.BusinessObject.Key : main.GetValue(field, main.Offset);
            if (!_app.RaiseFormData(form, new BusinessObjectInfo { EventType = type, BeforeAction = true, ObjectKey = KeyXml(field, key) })) return false;
            if ((type == BoEventTypes.et_FORM_DATA_ADD || type == BoEventTypes.et_FORM_DATA_UPDATE) && !UdoForms.Write(form, type == BoEventTypes.et_FORM_DATA_ADD)) return false;
            if (type == BoEventTypes.et_FORM_DATA_UPDATE) ClientLines.Write(form);
            if (type == BoEventTypes.et_FORM_DATA_DELETE) UdoForms.Remove(form, field, key);
            _app.RaiseFormData(form, new BusinessObjectInfo { EventType = type, ActionSuccess = true, ObjectKey = KeyXml(field, key) });
            return true;
        }

        private static string KeyXml(string field, string key)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-16\"?><ObjectKey><" + field + ">" + XmlText.Escape(key) + "</" + field + "></ObjectKey>";
        }

        /// <summary>
        /// A cockpit widget: "widget &lt;type&gt; &lt;uid&gt;" places one (created, before and after);
        /// "widget &lt;uid&gt; settings|about" presses a button of its title bar, which reaches its form as
        /// an item press of WidgetSettings or WidgetAbout; "widget &lt;uid&gt; save" saves the cockpit
        /// (content saved). A widget keeps its values and form while the client runs.
        /// </summary>
        private void Widget(string first, string second)
        {
            if (!_widgets.TryGetValue(first, out var widget))
            {
                widget = new WidgetData { WidgetUID = second, WidgetType = first, FormUID = string.Empty };
                if (_widgets.TryGetValue(second, out var placed)) widget.Values = placed.Values;
                _widgets[second] = widget;
                RaiseWidget(widget, BoWidgetEventTypes.wet_Created);
                return;
            }
            switch (second)
            {
                case "save":
                    RaiseWidget(widget, BoWidgetEventTypes.wet_ContentSaved);
                    break;
                case "settings":
                case "about":
                    var form = _app.Forms.Item(widget.FormUID);
                    var uid = second == "settings" ? "WidgetSettings" : "WidgetAbout";
                    if (_app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_ITEM_PRESSED, BeforeAction = true, ItemUID = uid }))
                        _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_ITEM_PRESSED, ActionSuccess = true, ItemUID = uid });
                    break;
                default:
                    throw new InvalidOperationException("widget " + first + ": no action " + second);
            }
        }

        private void RaiseWidget(WidgetData widget, BoWidgetEventTypes type)
        {
            widget.EventType = type;
            widget.BeforeAction = true;
            if (!_app.RaiseWidget(widget)) return;
            widget.BeforeAction = false;
            _app.RaiseWidget(widget);
        }

        private readonly Dictionary<string, WidgetData> _widgets = new Dictionary<string, WidgetData>();

        /// <summary>A key pressed in an item (or a matrix cell), by its character code (35 = End).</summary>
        private void Key(Form form, string uid, string column, int row, int charPressed)
        {
            // A client form's matrix has the row (its empty last line in add mode).
            if (column != null && form.IsSystem && form.Items.Item(uid).Specific is Matrix matrix)
                while (matrix.RowCount < row) matrix.AddRow();
            if (!_app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_KEY_DOWN, BeforeAction = true, ItemUID = uid, ColUID = column ?? string.Empty, Row = row, CharPressed = charPressed })) return;
            _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_KEY_DOWN, ActionSuccess = true, ItemUID = uid, ColUID = column ?? string.Empty, Row = row, CharPressed = charPressed });
        }

        /// <summary>A key pressed on a form (not in one of its items), by its character code (37/39 = left/right arrow).</summary>
        private void FormKey(Form form, int charPressed)
        {
            if (!_app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_FORM_KEY_DOWN, BeforeAction = true, CharPressed = charPressed })) return;
            _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_FORM_KEY_DOWN, ActionSuccess = true, CharPressed = charPressed });
        }

        /// <summary>
        /// A message box is shown: the script's next actions on it (form "0") are applied now; the
        /// first other action is kept for the next turn.
        /// </summary>
        internal void OnMessageBox()
        {
            while (_pending == null && _lines != null && _lines.TryTake(out var line))
            {
                var t = Tokens(line);
                if (t.Count > 1 && t[1] == "0") Perform(line);
                else _pending = line;
            }
        }

        /// <summary>Types a value into an item or a cell: the value changes, then validate (before, after) and lost focus.</summary>
        private void Type(Form form, string uid, string column, int row, string value)
        {
            var item = form.Items.Item(uid);
            Usable(item);
            value = value ?? string.Empty;
            if (column == null && item.Specific is ComboBox) { Select(form, uid, value); return; }
            if (column == null && item.Specific is CheckBox box)
            {
                if (box.Checked != (value == box.ValOn || Values.Flag(value))) Press(form, item, null, -1, false);
                return;
            }
            string old;
            if (item.Specific is Matrix matrix)
            {
                var col = matrix.Columns.List.Find(column) ?? (form.IsSystem ? ClientColumn(form, matrix, column) : matrix.Columns.Item(column));
                if (!col.Editable) throw Errors.Com("Matrix - Column " + column + " is not editable");
                while (matrix.RowCount < row) matrix.AddRow();
                matrix.Focused = new CellPosition { rowIndex = row, ColumnIndex = matrix.Columns.List.IndexOf(col) };
                old = matrix.GetCell(col, row);
                if (col.Type == BoFormItemTypes.it_CHECK_BOX)
                {
                    if (old != value) Press(form, item, column, row, false);
                    return;
                }
                if (col.Type == BoFormItemTypes.it_COMBO_BOX)
                {
                    var changedCombo = old != value;
                    if (!_app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_COMBO_SELECT, BeforeAction = true, ItemUID = uid, ColUID = column, Row = row, ItemChanged = changedCombo })) return;
                    matrix.SetCell(col, row, (col.ValidValues.Find(value) ?? col.ValidValues.Item(value, BoSearchKey.psk_ByDescription)).Value);
                    Changed(form, item, changedCombo);
                    _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_COMBO_SELECT, ActionSuccess = true, ItemUID = uid, ColUID = column, Row = row, ItemChanged = changedCombo });
                    return;
                }
                matrix.SetCell(col, row, value);
            }
            else if (item.Specific is Grid grid)
            {
                var table = grid.DataTable ?? throw new InvalidOperationException("grid " + uid + " has no data table");
                while (table.Rows.Count <= row) table.Rows.Add();
                old = Values.Text(table.GetValue(column, row));
                table.SetValue(column, row, value);
            }
            else if (item.Specific is EditText edit)
            {
                old = edit.Value;
                edit.Value = value;
            }
            else throw new InvalidOperationException("cannot type into " + uid + " (" + item.Type + ")");
            form.ActiveItem = uid;
            var changed = old != value;
            Changed(form, item, changed);
            if (!_app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_VALIDATE, BeforeAction = true, ItemUID = uid, ColUID = column ?? string.Empty, Row = row, ItemChanged = changed })) return;
            _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_VALIDATE, ActionSuccess = true, ItemUID = uid, ColUID = column ?? string.Empty, Row = row, ItemChanged = changed });
            _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_LOST_FOCUS, ActionSuccess = true, ItemUID = uid, ColUID = column ?? string.Empty, Row = row });
        }

        /// <summary>A user's change in OK mode puts the form in update mode.</summary>
        private static void Changed(Form form, Item item, bool changed)
        {
            if (changed && item.AffectsFormMode && form.Mode == BoFormMode.fm_OK_MODE)
                form.Mode = BoFormMode.fm_UPDATE_MODE;
        }

        private static void Usable(Item item)
        {
            if (!item.Visible || !item.Enabled) throw Errors.Com("Item - " + item.UniqueID + " is " + (item.Visible ? "disabled" : "hidden"));
        }

        /// <summary>Picks a combo box value (by value, else by description): combo select before, the change, after.</summary>
        private void Select(Form form, string uid, string value)
        {
            var item = form.Items.List.Find(uid) ?? (form.IsSystem && ClientItems.FieldOf(form.TypeEx, uid) == null ? form.Items.Add(uid, BoFormItemTypes.it_COMBO_BOX) : form.Items.Item(uid));
            Usable(item);
            var combo = item.Specific as ComboBox ?? throw new InvalidOperationException(uid + " is not a combo box");
            var valid = combo.ValidValues.Find(value) ?? combo.ValidValues.Cast<ValidValue>().FirstOrDefault(v => v.Description == value);
            // Unlike the client, where a combo box takes only a value from its list, a client form
            // here takes any value by adding it to the list with itself as the description.
            if (valid == null && form.IsSystem) valid = combo.ValidValues.Add(value, value);
            if (valid == null) throw new InvalidOperationException("'" + value + "' is not a value of " + uid);
            var changed = combo.Value != valid.Value;
            if (!_app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_COMBO_SELECT, BeforeAction = true, ItemUID = uid, ItemChanged = changed })) return;
            combo.SetSelected(valid.Value);
            form.ActiveItem = uid;
            Changed(form, item, changed);
            _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_COMBO_SELECT, ActionSuccess = true, ItemUID = uid, ItemChanged = changed });
        }

        private void Check(Form form, string uid)
        {
            var item = form.Items.List.Find(uid) ?? (form.IsSystem ? form.Items.Add(uid, BoFormItemTypes.it_CHECK_BOX) : form.Items.Item(uid));
            Press(form, item, null, -1, false);
        }

        /// <summary>
        /// A click: click before and after, then (a double click: double click before and after)
        /// pressed before, the client's action (check box, option button, folder, buttons 1 and 2,
        /// linked button) and pressed after.
        /// </summary>
        internal void Press(Form form, Item item, string column, int row, bool doubleClick)
        {
            // A disabled grid can be selected (a click selects the row), not edited.
            if (!(item.Specific is Grid) || !item.Visible) Usable(item);
            var uid = item.UniqueID;
            var col = column ?? string.Empty;
            ItemEvent E(BoEventTypes type, bool before) => new ItemEvent { EventType = type, BeforeAction = before, ActionSuccess = !before, ItemUID = uid, ColUID = col, Row = row };
            if (!_app.RaiseItem(form, E(BoEventTypes.et_CLICK, true))) return;
            form.ActiveItem = uid;
            if (item.Specific is Grid selectable && !item.Enabled && row >= 0) { selectable.Rows.SelectedRows.Clear(); selectable.Rows.SelectedRows.Add(row); }
            if (item.Specific is Matrix clicked && column != null) clicked.Focused = new CellPosition { rowIndex = row, ColumnIndex = clicked.Columns.List.IndexOf(clicked.Columns.Item(column)) };
            _app.RaiseItem(form, E(BoEventTypes.et_CLICK, false));
            if (doubleClick)
            {
                if (_app.RaiseItem(form, E(BoEventTypes.et_DOUBLE_CLICK, true))) _app.RaiseItem(form, E(BoEventTypes.et_DOUBLE_CLICK, false));
                return;
            }
            if (LinkColumn(item, column, out var objectType))
            {
                if (!_app.RaiseItem(form, E(BoEventTypes.et_MATRIX_LINK_PRESSED, true))) return;
                var key = item.Specific is Matrix lm ? lm.GetCell(lm.Columns.Item(column), row) : Values.Text(((Grid)item.Specific).DataTable.GetValue(column, row));
                var known = ClientObjects.ForObject(objectType);
                if (known?.FormType != null && key.Length > 0) Open(known.FormType, key);
                _app.RaiseItem(form, E(BoEventTypes.et_MATRIX_LINK_PRESSED, false));
                return;
            }
            if (!_app.RaiseItem(form, E(BoEventTypes.et_ITEM_PRESSED, true))) return;
            var modeAtPress = form.Mode;
            var success = true;
            var closeAfter = false;
            switch (item.Specific)
            {
                case CheckBox box when column == null:
                    box.Checked = !box.Checked;
                    Changed(form, item, true);
                    break;
                case Matrix m when column != null && m.Columns.Item(column).Type == BoFormItemTypes.it_CHECK_BOX:
                    var c = m.Columns.Item(column);
                    m.SetCell(c, row, m.GetCell(c, row) == c.ValOn ? c.ValOff : c.ValOn);
                    Changed(form, item, true);
                    break;
                case Grid g when column != null && g.Columns.Item(column) is CheckBoxColumn && item.Enabled:
                    g.DataTable.SetValue(column, row, Values.Text(g.DataTable.GetValue(column, row)) == "Y" ? "N" : "Y");
                    break;
                case GroupedItem grouped:
                    grouped.Select();
                    if (grouped is OptionBtn) Changed(form, item, true);
                    break;
                case Button _ when uid == "1":
                    closeAfter = form.Mode == BoFormMode.fm_OK_MODE || form.Mode == BoFormMode.fm_VIEW_MODE;
                    if (!closeAfter) success = Save(form);
                    break;
                case Button _ when uid == "2":
                    closeAfter = true;
                    break;
            }
            var after = E(BoEventTypes.et_ITEM_PRESSED, false);
            after.ActionSuccess = success;
            after.ItemChanged = item.Specific is CheckBox || item.Specific is OptionBtn;
            // As on the client, the event after the press carries the mode the form had when pressed.
            _app.RaiseItem(form, after, modeAtPress);
            if (item.Specific is LinkedButton link && !string.IsNullOrEmpty(item.LinkTo)) OpenLinked(form, link, item.LinkTo);
            if (closeAfter && !form.Closed) CloseForm(form);
        }

        /// <summary>Whether a cell is in a linked (golden arrow) column, and the object type it links to.</summary>
        private static bool LinkColumn(Item item, string column, out string objectType)
        {
            objectType = null;
            if (column == null) return false;
            if (item.Specific is Matrix m && m.Columns.Item(column).Type == BoFormItemTypes.it_LINKED_BUTTON)
            {
                var link = (LinkedButton)m.Columns.Item(column).ExtendedObject;
                objectType = ((int)link.LinkedObject).ToString(System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            if (item.Specific is Grid g && g.Columns.Item(column) is EditTextColumn e && e.LinkedObjectType.Length > 0)
            {
                objectType = e.LinkedObjectType;
                return true;
            }
            return false;
        }

        /// <summary>Button 1 in add, update or find mode: the form data event of the mode; update mode returns to OK.</summary>
        private bool Save(Form form)
        {
            switch (form.Mode)
            {
                case BoFormMode.fm_ADD_MODE:
                    if (form.BusinessObject.Type.Length == 0) return true;
                    if (!FormData(form, BoEventTypes.et_FORM_DATA_ADD)) return false;
                    NewRecord(form, BoFormMode.fm_ADD_MODE);
                    return true;
                case BoFormMode.fm_UPDATE_MODE:
                    if (form.BusinessObject.Type.Length > 0 && !FormData(form, BoEventTypes.et_FORM_DATA_UPDATE)) return false;
                    if (!UserTableWindows.Write(form)) return false;
                    form.Mode = BoFormMode.fm_OK_MODE;
                    return true;
                case BoFormMode.fm_FIND_MODE:
                    var main = Main(form);
                    var field = main == null ? null : KeyField(form, main);
                    var key = field == null ? string.Empty : main.GetValue(field, 0);
                    if (key.Length == 0) return false;
                    if (!_app.RaiseFormData(form, new BusinessObjectInfo { EventType = BoEventTypes.et_FORM_DATA_LOAD, BeforeAction = true, ObjectKey = KeyXml(field, key) })) return false;
                    LoadRecord(form, key);
                    _app.RaiseFormData(form, new BusinessObjectInfo { EventType = BoEventTypes.et_FORM_DATA_LOAD, ActionSuccess = true, ObjectKey = KeyXml(field, key) });
                    return true;
                default:
                    return true;
            }
        }

        private void OpenLinked(Form form, LinkedButton link, string linkTo)
        {
            var key = form.Items.Item(linkTo).Value;
            if (key.Length == 0) return;
            var objectType = link.LinkedObject == BoLinkedObject.lf_UserDefinedObject ? link.LinkedObjectType : ((int)link.LinkedObject).ToString(System.Globalization.CultureInfo.InvariantCulture);
            var known = ClientObjects.ForObject(objectType);
            if (known?.FormType != null) Open(known.FormType, key);
        }

        /// <summary>A choose-from-list pick: the event before, the record with the value as the selected object, the event after.</summary>
        private void Choose(Form form, string uid, string column, int row, string value)
        {
            var item = form.Items.Item(uid);
            Usable(item);
            string cflUid;
            switch (item.Specific)
            {
                case Matrix m: cflUid = m.Columns.Item(column).ChooseFromListUID; break;
                case Grid g: cflUid = (g.Columns.Item(column) as EditTextColumn)?.ChooseFromListUID; break;
                case EditText t: cflUid = t.ChooseFromListUID; break;
                case Button b: cflUid = b.ChooseFromListUID; break;
                default: cflUid = null; break;
            }
            if (string.IsNullOrEmpty(cflUid)) throw new InvalidOperationException(uid + " has no choose-from-list");
            var cfl = form.ChooseFromLists.Item(cflUid);
            ChooseFromListEvent E(bool before, DataTable selected) => new ChooseFromListEvent
            {
                EventType = BoEventTypes.et_CHOOSE_FROM_LIST, BeforeAction = before, ActionSuccess = !before, ItemUID = uid,
                ColUID = column ?? string.Empty, Row = row, ChooseFromListUID = cflUid, SelectedObjects = selected
            };
            if (!_app.RaiseItem(form, E(true, null))) return;
            var selectedObjects = Records(cfl, value ?? string.Empty);
            // Unlike the client, no list window is shown: the record is picked by the value. When
            // no record matches, the after event still comes, with no selected objects.
            if (selectedObjects == null) Application.Say("[script] no " + cfl.ObjectType + " record " + value);
            else if (item.Specific is EditText edit && edit.ChooseFromListAlias.Length > 0)
                edit.Value = Values.Text(selectedObjects.GetValue(edit.ChooseFromListAlias, 0));
            _app.RaiseItem(form, E(false, selectedObjects));
        }

        /// <summary>The record of the list's object with the key (or any column) equal to the value, meeting the list's conditions.</summary>
        private DataTable Records(ChooseFromList cfl, string value)
        {
            var known = ClientObjects.ForObject(cfl.ObjectType);
            var table = known?.Table;
            if (table == null)
            {
                var udo = CompanyDb.Query(_app, "SELECT * FROM \"OUDO\"");
                var code = udo.Names.FindIndex(n => n.Equals("Code", StringComparison.OrdinalIgnoreCase));
                var name = udo.Names.FindIndex(n => n.Equals("TableName", StringComparison.OrdinalIgnoreCase));
                var row = udo.Rows.FirstOrDefault(r => Values.Text(r[code]) == cfl.ObjectType);
                table = "@" + (row != null ? Values.Text(row[name]) : cfl.ObjectType);
            }
            var all = CompanyDb.Query(_app, "SELECT * FROM \"" + table.Replace("\"", "\"\"") + "\"");
            var key = known?.Key ?? (all.Names.Any(n => n.Equals("Code", StringComparison.OrdinalIgnoreCase)) ? "Code" : "DocEntry");
            var keyAt = all.Names.FindIndex(n => n.Equals(key, StringComparison.OrdinalIgnoreCase));
            var rows = all.Rows.Where(r => cfl.Current.Match(all.Names, r)).ToList();
            var match = rows.FirstOrDefault(r => keyAt >= 0 && Values.Text(r[keyAt]) == value) ?? rows.FirstOrDefault(r => r.Any(v => Values.Text(v) == value));
            if (match == null) return null;
            var result = new DataTable(_app, cfl.UniqueID);
            for (var i = 0; i < all.Names.Count; i++) result.Columns.Add(all.Names[i], all.Types[i]);
            result.Rows.Add();
            for (var i = 0; i < all.Names.Count; i++) result.SetValue(i, 0, match[i]);
            return result;
        }

        private void RightClick(Form form, string uid, string column, int row, List<string> picked)
        {
            form.Items.Item(uid);
            // A right-click brings its form to the front; the picked entry acts on it.
            _app.Activate(form);
            if (!_app.RaiseRightClick(form, new ContextMenuInfo { ItemUID = uid, ColUID = column ?? string.Empty, Row = row, BeforeAction = true })) return;
            try
            {
                if (picked != null && picked.Count > 0) Dispatch(picked[0].ToLowerInvariant(), picked.Skip(1).ToList());
            }
            finally
            {
                // The context menu closes whatever the picked action did.
                _app.RaiseRightClick(form, new ContextMenuInfo { ItemUID = uid, ColUID = column ?? string.Empty, Row = row, ActionSuccess = true });
            }
        }

        /// <summary>Closes a form: close before (may stop it) and after, unload before, the form goes, unload after.</summary>
        internal void CloseForm(Form form)
        {
            if (form.Closed || form.Closing) return;
            form.Closing = true;
            try
            {
                if (!_app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_FORM_CLOSE, BeforeAction = true })) return;
                _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_FORM_CLOSE, ActionSuccess = true });
                _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_FORM_UNLOAD, BeforeAction = true });
                _app.Removed(form);
                _app.RaiseItem(form, new ItemEvent { EventType = BoEventTypes.et_FORM_UNLOAD, ActionSuccess = true });
            }
            finally
            {
                form.Closing = false;
            }
        }

        // ----- what the user sees on request -----

        private static void Dump(Form form)
        {
            Application.Say($"[form] {form.UniqueID} type={form.TypeEx} title=\"{form.Title}\" mode={form.Mode} pane={form.PaneLevel}" + (form.Visible ? string.Empty : " (hidden)")
                + (form.ActiveItem.Length > 0 ? " focus=" + form.ActiveItem : string.Empty));
            foreach (Item item in form.Items)
            {
                var state = (item.Visible ? string.Empty : " (hidden)") + (item.Enabled ? string.Empty : " (disabled)");
                switch (item.Specific)
                {
                    case Matrix m:
                        Application.Say($"  [item] {item.UniqueID} {item.Type} rows={m.RowCount}{state}");
                        for (var r = 1; r <= m.RowCount; r++)
                            Application.Say($"    [row {r}] " + string.Join(" ", m.Columns.List.Select(c => $"{c.UniqueID}=\"{m.GetCell(c, r)}\"")));
                        break;
                    case Grid g:
                        var dt = g.DataTable;
                        Application.Say($"  [item] {item.UniqueID} {item.Type} rows={dt?.Rows.Count ?? 0}{state}");
                        for (var r = 0; dt != null && r < dt.Rows.Count; r++)
                            Application.Say($"    [row {r}] " + string.Join(" ", dt.Columns.List.Select(c => $"{c.Name}=\"{Values.Text(dt.GetValue(c.Name, r))}\"")));
                        break;
                    default:
                        Application.Say($"  [item] {item.UniqueID} {item.Type} {Shown(item)}{state}");
                        break;
                }
            }
            // A client form shows its record through its items; its filled fields are listed too.
            foreach (var ds in form.IsSystem ? form.DataSources.DBDataSources.Cast<DBDataSource>() : Enumerable.Empty<DBDataSource>())
                if (ds.Size > 0)
                    Application.Say($"  [data] {ds.TableName} " + string.Join(" ", ds.Fields.Cast<Field>()
                        .Select(f => new { f.Name, Value = ds.GetValue(f.Name, ds.Offset).Trim() }).Where(f => f.Value.Length > 0).Select(f => $"{f.Name}=\"{f.Value}\"")));
        }

        private static string Shown(Item item)
        {
            switch (item.Specific)
            {
                case EditText t: return Q(t.Value);
                case CheckBox t: return Q(t.Caption) + (t.Checked ? " [x]" : " [ ]");
                case ComboBox t: return Q(t.Value) + (t.Selected != null && t.Selected.Description != t.Value ? " (" + t.Selected.Description + ")" : string.Empty);
                case GroupedItem t: return Q(t.Caption) + (t.Selected ? " (selected)" : string.Empty);
                case PictureBox t: return Q(t.Picture);
                case StaticText _:
                case Button _: return Q(item.Caption);
                default: return string.Empty;
            }
        }

        private static string Q(string s) => "\"" + s + "\"";

        private static void Menus(Menus menus, int depth)
        {
            foreach (MenuItem item in menus)
            {
                var state = (item.Type == BoMenuType.mt_POPUP ? " >" : string.Empty) + (item.Enabled ? string.Empty : " (disabled)") + (item.Checked ? " (checked)" : string.Empty);
                Application.Say("[menu] " + new string(' ', depth * 2) + item.UID + " " + item.String.Replace("&", string.Empty) + state);
                if (item.SubMenus != null) Menus(item.SubMenus, depth + 1);
            }
        }
    }
}
