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
    /// type combo 3 and its label).
    /// </summary>
    internal static class ClientItems
    {
        private static readonly Dictionary<string, string> Known = new Dictionary<string, string>
        {
            { "139 149 140 133 142", "3:COMBO_BOX 38:MATRIX 39:MATRIX" },
            { "146 196", "3:FOLDER 4:FOLDER 5:FOLDER 6:FOLDER 113:FOLDER 28:MATRIX" },
            { "152", "3:COMBO_BOX 10000041:STATIC" }
        };

        /// <summary>The type of an item of a client form (an edit field when not known otherwise).</summary>
        internal static BoFormItemTypes TypeOf(string formType, string uid)
        {
            var item = Known.Where(k => k.Key.Split(' ').Contains(formType)).SelectMany(k => k.Value.Split(' ')).FirstOrDefault(i => i.StartsWith(uid + ":", StringComparison.Ordinal));
            return item == null ? BoFormItemTypes.it_EDIT : (BoFormItemTypes)Enum.Parse(typeof(BoFormItemTypes), "it_" + item.Substring(uid.Length + 1));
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
