/*
 * Holds SAP Business One object type codes as string constants and translates UI form types and
 * database table names into those codes. A caller passes a form type to GetFromFormType or a table
 * name to GetFromTable and gets one of the constants back, or null if the input is not listed. The
 * IsSalesDocument and IsPurchaseDocument checks then sort that code into fixed sales and purchase
 * sets. GetAsBoFormObjectEnum turns the code into the UI API's BoFormObjectEnum. No state is kept,
 * so the methods can be called in any order.
 */
using System;
using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.ID
{
    /// <summary>
    /// Serves only as a namespace for constants and static helpers. Several names share one value,
    /// so comparing either alias gives the same result.
    /// </summary>
    public struct ObjectType
    {
        /// <summary>
        /// These negative codes sit outside the range of the other entries. GetAsBoFormObjectEnum
        /// would turn "-2" into -2 with no range check.
        /// </summary>
        public const string OpeningBalance = "-2";
        public const string ClosingBalance = "-3";
        public const string None = "-1";
        public const string UserDefinedObject = "0";
        public const string GlAccounts = "1";
        public const string BusinessPartner = "2";
        public const string Items = "4";
        public const string SalesEmployee = "53";
        public const string TransactionTemplates = "55";
        public const string JournalEntry = "30";
        public const string LoadingFactors = "62";
        public const string RecurringTransactions = "34";
        public const string ProductTree = "66";
        public const string CheckForPayment = "57";
        public const string PaymentTermsTypes = "40";
        public const string Deposit = "25";
        public const string PreDatedDeposit = "76";
        public const string Warehouse = "64";
        public const string ImportFile = "69";
        public const string BudgetSystem = "78";
        public const string SalesTaxCodes = "128";
        public const string RunExternalApplications = "86";
        public const string DueDates = "71";
        public const string UserDefaults = "93";
        public const string FinancePeriod = "111";
        public const string SalesOpportunity = "97";
        public const string ConfirmationLevel = "120";
        public const string ConfirmationTemplates = "121";
        public const string ConfirmationDocuments = "122";
        public const string Drafts = "112";

        public const string GoodsIssue = "60";
        public const string GoodsReceipt = "59";
        public const string ProjectCodes = "63";

        /// <summary>
        /// ContactWithCustAndVend and Activities share "33". Both lookups return Activities, which
        /// compares equal to either name.
        /// </summary>
        public const string ContactWithCustAndVend = "33";
        public const string Activities = "33";

        public const string JournalVoucher = "28";

        public const string ProfitCenter = "61";
        /// <summary>
        /// DistributionRules has the same value "62" as LoadingFactors above, so a code of "62"
        /// cannot tell them apart.
        /// </summary>
        public const string DistributionRules = "62";

        /// <summary>
        /// OutgoingPayment and VendorPayment are both "46". The lookups and the "OVPM" table return
        /// this value under the VendorPayment name.
        /// </summary>
        public const string OutgoingPayment = "46";
        public const string VendorPayment = "46";

        /// <summary>
        /// Receipt and IncomingPayment are both "24", the value returned for table "ORCT".
        /// </summary>
        public const string Receipt = "24";

        public const string IncomingPayment = "24";

        public const string Quotation = "23";

        public const string Order = "17";

        public const string DeliveryNotes = "15";
        public const string DeliveryNoteReturns = "16";
        public const string Invoice = "13";
        /// <summary>
        /// CreditMemo and InvoiceCreditMemo share "14". Either one passes IsSalesDocument.
        /// </summary>
        public const string CreditMemo = "14";
        public const string InvoiceCreditMemo = "14";
        /// <summary>
        /// Equals Purchase.Quotation. At nine digits it still fits in Int32, so
        /// GetAsBoFormObjectEnum can convert it.
        /// </summary>
        public const string PurchaseQuotation = "540000006";
        public const string PurchaseOrder = "22";
        public const string GoodsReceiptPo = "20";
        public const string GoodsReturns = "21";
        public const string PurchaseInvoice = "18";
        /// <summary>
        /// Marked obsolete, so uses raise a compiler warning. PurchaseCreditMemo below carries the
        /// same "19".
        /// </summary>
        [Obsolete] public const string PurchaseInvoiceCreditMemo = "19";
        public const string PurchaseCreditMemo = "19";
        public const string CorrectionInvoice = "132";
        public const string StockTransfers = "67";
        public const string WorkInstructions = "68";
        public const string AlertsTemplate = "80";
        public const string SpecialPricesForGroups = "85";
        public const string CustomerVendorCatalogNumber = "73";
        public const string SpecialPrices = "7";
        public const string SerialNumbersForItems = "94";
        public const string ItemBatchNumber = "106";
        public const string UserValidValues = "110";
        public const string UserDisplayCategories = "114";
        public const string AddressFormats = "113";
        public const string Indicator = "138";
        public const string CashDiscount = "133";
        public const string DeliveryTypes = "49";
        public const string VatGroup = "5";
        public const string VatIndicator = "135";
        public const string GoodsShipment = "139";
        public const string Expensesdefinition = "125";
        public const string CreditCards = "36";
        public const string CentralBankIndicator = "161";
        public const string BpBankAccount = "187";

        public const string DiscountCodes = "3";
        public const string PaymentBlock = "159";
        public const string AgentPerson = "177";
        public const string PeriodIndicator = "184";
        public const string HolidaysTable = "186";
        public const string Employee = "171";
        public const string PredefinedText = "215";
        public const string Territory = "200";
        public const string User = "12";
        public const string ProductionOrder = "202";
        public const string BillOfExchange = "181";
        public const string BillOfExchangeTransaction = "182";
        public const string AdressFormat = "131";
        public const string AccountsegmentationCode = "143";
        public const string FileFormat = "183";
        public const string StockRevaluation = "162";
        public const string PickList = "156";
        public const string DunningTerms = "196";
        public const string ServiceContract = "190";
        public const string ContractTemplate = "170";
        public const string InstallBase = "176";
        public const string ServiceCall = "191";
        public const string ServiceCallSolution = "189";
        public const string ItemGroups = "52";
        public const string PackageType = "206";
        public const string SalesForecast = "198";
        public const string PaymentMethod = "147";
        public const string WithHoldingTax = "178";
        /// <summary>
        /// Ten-digit codes like this one and StockTransferRequest stay below Int32.MaxValue
        /// (2147483647), so Convert.ToInt32 does not overflow on them.
        /// </summary>
        public const string Campaign = "1320000012";

        public const string BinLocation = "10000206";
        public const string SerialNumbers = "10000045";

        public const string StockTransferRequest = "1250000001";

        public const string Resources = "290";


        /// <summary>
        /// Matches the form type by exact, case-sensitive string equality. Several form types can
        /// map to one object code. Named constants used as case labels match by their string value,
        /// not by their meaning. A null or unlisted form type falls to default and yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFromFormType(string formType)
        {
            switch (formType)
            {
                case "134":
                    return BusinessPartner;
                case "150":
                    return Items;
                case "320":
                    return SalesOpportunity;
                case "149":
                    return Quotation;
                case "426":
                    return VendorPayment;
                // ContractTemplate is "170", so form type "170" returns IncomingPayment ("24"),
                // not a contract template code.
                case ContractTemplate:
                    return IncomingPayment;
                case "140":
                    return DeliveryNotes;
                case "180":
                    return DeliveryNoteReturns;
                // CashDiscount is "133", so form types "133", "60090" and "60091" all yield
                // Invoice ("13").
                case CashDiscount:
                case "60090":
                case "60091":
                    return Invoice;
                case "179":
                    return CreditMemo;
                case "65300":
                case "65308":
                    // Sales.DownPayment ("203") exists only in the nested Sales struct and has no
                    // top-level alias.
                    return Sales.DownPayment;
                // BillOfExchange is "181", so form type "181" maps to PurchaseCreditMemo ("19").
                case BillOfExchange:
                    return PurchaseCreditMemo;
                case "60092":
                case "141":
                    return PurchaseInvoice;
                case "540000988":
                    return PurchaseQuotation;
                case "142":
                    return PurchaseOrder;
                // SpecialPricesForGroups is "85", so form types "85" and "60020" give PickList
                // ("156").
                case SpecialPricesForGroups:
                case "60020":
                    return PickList;
                // Trace of the next three pairs by value: "143" returns "20", "182" returns "21",
                // and "139" returns "17".
                case AccountsegmentationCode:
                    return GoodsReceiptPo;
                case BillOfExchangeTransaction:
                    return GoodsReturns;
                case GoodsShipment:
                    return Order;
                case "670":
                    return RecurringTransactions;
                case "390":
                case "392":
                    return JournalEntry;
                case "393":
                    return JournalVoucher;
                case "651":
                    return Activities;
                case "60110":
                    return ServiceCall;
                case "720":
                    return GoodsIssue;
                case "721":
                    return GoodsReceipt;
                case "940":
                    return StockTransfers;
                case "60100":
                    return Employee;
                case "672":
                    return ProductTree;
                case "60126":
                    return ServiceContract;
                case "65211":
                    return ProductionOrder;
                case "60120":
                    return ServiceCallSolution;
                case "60150":
                    return InstallBase;
                case "65309":
                case "65301":
                    return Purchase.DownPayment;
                // Callers must handle null, because passing it on to GetAsBoFormObjectEnum would
                // give enum value 0.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Table names are matched case-sensitively, so "ojdt" yields null while "OJDT" yields
        /// JournalEntry. "OPRQ" returns Purchase.Request, which neither document check accepts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFromTable(string table)
        {
            switch (table)
            {
                case "OVPM":
                    return VendorPayment;
                case "ORCT":
                    return IncomingPayment;
                case "OCRD":
                    return BusinessPartner;
                case "OJDT":
                    return JournalEntry;
                case "ORCR":
                    return RecurringTransactions;
                case "OITM":
                    return Items;
                case "OBTF":
                    return JournalVoucher;
                case "OWTR":
                    return StockTransfers;
                case "OCLG":
                    return Activities;
                case "OINV":
                    return Invoice;
                case "ORIN":
                    return CreditMemo;
                case "ODPI":
                    return Sales.DownPayment;
                case "ORDN":
                    return DeliveryNoteReturns;
                case "ODLN":
                    return DeliveryNotes;
                case "OQUT":
                    return Quotation;
                case "ORDR":
                    return Order;
                case "OPRQ":
                    return Purchase.Request;
                case "ORPD":
                    return GoodsReturns;
                case "ORPC":
                    return PurchaseCreditMemo;
                case "OPDN":
                    return GoodsReceiptPo;
                case "OPCH":
                    return PurchaseInvoice;
                case "ODPO":
                    return Purchase.DownPayment;
                case "OPQT":
                    return PurchaseQuotation;
                case "OPOR":
                    return PurchaseOrder;
                case "OIGE":
                    return GoodsIssue;
                case "OIGN":
                    return GoodsReceipt;
                case "OHEM":
                    return Employee;
                case "OOPR":
                    return SalesOpportunity;
                case "OSCL":
                    return ServiceCall;
                case "OSLT":
                    return ServiceCallSolution;
                case "OCTR":
                    return ServiceContract;
                case "OINS":
                    return InstallBase;
                case "OPKL":
                    return PickList;
                case "OITT":
                    return ProductTree;
                case "OWOR":
                    return ProductionOrder;
            }

            // Reached for null and for any table name not listed above.
            return null;
        }

        /// <summary>
        /// Accepts exactly seven codes. Because the top-level constants share values with Purchase
        /// members, Purchase.Order ("22") also returns true. Purchase.Request ("1470000113") and
        /// any null input return false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPurchaseDocument(string objectType)
        {
            switch (objectType)
            {
                case PurchaseQuotation:
                case PurchaseOrder:
                case GoodsReceiptPo:
                case GoodsReturns:
                case PurchaseInvoice:
                case Purchase.DownPayment:
                case PurchaseCreditMemo: return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts exactly seven codes. DeliveryNoteReturns ("16") equals Sales.Returns and
        /// DeliveryNotes ("15") equals Sales.Delivery, so the Sales aliases pass too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSalesDocument(string objectType)
        {
            switch (objectType)
            {
                case Quotation:
                case Order:
                case DeliveryNoteReturns:
                case DeliveryNotes:
                case CreditMemo:
                case Sales.DownPayment:
                case Invoice: return true;
            }

            return false;
        }

        /// <summary>
        /// Short-circuits: the purchase check runs only when the code is not a sales code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSalesOrPurchaseDocument(string objectType) => IsSalesDocument(objectType) || IsPurchaseDocument(objectType);

        /// <summary>
        /// Convert.ToInt32 returns 0 for null and throws FormatException for non-numeric text or
        /// OverflowException past the Int32 range. The cast does not check that the number is a
        /// defined enum member. For example, "13" becomes (BoFormObjectEnum)13.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoFormObjectEnum GetAsBoFormObjectEnum(string objectType) => (BoFormObjectEnum)Convert.ToInt32(objectType);

        /// <summary>
        /// Groups purchase codes by document flow. Most values repeat top-level constants, but
        /// DownPayment ("204") and Request have no top-level alias.
        /// </summary>
        public struct Purchase
        {
            public const string Quotation = "540000006";
            public const string Order = "22";
            public const string Returns = "21";
            public const string GoodsReceiptPo = "20";
            public const string Invoice = "18";
            public const string CreditMemo = "19";
            public const string DownPayment = "204";
            public const string Request = "1470000113";
        }

        /// <summary>
        /// Groups sales codes the same way. Returns ("16") and Delivery ("15") repeat
        /// DeliveryNoteReturns and DeliveryNotes, and DownPayment ("203") exists only here.
        /// </summary>
        public struct Sales
        {
            public const string Quotation = "23";
            public const string Order = "17";
            public const string Returns = "16";
            public const string Delivery = "15";
            public const string Invoice = "13";
            public const string CreditMemo = "14";
            public const string DownPayment = "203";
        }
    }
}
