using System.Linq;
using SBO.UI;

namespace FunctionButtons.View.FunctionExecution
{
    /// <summary>
    /// Opens one of the client's windows through its menu entry (new document, payment, report…)
    /// and, where the new window is about a business partner, hands it the partner of the window
    /// the button is on (a partner's master data, a document or a payment).
    /// </summary>
    public static class ActivateWindow
    {
        // The client's menu entries of the windows the buttons open.
        private const string SalesQuotationMenu = "2049";
        private const string SalesOrderMenu = "2050";
        private const string PurchaseOrderMenu = "2305";
        private const string ArDownPaymentMenu = "2071";
        private const string ApDownPaymentMenu = "2317";
        private const string ActivityMenu = "2563";
        private const string SalesOpportunityMenu = "2566";
        private const string IncomingPaymentsMenu = "2817";
        private const string OutgoingPaymentsMenu = "2818";
        private const string GoodsReceiptMenu = "3078";
        private const string GoodsIssueMenu = "3079";
        private const string InventoryTransferMenu = "3080";
        private const string ServiceCallMenu = "3587";
        private const string PostingPeriodsMenu = "8456";
        private const string ReconciliationMenu = "9459";
        private const string SpecialPricesMenu = "11778";
        private const string DiscountGroupsMenu = "11786";
        private const string LastPricesReportMenu = "12545";
        private const string AgeingMenu = "1794";
        private const string BlanketAgreementMenu = "1062";

        // The client's purchasing documents (quotation, order, goods receipt PO, goods return, A/P
        // invoice, A/P credit memo, A/P down payment, request).
        private static readonly string[] PurchaseFormTypes = { "540000988", "142", "143", "182", "141", "181", "65301", "1470000200" };

        /// <summary>
        /// Opens a new document of the sales side, or of the purchasing side when the button is
        /// on a purchasing document or on a vendor, with the partner filled in.
        /// </summary>
        public static void ExecuteDefaultDocument(B1Form form, string salesMenu, string purchaseMenu)
        {
            OpenWithPartner(IsPurchase(form) ? purchaseMenu : salesMenu, form, "4");
        }

        public static void ExecuteQuotation(B1Form form) { OpenWithPartner(SalesQuotationMenu, form, "4"); }

        public static void ExecuteOrder(B1Form form) { ExecuteDefaultDocument(form, SalesOrderMenu, PurchaseOrderMenu); }

        public static void ExecuteDownPayment(B1Form form) { ExecuteDefaultDocument(form, ArDownPaymentMenu, ApDownPaymentMenu); }

        public static void ExecuteBankIn(B1Form form) { OpenWithPartner(IncomingPaymentsMenu, form, "5"); }

        public static void ExecuteBankOut(B1Form form) { OpenWithPartner(OutgoingPaymentsMenu, form, "5"); }

        public static void ExecuteSalesOpportunity(B1Form form) { Open(SalesOpportunityMenu); }

        public static void ExecuteServiceCall(B1Form form) { Open(ServiceCallMenu); }

        public static void ExecuteActivity(B1Form form) { Open(ActivityMenu); }

        public static void ExecutePostingPeriod() { Open(PostingPeriodsMenu); }

        public static void ExecuteReconciliation(B1Form form) { Open(ReconciliationMenu); }

        public static void ExecuteGoodReceipt(B1Form form) { Open(GoodsReceiptMenu); }

        public static void ExecuteGoodsIssue(B1Form form) { Open(GoodsIssueMenu); }

        public static void ExecuteInventoryTransfer(B1Form form) { Open(InventoryTransferMenu); }

        public static void ExecuteLastPricesReport(B1Form form) { Open(LastPricesReportMenu); }

        public static void ExecuteSpecialPrices(B1Form form) { Open(SpecialPricesMenu); }

        public static void ExecuteDiscountGroups(B1Form form) { Open(DiscountGroupsMenu); }

        public static void ExecuteAgeing(B1Form form) { Open(AgeingMenu); }

        public static void ExecuteBlanketAgreement(B1Form form) { Open(BlanketAgreementMenu); }

        private static B1Form Open(string menuUid)
        {
            B1MenuItem.ActivateMenuItem(menuUid);
            return B1Form.ActiveForm;
        }

        /// <summary>
        /// Opens the window and writes the calling window's partner into its partner item.
        /// </summary>
        private static void OpenWithPartner(string menuUid, B1Form form, string partnerItemUid)
        {
            string cardCode = GetPartner(form);
            B1Form opened = Open(menuUid);
            if (!string.IsNullOrEmpty(cardCode) && opened != null && opened.UniqueID != form.UniqueID)
            {
                opened.Items[partnerItemUid].ItemValue = cardCode;
            }
        }

        /// <summary>
        /// The partner the window shows: the partner's code on its master data, the document's or
        /// payment's partner; empty on other windows.
        /// </summary>
        private static string GetPartner(B1Form form)
        {
            switch (form.TypeEx)
            {
                case "134":
                case "170":
                case "426":
                    return form.Items["5"].ItemValue;
                default:
                    return IsDocument(form) ? form.Items["4"].ItemValue : string.Empty;
            }
        }

        private static bool IsDocument(B1Form form)
        {
            return PurchaseFormTypes.Contains(form.TypeEx) || new[] { "149", "139", "140", "180", "133", "179", "65300" }.Contains(form.TypeEx);
        }

        private static bool IsPurchase(B1Form form)
        {
            if (form.TypeEx == "134" && form.DBDatasources.Contains("OCRD"))
            {
                return form.DBDatasources["OCRD"].GetValueAsString("CardType") == "S";
            }
            return PurchaseFormTypes.Contains(form.TypeEx);
        }
    }
}
