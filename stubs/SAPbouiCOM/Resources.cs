// Stand-in for the client's UI API (SAPbouiCOM): the client's own resources (its forms and the
// objects they edit, form and item information), the desktop and the status bar.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    /// <summary>The client's own forms and business objects this stand-in knows: form type, title, object type, table, key, and the item that shows the key.</summary>
    internal sealed class ClientObjects
    {
        internal string FormType, Title, ObjectType, Table, Key, KeyItem;

        private static readonly List<ClientObjects> All = new List<ClientObjects>
        {
            New("134", "Business Partner Master Data", "2", "OCRD", "CardCode", "5"),
            New("150", "Item Master Data", "4", "OITM", "ItemCode", "5"),
            New("139", "Sales Order", "17", "ORDR", "DocEntry"),
            New("149", "Sales Quotation", "23", "OQUT", "DocEntry"),
            New("140", "Delivery", "15", "ODLN", "DocEntry"),
            New("133", "A/R Invoice", "13", "OINV", "DocEntry"),
            New("142", "Purchase Order", "22", "OPOR", "DocEntry"),
            New("170", "Incoming Payments", "24", "ORCT", "DocEntry"),
            New("651", "Activity", "33", "OCLG", "ClgCode"),
            New("60100", "Employee Master Data", "171", "OHEM", "empID"),
            New("60110", "Service Call", "191", "OSCL", "callID"),
            New(null, "Chart of Accounts", "1", "OACT", "AcctCode"),
            New(null, "Sales Employees", "53", "OSLP", "SlpCode"),
            New(null, "Distribution Rules", "62", "OOCR", "OcrCode"),
            New(null, "Projects", "63", "OPRJ", "PrjCode"),
            New(null, "Warehouses", "64", "OWHS", "WhsCode")
        };

        private static ClientObjects New(string formType, string title, string objectType, string table, string key, string keyItem = null)
        {
            return new ClientObjects { FormType = formType, Title = title, ObjectType = objectType, Table = table, Key = key, KeyItem = keyItem };
        }

        internal static ClientObjects ForForm(string formType) => All.FirstOrDefault(o => o.FormType != null && o.FormType == formType);

        internal static ClientObjects ForObject(string objectType) => All.FirstOrDefault(o => o.ObjectType == objectType);
    }

    /// <summary>
    /// Items of the client's own forms that are not edit fields, by form type: they come into
    /// being with their type when touched (documents: the item/service type combo 3 and the lines
    /// 38 and 39; payment means: the tabs and the checks matrix 28; unpaid foreign currency: the
    /// type combo 3 and its label; partner: the contact persons matrix 107, the name 7 and the type
    /// combo 40, bound to the form's table as "uid:TYPE:field").
    /// </summary>
    internal static class ClientItems
    {
        private static readonly Dictionary<string, string> Known = new Dictionary<string, string>
        {
            { "139 149 140 133 142", "3:COMBO_BOX 38:MATRIX 39:MATRIX" },
            { "146 196", "3:FOLDER 4:FOLDER 5:FOLDER 6:FOLDER 113:FOLDER 28:MATRIX" },
            { "152", "3:COMBO_BOX 10000041:STATIC" },
            { "134", "107:MATRIX 7:EDIT:CardName 40:COMBO_BOX:CardType" }
        };

        /// <summary>The type of an item of a client form (an edit field when not known otherwise).</summary>
        internal static BoFormItemTypes TypeOf(string formType, string uid)
        {
            var item = Find(formType, uid);
            return item == null ? BoFormItemTypes.it_EDIT : (BoFormItemTypes)Enum.Parse(typeof(BoFormItemTypes), "it_" + item[1]);
        }

        /// <summary>The field of the form's table an item of a client form is bound to, or null.</summary>
        internal static string FieldOf(string formType, string uid) => Find(formType, uid)?.ElementAtOrDefault(2);

        private static string[] Find(string formType, string uid) =>
            Known.Where(k => k.Key.Split(' ').Contains(formType)).SelectMany(k => k.Value.Split(' ')).Select(i => i.Split(':')).FirstOrDefault(i => i[0] == uid);
    }

    /// <summary>
    /// Matrices of client forms that show the lines of the form's record, by "form type, matrix":
    /// the line table, its field holding the record's key, its own key, and columns (uid:field).
    /// Every user field of the line table is a column too (its name as uid), a combo box when the
    /// field has valid values. The client saves the lines with its record (update mode).
    /// </summary>
    internal static class ClientLines
    {
        private static readonly Dictionary<string, string> Known = new Dictionary<string, string>
        {
            { "134 107", "OCPR CardCode CntctCode 1:CntctCode 8:E_MailL" }
        };

        internal static bool Has(Form form, string uid) => Known.ContainsKey(form.TypeEx + " " + uid);

        /// <summary>The lines matrices the form has, with their specs.</summary>
        private static IEnumerable<(Matrix Matrix, string[] Spec)> Of(Form form)
        {
            return Known.Where(k => k.Key.Split(' ')[0] == form.TypeEx && form.Items.List.Find(k.Key.Split(' ')[1]) != null)
                .Select(k => ((Matrix)form.Items.List.Find(k.Key.Split(' ')[1]).Specific, k.Value.Split(' ')));
        }

        /// <summary>A lines matrix came into being: its bound columns, and the lines of the form's record.</summary>
        internal static void Bind(Form form, Item item)
        {
            if (!Known.TryGetValue(form.TypeEx + " " + item.UniqueID, out var known)) return;
            var spec = known.Split(' ');
            var matrix = (Matrix)item.Specific;
            foreach (var column in spec.Skip(3).Select(c => c.Split(':')))
                matrix.Columns.Add(column[0], BoFormItemTypes.it_EDIT).DataBind.SetBound(true, spec[0], column[1]);
            foreach (Field field in form.DataSources.DBDataSources.Item(spec[0]).Fields)
            {
                if (!field.Name.StartsWith("U_", StringComparison.Ordinal)) continue;
                var values = CompanyDb.Query(form.Application, "SELECT V.\"FldValue\", V.\"Descr\" FROM \"UFD1\" V JOIN \"CUFD\" F ON F.\"TableID\" = V.\"TableID\" AND F.\"FieldID\" = V.\"FieldID\""
                    + " WHERE F.\"TableID\" = '" + spec[0] + "' AND F.\"AliasID\" = '" + field.Name.Substring(2).Replace("'", "''") + "' ORDER BY V.\"IndexID\"");
                var column = matrix.Columns.Add(field.Name, values.Rows.Count > 0 ? BoFormItemTypes.it_COMBO_BOX : BoFormItemTypes.it_EDIT);
                column.DataBind.SetBound(true, spec[0], field.Name);
                foreach (var row in values.Rows) column.ValidValues.Add(Values.Text(row[0]), Values.Text(row[1]));
            }
            Query(form, form.BusinessObject.Key);
            matrix.LoadFromDataSource();
        }

        /// <summary>The lines of the record with the key are read into the line tables' data sources.</summary>
        internal static void Query(Form form, string key)
        {
            foreach (var lines in Of(form))
            {
                var conditions = new Conditions();
                var c = conditions.Add();
                c.Alias = lines.Spec[1];
                c.CondVal = key;
                form.DataSources.DBDataSources.Item(lines.Spec[0]).Query(conditions);
            }
        }

        /// <summary>The rows of the lines matrices are written to their table, each by its own key.</summary>
        internal static void Write(Form form)
        {
            foreach (var lines in Of(form))
            {
                lines.Matrix.FlushToDataSource();
                var ds = form.DataSources.DBDataSources.Item(lines.Spec[0]);
                var fields = lines.Matrix.Columns.List.Where(c => c.DataBind.DataBound && c.DataBind.TableName == lines.Spec[0] && c.DataBind.Alias != lines.Spec[2]).Select(c => c.DataBind.Alias).ToList();
                string Sql(string field, int record) => ds.GetValue(field, record).Trim().Length == 0 ? "NULL" : "'" + ds.GetValue(field, record).Trim().Replace("'", "''") + "'";
                for (var r = 0; r < ds.Size; r++)
                    CompanyDb.Query(form.Application, "UPDATE \"" + lines.Spec[0] + "\" SET " + string.Join(", ", fields.Select(f => "\"" + f + "\" = " + Sql(f, r)))
                        + " WHERE \"" + lines.Spec[2] + "\" = " + Sql(lines.Spec[2], r));
            }
        }
    }

    public class ResourceData
    {
        private readonly Application _application;

        internal ResourceData(Application application) { _application = application; }

        /// <summary>Information of a form type: a client form this stand-in knows, or a form of that type that is open.</summary>
        public FormInfo GetFormInfo(string FormType)
        {
            var open = _application.Forms.List.LastOrDefault(f => f.TypeEx == FormType);
            var known = ClientObjects.ForForm(FormType);
            // Every number is a form type of the client; those this stand-in has no title for carry their number.
            if (open == null && known == null && (FormType.Length == 0 || !FormType.All(char.IsDigit))) throw Errors.Com("Form - Invalid form type (" + FormType + ")");
            return new FormInfo(FormType, open?.Title ?? known?.Title ?? FormType, open);
        }
    }

    public class FormInfo
    {
        private readonly Form _form;

        internal FormInfo(string type, string title, Form form)
        {
            Type = type;
            Title = title;
            _form = form;
        }

        public string Type { get; }
        public string Title { get; }

        /// <summary>Information of an item (column "-1": the item itself) of the form type: its bound alias.</summary>
        public ItemInfo GetItemInfo(string ItemUID, string ColumnUID)
        {
            if (_form == null || _form.Items.List.Find(ItemUID) == null) throw Errors.Com("Item - Invalid item (" + ItemUID + ")");
            var item = _form.Items.List.Find(ItemUID);
            var bind = item.DataBind;
            if (ColumnUID != "-1" && item.Type == BoFormItemTypes.it_MATRIX)
                bind = ((Matrix)item.Specific).Columns.Item(ColumnUID).DataBind;
            return new ItemInfo(bind.TableName, bind.Alias, item.Description);
        }
    }

    public class ItemInfo
    {
        internal ItemInfo(string table, string alias, string description)
        {
            TableName = table;
            Alias = alias;
            Description = description;
        }

        public string TableName { get; }
        public string Alias { get; }
        public string Description { get; }
    }

    /// <summary>The client's main window.</summary>
    public class Desktop
    {
        public int Left => 0;
        public int Top => 0;
        public int Width => 1280;
        public int Height => 1024;
        public string Title { get; set; } = "Client";
    }

    /// <summary>The status bar: every text is printed as the line "[status:type] text".</summary>
    public class StatusBar
    {
        private readonly Application _application;

        internal StatusBar(Application application) { _application = application; }

        public void SetText(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, BoStatusBarMessageType Type = BoStatusBarMessageType.smt_Error)
        {
            _application.ShowStatus(Text, Type);
        }
    }
}
