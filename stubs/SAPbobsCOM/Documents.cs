// Stand-in for the client's DI API (SAPbobsCOM): a marketing document (quotation, order,
// delivery, return, invoice, credit note; sales and purchase) read by its DocEntry with its lines,
// updated, closed, cancelled, or added as a copy of open base lines (a return or credit note).
// This schema keeps no batches, serial numbers or additional expenses: those collections are held
// in memory only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    public interface IDocuments
    {
        int DocEntry { get; }
        int DocNum { get; }
        string CardCode { get; set; }
        int PaymentGroupCode { get; set; }
        DateTime DocDate { get; set; }
        DateTime DocDueDate { get; set; }
        DateTime TaxDate { get; set; }
        int SalesPersonCode { get; set; }
        double DiscountPercent { get; set; }
        string Comments { get; set; }
        string Project { get; set; }
        string PaymentMethod { get; set; }
        DateTime CancelDate { get; set; }
        DateTime RequriedDate { get; set; }
        string Indicator { get; set; }
        string FederalTaxID { get; set; }
        BoDocSummaryTypes SummeryType { get; set; }
        BoYesNoEnum Pick { get; set; }
        BoYesNoEnum Confirmed { get; set; }
        BoYesNoEnum PartialSupply { get; set; }
        string PickRemark { get; set; }
        string BPChannelCode { get; set; }
        int BPChannelContact { get; set; }
        int TransportationCode { get; set; }
        string TrackingNumber { get; set; }
        BoObjectTypes DocObjectCode { get; }
        Document_Lines Lines { get; }
        DocumentsAdditionalExpenses Expenses { get; }
        UserFields UserFields { get; }
        int Update();
    }

    public class Documents : RowObject, IDocuments
    {
        internal static readonly Dictionary<BoObjectTypes, string[]> Tables = new Dictionary<BoObjectTypes, string[]>
        {
            { BoObjectTypes.oQuotations, new[] { "OQUT", "QUT1" } }, { BoObjectTypes.oOrders, new[] { "ORDR", "RDR1" } },
            { BoObjectTypes.oDeliveryNotes, new[] { "ODLN", "DLN1" } }, { BoObjectTypes.oReturns, new[] { "ORDN", "RDN1" } },
            { BoObjectTypes.oInvoices, new[] { "OINV", "INV1" } }, { BoObjectTypes.oCreditNotes, new[] { "ORIN", "RIN1" } },
            { BoObjectTypes.oPurchaseQuotations, new[] { "OPQT", "PQT1" } }, { BoObjectTypes.oPurchaseOrders, new[] { "OPOR", "POR1" } },
            { BoObjectTypes.oPurchaseDeliveryNotes, new[] { "OPDN", "PDN1" } }, { BoObjectTypes.oPurchaseReturns, new[] { "ORPD", "RPD1" } },
            { BoObjectTypes.oPurchaseInvoices, new[] { "OPCH", "PCH1" } }, { BoObjectTypes.oPurchaseCreditNotes, new[] { "ORPC", "RPC1" } }
        };

        private readonly string _table;
        private readonly string _linesTable;

        internal Documents(Company company, BoObjectTypes type) : base(company, Tables[type][0], "DocEntry")
        {
            DocObjectCode = type;
            _table = Tables[type][0];
            _linesTable = Tables[type][1];
        }

        public int DocEntry => Number("DocEntry");
        public int DocNum => Number("DocNum");
        public string CardCode { get => Text("CardCode"); set => Set("CardCode", value); }
        public int PaymentGroupCode { get => Number("GroupNum"); set => Set("GroupNum", value); }
        public DateTime DocDate { get => Date("DocDate"); set => Set("DocDate", value); }
        public DateTime DocDueDate { get => Date("DocDueDate"); set => Set("DocDueDate", value); }
        public DateTime TaxDate { get => Date("TaxDate"); set => Set("TaxDate", value); }
        public int SalesPersonCode { get => Number("SlpCode"); set => Set("SlpCode", value); }
        public double DiscountPercent { get => Decimal("DiscPrcnt"); set => Set("DiscPrcnt", value); }
        public string Comments { get => Text("Comments"); set => Set("Comments", value); }
        public string Project { get => Text("Project"); set => Set("Project", value); }
        public string PaymentMethod { get => Text("PeyMethod"); set => Set("PeyMethod", value); }
        public DateTime CancelDate { get => Date("CancelDate"); set => Set("CancelDate", value); }
        public DateTime RequriedDate { get => Date("ReqDate"); set => Set("ReqDate", value); }
        public string Indicator { get => Text("Indicator"); set => Set("Indicator", value); }
        public string FederalTaxID { get => Text("LicTradNum"); set => Set("LicTradNum", value); }
        public BoDocSummaryTypes SummeryType { get => (BoDocSummaryTypes)Letter("SummryType", "NID"); set => SetLetter("SummryType", "NID", (int)value); }
        public BoYesNoEnum Pick { get => YesNo("Pick"); set => SetYesNo("Pick", value); }
        public BoYesNoEnum Confirmed { get => YesNo("Confirmed"); set => SetYesNo("Confirmed", value); }
        public BoYesNoEnum PartialSupply { get => YesNo("PartSupply"); set => SetYesNo("PartSupply", value); }
        public string PickRemark { get => Text("PickRmrk"); set => Set("PickRmrk", value); }
        public string BPChannelCode { get => Text("BPChCode"); set => Set("BPChCode", value); }
        public int BPChannelContact { get => Number("BPChCntc"); set => Set("BPChCntc", value); }
        public int TransportationCode { get => Number("TrnspCode"); set => Set("TrnspCode", value); }
        public string TrackingNumber { get => Text("TrackNo"); set => Set("TrackNo", value); }
        public BoObjectTypes DocObjectCode { get; }
        public Document_Lines Lines { get; } = new Document_Lines();
        public DocumentsAdditionalExpenses Expenses { get; } = new DocumentsAdditionalExpenses();

        /// <summary>Loads the document and its lines.</summary>
        public bool GetByKey(int docEntry)
        {
            if (!base.GetByKey(docEntry)) return false;
            Lines.Rows.Load(Company.Rows("SELECT * FROM " + Company.Q(_linesTable) + " WHERE \"DocEntry\" = @p0 ORDER BY \"LineNum\"", docEntry)
                .Select(r => new Document_Lines.Row(r)));
            return true;
        }

        /// <summary>Saves the header and the changed lines; closed documents and unknown payment terms are refused.</summary>
        public int Update()
        {
            var error = Key != null && Text("DocStatus") != "O" ? "A closed document cannot be changed"
                : Missing("GroupNum", "OCTG", "GroupNum", "Payment terms") ?? Missing("SlpCode", "OSLP", "SlpCode", "Sales employee") ?? Missing("Project", "OPRJ", "PrjCode", "Project");
            var result = Save(error);
            if (result != 0) return result;
            // Only lines already loaded from the table are written back, as UPDATEs keyed by
            // DocEntry and LineNum. A line added with Lines.Add after GetByKey has no stored row,
            // so its UPDATE matches nothing and the line is never inserted. The DI API adds such
            // lines to an open document on Update.
            foreach (var line in Lines.Rows.Items.Where(l => l.Changed.Count > 0))
            {
                var cols = line.Changed.ToList();
                Company.Exec("UPDATE " + Company.Q(_linesTable) + " SET " + string.Join(", ", cols.Select((col, n) => Company.Q(col) + " = @p" + n))
                    + " WHERE \"DocEntry\" = @p" + cols.Count + " AND \"LineNum\" = @p" + (cols.Count + 1), cols.Select(col => line.Values[col]).Concat(new object[] { DocEntry, line.Values["LineNum"] }).ToArray());
                line.Changed.Clear();
            }
            return 0;
        }

        /// <summary>Closes the open document and its lines.</summary>
        public int Close() => SetStatus("C", "N", "Only an open document can be closed");

        /// <summary>Cancels the open document: it is closed and marked cancelled.</summary>
        public int Cancel() => SetStatus("C", "Y", "Only an open document can be cancelled");

        private int SetStatus(string status, string cancelled, string error)
        {
            Company.ClearError();
            if (Key == null) return Company.Fail(-2028, "No matching records found");
            if (Text("DocStatus") != "O") return Company.Fail(-5002, error);
            try
            {
                Company.Exec("UPDATE " + Company.Q(_table) + " SET \"DocStatus\" = @p0, \"CANCELED\" = @p1, \"UpdateDate\" = CURRENT_DATE WHERE \"DocEntry\" = @p2", status, cancelled, DocEntry);
                Company.Exec("UPDATE " + Company.Q(_linesTable) + " SET \"LineStatus\" = 'C' WHERE \"DocEntry\" = @p0", DocEntry);
                return 0;
            }
            catch (Exception e)
            {
                return Company.Fail(e);
            }
        }

        /// <summary>
        /// Adds the document. A line with a base document takes the item, price and the open
        /// quantity of its base line, which is then closed (and its document when no line is open).
        /// </summary>
        public int Add()
        {
            Company.ClearError();
            if (Company.Scalar("SELECT 1 FROM \"OCRD\" WHERE \"CardCode\" = @p0", CardCode) == null) return Company.Fail(-5002, "Business partner '" + CardCode + "' not found");
            var lines = Lines.Rows.Items.Where(l => l.Values.ContainsKey("ItemCode") || l.Values.ContainsKey("BaseEntry")).ToList();
            if (lines.Count == 0) return Company.Fail(-5002, "A document needs at least one line");
            try
            {
                var docEntry = Convert.ToInt32(Company.Scalar("SELECT IFNULL(MAX(\"DocEntry\"), 0) + 1 FROM " + Company.Q(_table)));
                // The new header stores only the card, comments, dates, user and creation date,
                // and DocNum simply equals DocEntry. Other header properties set before Add are
                // not saved, among them PaymentGroupCode, SalesPersonCode and Project. The DI API
                // saves them and takes DocNum from a numbering series.
                Company.Exec("INSERT INTO " + Company.Q(_table) + " (\"DocEntry\", \"DocNum\", \"CardCode\", \"CardName\", \"Comments\", \"DocDate\", \"DocDueDate\", \"TaxDate\", \"UserSign\", \"CreateDate\") "
                    + "SELECT @p0, @p0, \"CardCode\", \"CardName\", @p1, @p2, @p2, @p2, @p3, CURRENT_DATE FROM \"OCRD\" WHERE \"CardCode\" = @p4",
                    docEntry, Comments, DocDate.Year < 1900 ? DateTime.Today : DocDate, Company.UserSignature, CardCode);
                for (var n = 0; n < lines.Count; n++)
                {
                    var v = lines[n].Values;
                    if (v.ContainsKey("BaseEntry"))
                    {
                        var baseTables = Tables[(BoObjectTypes)Convert.ToInt32(v["BaseType"])];
                        var baseLine = Company.Rows("SELECT * FROM " + Company.Q(baseTables[1]) + " WHERE \"DocEntry\" = @p0 AND \"LineNum\" = @p1", v["BaseEntry"], v["BaseLine"]).FirstOrDefault();
                        if (baseLine == null || Convert.ToString(baseLine["LineStatus"]) != "O") throw new InvalidOperationException("Base line " + v["BaseLine"] + " of document " + v["BaseEntry"] + " is not open");
                        var open = Document_Lines.Row.OpenQuantity(baseLine);
                        // A copied line always takes the base line's whole open quantity, price
                        // and warehouse, and any Quantity set on the new line is ignored. The base
                        // line is then fully closed. The DI API copies the quantity given and
                        // lowers the base line's open quantity by that amount.
                        Company.Exec("INSERT INTO " + Company.Q(_linesTable) + " (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Dscription\", \"Quantity\", \"Price\", \"WhsCode\", \"BaseType\", \"BaseEntry\", \"BaseLine\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                            docEntry, n, baseLine["ItemCode"], baseLine["Dscription"], open, baseLine["Price"], baseLine["WhsCode"], v["BaseType"], v["BaseEntry"], v["BaseLine"]);
                        Company.Exec("UPDATE " + Company.Q(baseTables[1]) + " SET \"OpenQty\" = 0, \"LineStatus\" = 'C', \"TargetType\" = @p0, \"TrgetEntry\" = @p1 WHERE \"DocEntry\" = @p2 AND \"LineNum\" = @p3",
                            (int)DocObjectCode, docEntry, v["BaseEntry"], v["BaseLine"]);
                        Company.Exec("UPDATE " + Company.Q(baseTables[0]) + " SET \"DocStatus\" = 'C' WHERE \"DocEntry\" = @p0 AND NOT EXISTS (SELECT 1 FROM " + Company.Q(baseTables[1])
                            + " WHERE \"DocEntry\" = @p0 AND \"LineStatus\" = 'O')", v["BaseEntry"]);
                    }
                    else
                    {
                        // A line without a base document stores only its item code and quantity,
                        // so columns such as GrossBase set on it are not saved, unlike in the DI
                        // API.
                        Company.Exec("INSERT INTO " + Company.Q(_linesTable) + " (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Quantity\") VALUES (@p0, @p1, @p2, @p3)",
                            docEntry, n, v["ItemCode"], v.TryGetValue("Quantity", out var q) ? q : 0);
                    }
                }
                Company.SetNewObject(docEntry.ToString(), ((int)DocObjectCode).ToString());
                return 0;
            }
            catch (Exception e)
            {
                return Company.Fail(e);
            }
        }
    }

    /// <summary>The lines of a document: the current line's columns.</summary>
    public class Document_Lines
    {
        internal class Row
        {
            internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            internal readonly HashSet<string> Changed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            internal readonly BatchNumbers Batches = new BatchNumbers();
            internal readonly SerialNumbers Serials = new SerialNumbers();

            public Row() { }

            internal Row(Dictionary<string, object> values)
            {
                foreach (var pair in values) Values[pair.Key] = pair.Value;
            }

            internal static double OpenQuantity(Dictionary<string, object> line) =>
                Convert.ToDouble(line.TryGetValue("OpenQty", out var open) && open != null ? open : line["Quantity"]);
        }

        internal readonly Lines<Row> Rows = new Lines<Row>(r => r.Values.Count == 0);

        private object Get(string column) => Rows.Current.Values.TryGetValue(column, out var v) ? v : null;

        private void Set(string column, object value)
        {
            Rows.Current.Values[column] = value;
            Rows.Current.Changed.Add(column);
        }

        public int Count => Rows.Count;
        public void SetCurrentLine(int index) => Rows.SetCurrentLine(index);
        public void Add() => Rows.Add();
        public int LineNum => Get("LineNum") == null ? 0 : Convert.ToInt32(Get("LineNum"));
        public string ItemCode { get => Convert.ToString(Get("ItemCode")) ?? string.Empty; set => Set("ItemCode", value); }
        public double Quantity { get => Get("Quantity") == null ? 0 : Convert.ToDouble(Get("Quantity")); set => Set("Quantity", value); }
        public BoStatus LineStatus => Convert.ToString(Get("LineStatus")) == "C" ? BoStatus.bost_Close : BoStatus.bost_Open;
        public double RemainingOpenQuantity => Rows.Current.Values.Count == 0 ? 0 : Row.OpenQuantity(Rows.Current.Values);
        public int BaseType { get => Get("BaseType") == null ? -1 : Convert.ToInt32(Get("BaseType")); set => Set("BaseType", value); }
        public int BaseEntry { get => Get("BaseEntry") == null ? 0 : Convert.ToInt32(Get("BaseEntry")); set => Set("BaseEntry", value); }
        public int BaseLine { get => Get("BaseLine") == null ? 0 : Convert.ToInt32(Get("BaseLine")); set => Set("BaseLine", value); }

        /// <summary>The price list (OPLN) the line's gross profit is based on.</summary>
        public int GrossBase { get => Get("GrossBase") == null ? 0 : Convert.ToInt32(Get("GrossBase")); set => Set("GrossBase", value); }

        public BatchNumbers BatchNumbers => Rows.Current.Batches;
        public SerialNumbers SerialNumbers => Rows.Current.Serials;
    }

    /// <summary>A line's batches (in memory only).</summary>
    public class BatchNumbers
    {
        internal class Row { internal string BatchNumber = string.Empty, Location = string.Empty; internal int BaseLineNumber; internal double Quantity; }

        private readonly Lines<Row> _rows = new Lines<Row>(r => r.BatchNumber.Length == 0);

        public int Count => _rows.Filled.Count();
        public void SetCurrentLine(int index) => _rows.SetCurrentLine(index);
        public void Add() => _rows.Add();
        public string BatchNumber { get => _rows.Current.BatchNumber; set => _rows.Current.BatchNumber = value ?? string.Empty; }
        public string Location { get => _rows.Current.Location; set => _rows.Current.Location = value ?? string.Empty; }
        public int BaseLineNumber { get => _rows.Current.BaseLineNumber; set => _rows.Current.BaseLineNumber = value; }
        public double Quantity { get => _rows.Current.Quantity; set => _rows.Current.Quantity = value; }
    }

    /// <summary>A line's serial numbers (in memory only).</summary>
    public class SerialNumbers
    {
        internal class Row { internal string Internal = string.Empty, Manufacturer = string.Empty, Location = string.Empty; internal int System, BaseLineNumber; internal double Quantity; }

        private readonly Lines<Row> _rows = new Lines<Row>(r => r.Internal.Length == 0);

        public int Count => _rows.Filled.Count();
        public void SetCurrentLine(int index) => _rows.SetCurrentLine(index);
        public void Add() => _rows.Add();
        public string InternalSerialNumber { get => _rows.Current.Internal; set => _rows.Current.Internal = value ?? string.Empty; }
        public string ManufacturerSerialNumber { get => _rows.Current.Manufacturer; set => _rows.Current.Manufacturer = value ?? string.Empty; }
        public int SystemSerialNumber { get => _rows.Current.System; set => _rows.Current.System = value; }
        public string Location { get => _rows.Current.Location; set => _rows.Current.Location = value ?? string.Empty; }
        public int BaseLineNumber { get => _rows.Current.BaseLineNumber; set => _rows.Current.BaseLineNumber = value; }
        public double Quantity { get => _rows.Current.Quantity; set => _rows.Current.Quantity = value; }
    }

    /// <summary>A document's additional expenses (in memory only).</summary>
    public class DocumentsAdditionalExpenses
    {
        internal class Row { internal int ExpenseCode, LineNum, BaseDocType, BaseDocEntry, BaseDocLine; }

        private readonly Lines<Row> _rows = new Lines<Row>(r => r.ExpenseCode == 0);

        public int Count => _rows.Filled.Count();
        public void SetCurrentLine(int index) => _rows.SetCurrentLine(index);
        public void Add() => _rows.Add();
        /// <summary>
        /// ExpenseCode has no setter here, so no expense row can be filled and Count stays 0. In
        /// the DI API, setting ExpenseCode is how an additional expense is added.
        /// </summary>
        public int ExpenseCode => _rows.Current.ExpenseCode;
        public int LineNum => _rows.Current.LineNum;
        public int BaseDocType { get => _rows.Current.BaseDocType; set => _rows.Current.BaseDocType = value; }
        public int BaseDocEntry { get => _rows.Current.BaseDocEntry; set => _rows.Current.BaseDocEntry = value; }
        public int BaseDocLine { get => _rows.Current.BaseDocLine; set => _rows.Current.BaseDocLine = value; }
    }
}
