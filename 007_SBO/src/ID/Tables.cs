using System;
using System.Collections.Generic;
using System.Linq;

namespace SBO.ID
{
    /// <summary>
    /// The client's business objects as the add-on maps them: form type, object type, header
    /// table, key field and English description.
    /// </summary>
    internal static class ClientObjectMap
    {
        internal class Entry
        {
            internal Entry(string formType, string objectType, string table, string key, string description, bool isSalesOrPurchaseDocument)
            {
                FormType = formType;
                ObjectType = objectType;
                Table = table;
                Key = key;
                Description = description;
                IsSalesOrPurchaseDocument = isSalesOrPurchaseDocument;
            }

            internal string FormType { get; private set; }
            internal string ObjectType { get; private set; }
            internal string Table { get; private set; }
            internal string Key { get; private set; }
            internal string Description { get; private set; }
            internal bool IsSalesOrPurchaseDocument { get; private set; }
        }

        internal static readonly List<Entry> Entries = new List<Entry>
        {
            new Entry("149", "23", "OQUT", "DocEntry", "Sales Quotation", true),
            new Entry("139", "17", "ORDR", "DocEntry", "Sales Order", true),
            new Entry("140", "15", "ODLN", "DocEntry", "Delivery", true),
            new Entry("180", "16", "ORDN", "DocEntry", "Return", true),
            new Entry("133", "13", "OINV", "DocEntry", "A/R Invoice", true),
            new Entry("60091", "13", "OINV", "DocEntry", "A/R Reserve Invoice", true),
            new Entry("179", "14", "ORIN", "DocEntry", "A/R Credit Memo", true),
            new Entry("65300", "203", "ODPI", "DocEntry", "A/R Down Payment", true),
            new Entry("1470000200", "1470000113", "OPRQ", "DocEntry", "Purchase Request", true),
            new Entry("540000988", "540000006", "OPQT", "DocEntry", "Purchase Quotation", true),
            new Entry("142", "22", "OPOR", "DocEntry", "Purchase Order", true),
            new Entry("143", "20", "OPDN", "DocEntry", "Goods Receipt PO", true),
            new Entry("182", "21", "ORPD", "DocEntry", "Goods Return", true),
            new Entry("141", "18", "OPCH", "DocEntry", "A/P Invoice", true),
            new Entry("181", "19", "ORPC", "DocEntry", "A/P Credit Memo", true),
            new Entry("65301", "204", "ODPO", "DocEntry", "A/P Down Payment", true),
            new Entry("170", "24", "ORCT", "DocEntry", "Incoming Payment", false),
            new Entry("426", "46", "OVPM", "DocEntry", "Outgoing Payment", false),
            new Entry("721", "59", "OIGN", "DocEntry", "Goods Receipt", false),
            new Entry("65214", "59", "OIGN", "DocEntry", "Receipt from Production", false),
            new Entry("720", "60", "OIGE", "DocEntry", "Goods Issue", false),
            new Entry("65213", "60", "OIGE", "DocEntry", "Issue for Production", false),
            new Entry("940", "67", "OWTR", "DocEntry", "Inventory Transfer", false),
            new Entry("1250000940", "1250000001", "OWTQ", "DocEntry", "Inventory Transfer Request", false),
            new Entry("65211", "202", "OWOR", "DocEntry", "Production Order", false),
            new Entry("392", "30", "OJDT", "TransId", "Journal Entry", false),
            new Entry("134", "2", "OCRD", "CardCode", "Business Partner Master Data", false),
            new Entry("150", "4", "OITM", "ItemCode", "Item Master Data", false),
            new Entry("651", "33", "OCLG", "ClgCode", "Activity", false),
            new Entry("60100", "171", "OHEM", "empID", "Employee Master Data", false),
            new Entry("60110", "191", "OSCL", "callID", "Service Call", false),
            new Entry("806", "1", "OACT", "AcctCode", "Chart of Accounts", false),
            new Entry("62", "64", "OWHS", "WhsCode", "Warehouses", false),
            new Entry("672", "66", "OITT", "Code", "Bill of Materials", false),
            new Entry("60150", "176", "OINS", "insID", "Customer Equipment Card", false),
            new Entry("992", "69", "OIPF", "DocEntry", "Landed Costs", false)
        };

        internal static Entry ByFormType(string formType)
        {
            return Entries.FirstOrDefault(e => e.FormType == formType);
        }

        internal static Entry ByTable(string table)
        {
            return Entries.FirstOrDefault(e => string.Equals(e.Table, (table ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// Form types of the client's screens.
    /// </summary>
    public static class FormType
    {
        /// <summary>
        /// Form types of the inventory screens.
        /// </summary>
        public static class Inventory
        {
            public static class InventoryTransactions
            {
                public const string StockReevaluation = "70001";
            }
        }

        /// <summary>
        /// Whether the form type is a sales or purchase document (quotation to credit memo).
        /// </summary>
        public static bool IsSalesOrPurchaseDocument(string formType)
        {
            var entry = ClientObjectMap.ByFormType(formType);
            return entry != null && entry.IsSalesOrPurchaseDocument;
        }

        /// <summary>
        /// Whether the form type is a sales document (quotation to A/R down payment and request).
        /// </summary>
        public static bool IsSalesDocument(string formType)
        {
            return new[] { "149", "139", "140", "180", "133", "60091", "179", "65300", "65308", "60090", "60092" }.Contains(formType);
        }

        /// <summary>
        /// Whether the form type is a purchase document (request to A/P down payment and request).
        /// </summary>
        public static bool IsPurchaseDocument(string formType)
        {
            return new[] { "1470000200", "540000988", "142", "143", "182", "141", "181", "65301", "65309" }.Contains(formType);
        }

        /// <summary>
        /// The form type of the screen of a header table, or null when unknown.
        /// </summary>
        public static string GetFromTable(string table)
        {
            var entry = ClientObjectMap.ByTable(table);
            return entry == null ? null : entry.FormType;
        }
    }

    /// <summary>
    /// Header tables of the client's business objects.
    /// </summary>
    public static class Table
    {
        /// <summary>
        /// The header table of a form type's object, or null when unknown.
        /// </summary>
        public static string GetFromFormType(string formType)
        {
            var entry = ClientObjectMap.ByFormType(formType);
            return entry == null ? null : entry.Table;
        }

        /// <summary>
        /// The header table of an object type, or null when unknown.
        /// </summary>
        public static string GetFromObjectType(string objectType)
        {
            var entry = ClientObjectMap.Entries.FirstOrDefault(e => e.ObjectType == objectType);
            return entry == null ? null : entry.Table;
        }

        /// <summary>
        /// The key field of a header table (DocEntry, CardCode, …), or null when unknown.
        /// </summary>
        public static string GetPrimaryKeyUid(string table)
        {
            var entry = ClientObjectMap.ByTable(table);
            return entry == null ? null : entry.Key;
        }

        /// <summary>
        /// The English name of a header table's object, or null when unknown.
        /// </summary>
        public static string GetTableDescriptionEnglish(string table)
        {
            var entry = ClientObjectMap.ByTable(table);
            return entry == null ? null : entry.Description;
        }
    }

    /// <summary>
    /// Fields of the client's tables.
    /// </summary>
    public static class TableFields
    {
        public static string GetPrimaryKeyFromTable(string table)
        {
            return Table.GetPrimaryKeyUid(table);
        }
    }
}
