// Stand-in for the client's DI API (SAPbobsCOM): G/L accounts (OACT), incoming and outgoing
// payments (ORCT/OVPM), production orders (OWOR) and service calls (OSCL), read by their key and
// saved (Update, Cancel) with the members the add-on sets.
using System;

namespace SAPbobsCOM
{
    public interface IChartOfAccounts
    {
        /// <summary>
        /// The account code is read-only in this stub and there is no Add, so accounts can only be
        /// loaded by key and updated. In the DI API, Code can be set and new accounts can be added.
        /// </summary>
        string Code { get; }
        BoYesNoEnum Protected { get; set; }
        BoAccountTypes AccountType { get; set; }
        string ProjectCode { get; set; }
        BoYesNoEnum ProjectRelevant { get; set; }
        BoYesNoEnum DistributionRuleRelevant { get; set; }
        BoYesNoEnum DistributionRule2Relevant { get; set; }
        BoYesNoEnum DistributionRule3Relevant { get; set; }
        BoYesNoEnum DistributionRule4Relevant { get; set; }
        BoYesNoEnum DistributionRule5Relevant { get; set; }
        string LoadingFactorCode { get; set; }
        string LoadingFactorCode2 { get; set; }
        string LoadingFactorCode3 { get; set; }
        string LoadingFactorCode4 { get; set; }
        string LoadingFactorCode5 { get; set; }
        int Category { get; set; }
        BoYesNoEnum BudgetAccount { get; set; }
        UserFields UserFields { get; }
        int Update();
    }

    public class ChartOfAccounts : RowObject, IChartOfAccounts
    {
        internal ChartOfAccounts(Company company) : base(company, "OACT", "AcctCode") { }

        public string Code => Text("AcctCode");
        public BoYesNoEnum Protected { get => YesNo("Protected"); set => SetYesNo("Protected", value); }
        public BoAccountTypes AccountType { get => (BoAccountTypes)(Text("ActType") + "N")[0]; set => Set("ActType", ((char)value).ToString()); }
        public string ProjectCode { get => Text("Project"); set => Set("Project", value); }
        public BoYesNoEnum ProjectRelevant { get => YesNo("PrjRelvnt"); set => SetYesNo("PrjRelvnt", value); }
        public BoYesNoEnum DistributionRuleRelevant { get => YesNo("DimRelvnt"); set => SetYesNo("DimRelvnt", value); }
        public BoYesNoEnum DistributionRule2Relevant { get => YesNo("Dim2Relvnt"); set => SetYesNo("Dim2Relvnt", value); }
        public BoYesNoEnum DistributionRule3Relevant { get => YesNo("Dim3Relvnt"); set => SetYesNo("Dim3Relvnt", value); }
        public BoYesNoEnum DistributionRule4Relevant { get => YesNo("Dim4Relvnt"); set => SetYesNo("Dim4Relvnt", value); }
        public BoYesNoEnum DistributionRule5Relevant { get => YesNo("Dim5Relvnt"); set => SetYesNo("Dim5Relvnt", value); }
        public string LoadingFactorCode { get => Text("OcrCode"); set => Set("OcrCode", value); }
        public string LoadingFactorCode2 { get => Text("OcrCode2"); set => Set("OcrCode2", value); }
        public string LoadingFactorCode3 { get => Text("OcrCode3"); set => Set("OcrCode3", value); }
        public string LoadingFactorCode4 { get => Text("OcrCode4"); set => Set("OcrCode4", value); }
        public string LoadingFactorCode5 { get => Text("OcrCode5"); set => Set("OcrCode5", value); }
        public int Category { get => Number("Category"); set => Set("Category", value); }
        public BoYesNoEnum BudgetAccount { get => YesNo("Budget"); set => SetYesNo("Budget", value); }

        /// <summary>Saves the account; an unknown project is refused.</summary>
        public int Update() => Save(Missing("Project", "OPRJ", "PrjCode", "Project"));
    }

    public interface IPayments
    {
        int DocEntry { get; }
        int DocNum { get; }
        string CardCode { get; }
        DateTime DocDate { get; set; }
        string CounterReference { get; set; }
        string Remarks { get; set; }
        BoYesNoEnum Cancelled { get; }
        UserFields UserFields { get; }
        int Update();
    }

    public class Payments : RowObject, IPayments
    {
        internal Payments(Company company, BoObjectTypes type) : base(company, type == BoObjectTypes.oVendorPayments ? "OVPM" : "ORCT", "DocEntry") { }

        public int DocEntry => Number("DocEntry");
        public int DocNum => Number("DocNum");
        public string CardCode => Text("CardCode");
        public DateTime DocDate { get => Date("DocDate"); set => Set("DocDate", value); }
        public string CounterReference { get => Text("CounterRef"); set => Set("CounterRef", value); }
        public string Remarks { get => Text("Comments"); set => Set("Comments", value); }
        public BoYesNoEnum Cancelled => YesNo("Canceled");

        /// <summary>Saves the header; a cancelled payment cannot be changed.</summary>
        public int Update() => Save(Cancelled == BoYesNoEnum.tYES ? "A cancelled payment cannot be changed" : null);

        /// <summary>Cancels the payment on its own date.</summary>
        public int Cancel() => CancelOn(null);

        /// <summary>Cancels the payment on today's date.</summary>
        public int CancelbyCurrentSystemDate() => CancelOn(DateTime.Today);

        private int CancelOn(DateTime? date)
        {
            var error = Cancelled == BoYesNoEnum.tYES ? "The payment is already cancelled" : null;
            Set("Canceled", "Y");
            if (date.HasValue) Set("CancelDate", date.Value);
            return Save(error);
        }
    }

    public interface IProductionOrders
    {
        string CustomerCode { get; }
        string DistributionRule { get; set; }
        string DistributionRule2 { get; set; }
        string DistributionRule3 { get; set; }
        string DistributionRule4 { get; set; }
        string DistributionRule5 { get; set; }
        DateTime DueDate { get; set; }
        double PlannedQuantity { get; set; }
        string Project { get; set; }
        BoProductionOrderStatusEnum ProductionOrderStatus { get; set; }
        string Warehouse { get; set; }
        UserFields UserFields { get; }
        int Update();
    }

    public class ProductionOrders : RowObject, IProductionOrders
    {
        private const string Statuses = "PRLC";

        internal ProductionOrders(Company company) : base(company, "OWOR", "DocEntry") { }

        public string CustomerCode => Text("CardCode");
        public string DistributionRule { get => Text("OcrCode"); set => Set("OcrCode", value); }
        public string DistributionRule2 { get => Text("OcrCode2"); set => Set("OcrCode2", value); }
        public string DistributionRule3 { get => Text("OcrCode3"); set => Set("OcrCode3", value); }
        public string DistributionRule4 { get => Text("OcrCode4"); set => Set("OcrCode4", value); }
        public string DistributionRule5 { get => Text("OcrCode5"); set => Set("OcrCode5", value); }
        public DateTime DueDate { get => Date("DueDate"); set => Set("DueDate", value); }
        public double PlannedQuantity { get => Decimal("PlannedQty"); set => Set("PlannedQty", value); }
        public string Project { get => Text("Project"); set => Set("Project", value); }
        public BoProductionOrderStatusEnum ProductionOrderStatus { get => (BoProductionOrderStatusEnum)Math.Max(0, Statuses.IndexOf(Text("Status"), StringComparison.Ordinal)); set => Set("Status", Statuses[(int)value].ToString()); }
        public string Warehouse { get => Text("Warehouse"); set => Set("Warehouse", value); }

        private string Stored => Convert.ToString(Company.Scalar("SELECT \"Status\" FROM \"OWOR\" WHERE \"DocEntry\" = @p0", Key));

        /// <summary>Saves the order; closed or cancelled orders, unknown warehouses or projects and quantities of 0 or less are refused.</summary>
        public int Update()
        {
            var stored = Stored;
            return Save(stored == "L" || stored == "C" ? "A closed or cancelled production order cannot be changed"
                : PlannedQuantity <= 0 ? "The planned quantity must be greater than zero"
                : Missing("Warehouse", "OWHS", "WhsCode", "Warehouse") ?? Missing("Project", "OPRJ", "PrjCode", "Project"));
        }

        /// <summary>Cancels a planned or released order.</summary>
        public int Cancel()
        {
            var stored = Stored;
            Set("Status", "C");
            return Save(stored == "P" || stored == "R" ? null : "Only a planned or released production order can be cancelled");
        }
    }

    public interface IServiceCalls
    {
        string CustomerCode { get; }
        int Status { get; set; }
        BoSvcCallPriorities Priority { get; set; }
        BoYesNoEnum BelongsToAQueue { get; set; }
        int AssigneeCode { get; set; }
        string Queue { get; set; }
        int CallType { get; set; }
        int Origin { get; set; }
        int ProblemType { get; set; }
        int TechnicianCode { get; set; }
        UserFields UserFields { get; }
        int Update();
    }

    public class ServiceCalls : RowObject, IServiceCalls
    {
        private const string Priorities = "LMH";

        internal ServiceCalls(Company company) : base(company, "OSCL", "callID") { }

        public string CustomerCode => Text("customer");
        public int Status { get => Number("status"); set => Set("status", value); }
        public BoSvcCallPriorities Priority { get => (BoSvcCallPriorities)Math.Max(0, Priorities.IndexOf(Text("priority"), StringComparison.Ordinal)); set => Set("priority", Priorities[(int)value].ToString()); }
        public BoYesNoEnum BelongsToAQueue { get => Text("queue") == string.Empty ? BoYesNoEnum.tNO : BoYesNoEnum.tYES; set { if (value == BoYesNoEnum.tNO) Set("queue", null); else Set("assignee", null); } }
        public int AssigneeCode { get => Number("assignee"); set => Set("assignee", value); }
        public string Queue { get => Text("queue"); set => Set("queue", value); }
        public int CallType { get => Number("callType"); set => Set("callType", value); }
        public int Origin { get => Number("origin"); set => Set("origin", value); }
        public int ProblemType { get => Number("problemTyp"); set => Set("problemTyp", value); }
        public int TechnicianCode { get => Number("technician"); set => Set("technician", value); }

        /// <summary>Saves the call; an unknown assignee (user) or technician (employee) is refused.</summary>
        public int Update() => Save(Missing("assignee", "OUSR", "USERID", "User") ?? Missing("technician", "OHEM", "empID", "Employee"));
    }
}
