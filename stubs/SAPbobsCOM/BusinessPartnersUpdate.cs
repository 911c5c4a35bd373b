// Stand-in for the client's DI API (SAPbobsCOM): a business partner (OCRD) changed with Update
// (with its additional control accounts CRD3, payment methods CRD2, properties QryGroup1..64 and
// Intrastat data) or deleted with Remove.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    public partial interface IBusinessPartners
    {
        /// <summary>
        /// CardName has only a getter in this stub, unlike the DI API's IBusinessPartners, where
        /// the partner name can also be set.
        /// </summary>
        string CardName { get; }
        BoCardTypes CardType { get; set; }
        int GroupCode { get; set; }
        string Currency { get; set; }
        int ShippingType { get; set; }
        string ProjectCode { get; set; }
        int SalesPersonCode { get; set; }
        int Territory { get; set; }
        string ChannelBP { get; set; }
        int DefaultTechnician { get; set; }
        string Indicator { get; set; }
        int LanguageCode { get; set; }
        BoYesNoEnum Valid { get; set; }
        BoYesNoEnum Frozen { get; set; }
        int PayTermsGrpCode { get; set; }
        double IntrestRatePercent { get; set; }
        int PriceListNum { get; set; }
        double DiscountPercent { get; set; }
        double CreditLimit { get; set; }
        double MaxCommitment { get; set; }
        string DunningTerm { get; set; }
        int Priority { get; set; }
        BoYesNoEnum PartialDelivery { get; set; }
        BoYesNoEnum BackOrder { get; set; }
        BoYesNoEnum SinglePayment { get; set; }
        BoYesNoEnum CollectionAuthorization { get; set; }
        string PeymentMethodCode { get; set; }
        BoYesNoEnum BlockDunning { get; set; }
        string DownPaymentClearAct { get; set; }
        string DebitorAccount { get; set; }
        BoVatStatus VatLiable { get; set; }
        string VatGroup { get; set; }
        BPPaymentMethods BPPaymentMethods { get; }
        BPAccountReceivablePayble AccountRecivablePayables { get; }
        BPProperties Properties { get; }
        BPIntrastatExtension IntrastatExtension { get; }
        UserFields UserFields { get; }
        int Update();
        int Remove();
    }

    public class BPPaymentMethods
    {
        internal class Line
        {
            internal string Code = string.Empty;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.Code));

        public string PaymentMethodCode { get => Lines.Current.Code; set => Lines.Current.Code = value ?? string.Empty; }
        public int Count => Lines.Count;
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
        public void Add() => Lines.Add();
    }

    public class BPAccountReceivablePayble
    {
        internal class Line
        {
            internal BoBpAccountTypes Type = BoBpAccountTypes.botaNone;
            internal string Code = string.Empty;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => x.Type == BoBpAccountTypes.botaNone || string.IsNullOrEmpty(x.Code));

        public BoBpAccountTypes AccountType { get => Lines.Current.Type; set => Lines.Current.Type = value; }
        public string AccountCode { get => Lines.Current.Code; set => Lines.Current.Code = value ?? string.Empty; }
        public int Count => Lines.Count;
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
        public void Add() => Lines.Add();
    }

    /// <summary>The 64 property flags, by number (1..64).</summary>
    public class BPProperties
    {
        private readonly Dictionary<string, object> _row;

        internal BPProperties(Dictionary<string, object> row)
        {
            _row = row;
        }

        public BoYesNoEnum this[int index]
        {
            get => Company.YN(_row.TryGetValue("QryGroup" + index, out var v) ? v : null);
            set => _row["QryGroup" + index] = Company.YN(value);
        }
    }

    public class BPIntrastatExtension
    {
        private readonly Dictionary<string, object> _row;

        internal BPIntrastatExtension(Dictionary<string, object> row)
        {
            _row = row;
        }

        public BoYesNoEnum IntrastatRelevant { get => Company.YN(Get("IntrRelvnt")); set => _row["IntrRelvnt"] = Company.YN(value); }
        public int NatureOfTransactions { get => Number("NatOfTrans"); set => _row["NatOfTrans"] = value; }
        public int StatisticalProcedure { get => Number("StatProc"); set => _row["StatProc"] = value; }
        public int Incoterms { get => Number("Incoterms"); set => _row["Incoterms"] = value; }
        public int TransportMode { get => Number("TransMode"); set => _row["TransMode"] = value; }
        public int PortOfEntryOrExit { get => Number("PortOfEnt"); set => _row["PortOfEnt"] = value; }
        public int CustomsProcedure { get => Number("CustProc"); set => _row["CustProc"] = value; }
        public int DomesticOrForeignID { get => Number("DomFrnId"); set => _row["DomFrnId"] = value; }

        private object Get(string column) => _row.TryGetValue(column, out var v) ? v : null;

        private int Number(string column) => Get(column) == null ? 0 : Convert.ToInt32(Get(column));
    }

    public partial class BusinessPartners
    {
        private static readonly string[] DocumentTables = { "OQUT", "ORDR", "ODLN", "OINV", "ORIN", "OPOR", "OPDN", "OPCH", "ORCT", "OVPM" };

        public int Territory { get => Number("Territory"); set => _row["Territory"] = value; }
        public string ChannelBP { get => Text("ChannlBP"); set => _row["ChannlBP"] = value; }
        public int DefaultTechnician { get => Number("DfTcnician"); set => _row["DfTcnician"] = value; }
        public string Indicator { get => Text("Indicator"); set => _row["Indicator"] = value; }
        public BoYesNoEnum Valid { get => Company.YN(Text("validFor")); set => _row["validFor"] = Company.YN(value); }
        public BoYesNoEnum Frozen { get => Company.YN(Text("frozenFor")); set => _row["frozenFor"] = Company.YN(value); }
        public string DunningTerm { get => Text("DunTerm"); set => _row["DunTerm"] = value; }
        public int Priority { get => Number("Priority"); set => _row["Priority"] = value; }
        public BoYesNoEnum PartialDelivery { get => Company.YN(Text("PartDelivr")); set => _row["PartDelivr"] = Company.YN(value); }
        public BoYesNoEnum BackOrder { get => Company.YN(Text("BackOrder")); set => _row["BackOrder"] = Company.YN(value); }
        public BoYesNoEnum SinglePayment { get => Company.YN(Text("SinglePaym")); set => _row["SinglePaym"] = Company.YN(value); }
        public BoYesNoEnum CollectionAuthorization { get => Company.YN(Text("CollecAuth")); set => _row["CollecAuth"] = Company.YN(value); }
        public string PeymentMethodCode { get => Text("PymCode"); set => _row["PymCode"] = value; }
        public BoYesNoEnum BlockDunning { get => Company.YN(Text("BlockDunn")); set => _row["BlockDunn"] = Company.YN(value); }
        public string DownPaymentClearAct { get => Text("DpmClear"); set => _row["DpmClear"] = value; }
        public string DebitorAccount { get => Text("DebPayAcct"); set => _row["DebPayAcct"] = value; }
        public BPPaymentMethods BPPaymentMethods { get; } = new BPPaymentMethods();
        public BPAccountReceivablePayble AccountRecivablePayables { get; } = new BPAccountReceivablePayble();
        public BPProperties Properties => new BPProperties(_row);
        public BPIntrastatExtension IntrastatExtension => new BPIntrastatExtension(_row);

        /// <summary>Loads the payment methods and control accounts of the loaded partner.</summary>
        private void LoadLines(string cardCode)
        {
            BPPaymentMethods.Lines.Load(_company.Rows("SELECT \"PymCode\" FROM \"CRD2\" WHERE \"CardCode\" = @p0 ORDER BY \"LineNum\"", cardCode)
                .Select(r => new BPPaymentMethods.Line { Code = Convert.ToString(r["PymCode"]) }));
            AccountRecivablePayables.Lines.Load(_company.Rows("SELECT \"AcctType\", \"AcctCode\" FROM \"CRD3\" WHERE \"CardCode\" = @p0 ORDER BY \"LineNum\"", cardCode)
                .Select(r => new BPAccountReceivablePayble.Line { Type = (BoBpAccountTypes)Convert.ToInt32(r["AcctType"]), Code = Convert.ToString(r["AcctCode"]) }));
        }

        /// <summary>
        /// Saves the loaded partner with its payment methods and control accounts. Groups, payment
        /// terms, price lists, sales employees, currencies, projects, accounts and payment methods
        /// must exist, and the group must fit the card type.
        /// </summary>
        public int Update()
        {
            _company.ClearError();
            var methods = BPPaymentMethods.Lines.Filled.ToList();
            var accounts = AccountRecivablePayables.Lines.Filled.ToList();
            var error = Check("GroupCode", "OCRG", "GroupCode", "Group") ?? Check("GroupNum", "OCTG", "GroupNum", "Payment terms")
                ?? Check("ListNum", "OPLN", "ListNum", "Price list") ?? Check("SlpCode", "OSLP", "SlpCode", "Sales employee")
                ?? Check("ProjectCod", "OPRJ", "PrjCode", "Project") ?? Check("DebPayAcct", "OACT", "AcctCode", "Account")
                ?? Check("DpmClear", "OACT", "AcctCode", "Account") ?? Check("PymCode", "OPYM", "PayMethCod", "Payment method")
                ?? Check("VatGroup", "OVTG", "Code", "Tax group")
                ?? (Text("Currency") != "##" ? Check("Currency", "OCRN", "CurrCode", "Currency") : null)
                ?? accounts.Select(a => Exists("OACT", "AcctCode", a.Code, "Account")).FirstOrDefault(e => e != null)
                ?? methods.Select(m => Exists("OPYM", "PayMethCod", m.Code, "Payment method")).FirstOrDefault(e => e != null);
            var groupType = Convert.ToString(_company.Scalar("SELECT \"GroupType\" FROM \"OCRG\" WHERE \"GroupCode\" = @p0", GroupCode));
            if (error == null && groupType != string.Empty && groupType != (CardType == BoCardTypes.cSupplier ? "S" : "C"))
                error = "Group " + GroupCode + " does not fit the card type";
            if (error != null) return _company.Fail(-10, error);
            try
            {
                _row["UpdateDate"] = DateTime.Today;
                var cols = _row.Keys.Where(c => !c.Equals("CardCode", StringComparison.OrdinalIgnoreCase)).ToList();
                _company.Exec("UPDATE \"OCRD\" SET " + string.Join(", ", cols.Select((c, i) => Company.Q(c) + " = @p" + i)) + " WHERE \"CardCode\" = @p" + cols.Count,
                    cols.Select(c => _row[c]).Concat(new object[] { CardCode }).ToArray());
                _company.Exec("DELETE FROM \"CRD2\" WHERE \"CardCode\" = @p0", CardCode);
                for (var i = 0; i < methods.Count; i++)
                    _company.Exec("INSERT INTO \"CRD2\" (\"CardCode\", \"LineNum\", \"PymCode\") VALUES (@p0, @p1, @p2)", CardCode, i, methods[i].Code);
                _company.Exec("DELETE FROM \"CRD3\" WHERE \"CardCode\" = @p0", CardCode);
                for (var i = 0; i < accounts.Count; i++)
                    _company.Exec("INSERT INTO \"CRD3\" (\"CardCode\", \"LineNum\", \"AcctType\", \"AcctCode\") VALUES (@p0, @p1, @p2, @p3)", CardCode, i, (int)accounts[i].Type, accounts[i].Code);
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        /// <summary>Deletes the loaded partner with its addresses, contacts and lines; one with documents is refused.</summary>
        public int Remove()
        {
            _company.ClearError();
            // Only these ten document tables are searched for the card code before deleting; the
            // DI API also refuses to remove a partner that other transactions refer to, such as
            // journal entries.
            var used = DocumentTables.FirstOrDefault(t => _company.Scalar("SELECT 1 FROM " + Company.Q(t) + " WHERE \"CardCode\" = @p0 LIMIT 1", CardCode) != null);
            if (used != null) return _company.Fail(-10, "Business partner '" + CardCode + "' is used in documents (" + used + ") and cannot be removed");
            try
            {
                foreach (var table in new[] { "CRD1", "CRD2", "CRD3", "OCPR", "OCRD" })
                    _company.Exec("DELETE FROM " + Company.Q(table) + " WHERE \"CardCode\" = @p0", CardCode);
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        private string Check(string column, string table, string keyColumn, string what)
        {
            object value;
            return _row.TryGetValue(column, out value) && value != null && Convert.ToString(value) != string.Empty ? Exists(table, keyColumn, value, what) : null;
        }

        private string Exists(string table, string keyColumn, object value, string what)
        {
            return _company.Scalar("SELECT 1 FROM " + Company.Q(table) + " WHERE " + Company.Q(keyColumn) + " = @p0", value) == null ? what + " '" + value + "' not found" : null;
        }
    }
}
