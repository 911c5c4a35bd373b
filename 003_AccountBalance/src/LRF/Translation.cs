/*
 * Holds the account balance statement's English texts as public static string fields that its code
 * reads by name, such as the menu caption in Module.SetupMenuItems and the captions of the
 * properties dialog. Being fields rather than constants, each text is read when it is used, so a
 * value assigned at run time shows in any caption or message built afterwards.
 */
namespace AccountBalance.LRF
{
    /// <summary>
    /// The account balance statement's user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        /// <summary>
        /// Caption of both menu entries the module adds, BOY_10_KONTOUDTOG1 and BOY_10_KONTOUDTOG2.
        /// </summary>
        public static string AccountBalanceReport = "Account Balance";
        public static string AddToInvoiceTable = "Add to invoice table";
        public static string AllProperties = "Properties";
        /// <summary>
        /// And and Or label the two option buttons of PropertiesForm; its OK handler passes the
        /// choice on as "A" or "O".
        /// </summary>
        public static string And = "And";
        public static string AssociatedProgramNotFoundAcrobatReader = "No program is associated with PDF files. Please install a PDF reader (e.g. Acrobat Reader)";
        public static string Balance = "Balance";
        public static string BusinessPartnerFinish = "Business partner to";
        public static string BusinessPartnerStart = "Business partner from";
        public static string Credit = "Credit";
        public static string CustomerNo = "Customer no.";
        public static string Debit = "Debit";
        public static string ExcludeDocThatAreNotYetDue = "Exclude documents that are not yet due";
        public static string GeneratingData = "Generating account balance";
        public static string IgnoreProperties = "Ignore properties";
        /// <summary>
        /// The three labels name consecutive day ranges, 0 to 30, 31 to 60 and 61 and up, so
        /// together they leave no gap.
        /// </summary>
        public static string Interval0To30Days = "0-30 days";
        public static string Interval31To60Days = "31-60 days";
        public static string Interval61PlusDays = "61+ days";
        public static string NoDueDateChosen = "No due date chosen";
        public static string NoTermFinishDateChosen = "No period end chosen";
        public static string NoTermStartDateChosen = "No period start chosen";
        public static string NotDue = "Not due";
        public static string NumberOfLinesPerPage = "Lines per page";
        public static string OpeningBalance = "Opening balance";
        public static string Or = "Or";
        public static string PayInForm = "Payment slip (FIK)";
        public static string PayInFormOnlyFIKNo = "Payment slip: only the FIK number";
        public static string PayInFormWithBpAlphaNumericNumbersNotSupported = "Payment slips are not supported for business partners with alphanumeric codes";
        public static string Payment = "Payment";
        public static string Period = "Period";
        public static string Printed = "Printed";
        public static string Reference = "Reference";
        public static string RegNo = "Reg. no.";
        public static string ShowAmountAndDueDate = "Show amount and due date";
        public static string ShowBpWithNoTransactionsButPrimo = "Show business partners without transactions but with an opening balance";
        public static string ShowDueAmounts = "Show due amounts";
        public static string ShowOpenTransactionsOnly = "Show open transactions only";
        public static string TermBuy = "Balance";
        public static string TermFinishDate = "Period end";
        public static string TermFrom = "Period from";
        public static string TermStartDate = "Period start";
        public static string TermTo = "Period to";
        public static string Text = "Text";
        public static string ThereIsAlreadyAnAccountBalanceOpenCloseItAndTryAgain = "An account balance is already open. Close it and try again";
        public static string TotalTransactions = "Total";
        /// <summary>
        /// A format string: Module.ValidateNumericValue fills {0} with min and {1} with max, so min
        /// 1 and max 99 give "The value must be a whole number from 1 to 99"; a literal brace added
        /// here would have to be doubled.
        /// </summary>
        public static string ValueMustBeBetween = "The value must be a whole number from {0} to {1}";
    }
}
