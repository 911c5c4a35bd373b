using System;
using SBO.UI;

namespace FunctionButtons.View.FunctionExecution
{
    // SKELETON (helper fb-exec replaces this file with one file a class)
    public static class FormattedSearch { public static void Execute(string target, string formattedSearchField, string targetColumn, string targetIdentifier, B1Form form) { throw new NotImplementedException(); } }
    public static class UserDefinedMenu { public static void Execute(string menuUid) { throw new NotImplementedException(); } }
    public static class UserQuery { public static void Execute(string query) { throw new NotImplementedException(); } }
    public static class DataLauncher { public static void Execute(B1Form form) { throw new NotImplementedException(); } }
    public static class ExternalLauncher { public static void Execute(string parameters, int row, B1Form form) { throw new NotImplementedException(); } }
    public static class ActivateWindow
    {
        public static void ExecuteDefaultDocument(B1Form form, string salesMenu, string purchaseMenu) { throw new NotImplementedException(); }
        public static void ExecuteQuotation(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteOrder(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteSalesOpportunity(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteServiceCall(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteBankIn(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteBankOut(B1Form form) { throw new NotImplementedException(); }
        public static void ExecutePostingPeriod() { throw new NotImplementedException(); }
        public static void ExecuteReconciliation(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteGoodReceipt(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteGoodsIssue(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteInventoryTransfer(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteLastPricesReport(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteSpecialPrices(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteDiscountGroups(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteAgeing(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteActivity(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteBlanketAgreement(B1Form form) { throw new NotImplementedException(); }
        public static void ExecuteDownPayment(B1Form form) { throw new NotImplementedException(); }
    }
}
