/*
 * Holds the toolbox's English texts as public static string fields. Several share their names with
 * the configuration switches in Toolbox.Model, for example UseLineSearch and
 * DocumentsConfig.UseLineSearch. Three of them are format strings with numbered placeholders.
 */
namespace Toolbox.LRF
{
    /// <summary>
    /// The toolbox's user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        public static string APasswordAlreadyExistsDoYouWantToGenerateANewOne = "A password already exists. Do you want to generate a new one?";
        public static string AutomaticTransferSum = "Fill in the amount automatically";
        public static string Banking = "Banking";
        public static string DefaultAccount = "Default account";
        public static string DefaultPaymentMeansIncoming = "Default payment means in incoming payments";
        public static string DefaultPaymentMeansOutgoing = "Default payment means in outgoing payments";
        public static string DefaultTab = "Default tab";
        public static string Documents = "Documents";
        public static string GeneratePasswordCtrlDblClick = "Generate password (Ctrl + double-click)";
        public static string GetUnits = "Copy the purchasing units to sales";
        public static string LineFoundOnPosition = "Line found on position";
        /// <summary>
        /// {0} sits inside single quotes, so a search for abc reads "No line containing 'abc' was
        /// found".
        /// </summary>
        public static string NoLineContainingFound = "No line containing '{0}' was found";
        public static string NothingWasEnteredInTheSearchField = "Nothing was entered in the search field";
        public static string PasswordGeneratorButton = "Show a password generator button";
        public static string PasswordLength = "Password length";
        /// <summary>
        /// The one placeholder is where the number of orders goes: 3 gives "...update the 3 open
        /// sales orders of the business partner?"
        /// </summary>
        public static string PaymentTermHasChanged = "The payment terms have changed. Do you want to update the {0} open sales orders of the business partner?";
        public static string SearchField = "Search field";
        public static string SearchingLine = "Searching line";
        public static string SearchLine = "Search line";
        public static string ToolboxConfiguration = "Toolbox configuration";
        public static string Update = "Update";
        public static string UpdateOfSalesOrdersIsComplete = "The update of the sales orders is complete";
        /// <summary>
        /// {0} is the order's position and {1} the total, so 2 and 5 give "Updating sales order 2
        /// of 5, please wait".
        /// </summary>
        public static string UpdatingSalesOrderPleaseWait = "Updating sales order {0} of {1}, please wait";
        public static string UseArrowKeyNavigationOnPrompts = "Choose the default button of message boxes with the arrow keys";
        public static string UseLineSearch = "Line search in documents";
        public static string UsePasswordGenerator = "Webshop password generator";
        public static string UseSaleToPurchaseDimensions = "Copy purchasing units and dimensions to sales";
        public static string UseStartInDescription = "Start in the description field";
        /// <summary>
        /// Switches named UseStartInName exist in three configuration groups: DocumentsConfig,
        /// BusinessPartnerConfig and BankingConfig.
        /// </summary>
        public static string UseStartInName = "Start in the name field";
        public static string UseUpdateOpenItems = "Refresh button on unpaid foreign currency documents";
        public static string UseUpdatePaymentTerm = "Update open sales orders when the payment terms change";
        public static string Usability = "Usability";
    }
}
