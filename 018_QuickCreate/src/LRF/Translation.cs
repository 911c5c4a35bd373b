/*
 * Holds the add-on's English interface texts as public static fields. They are not readonly, so
 * any code can assign them, and readers see whatever value was assigned last.
 */
namespace QuickCreate.LRF
{
    /// <summary>
    /// Texts of quick create.
    /// </summary>
    public static class Translation
    {
        /// <summary>
        /// The label of the configuration switch stored as U_BOY_BP_CFTID.
        /// </summary>
        public static string CheckForFederalTaxIdDuplicates = "Check for federal tax ID duplicates";
        public static string CheckingCompanyStatus = "Checking company status...";
        public static string Configure = "Configure";
        /// <summary>
        /// The label of the configuration switch stored as U_BOY_BP_UBTANDST.
        /// </summary>
        public static string CreateAddressAsBothBillToAndShipTo = "Create the address as both bill-to and ship-to";
        public static string CurrentStatusOfCompanyIs = "The current status of the company is:";
        public static string DeselectingData = "Deselecting data...";
        /// <summary>
        /// A question meant for a yes or no answer.
        /// </summary>
        public static string FederalTaxIdIsAlreadyInUseDoYouWishToContinue = "The federal tax ID is already in use. Do you wish to continue?";
        /// <summary>
        /// The asterisk refers to a mark on field labels, so the text only fits a form whose
        /// searchable labels carry one.
        /// </summary>
        public static string FieldsMarkedWithAsteriskAreSearchable = "Fields marked with * are searchable";
        public static string Item = "Item";
        public static string NoProviderSelected = "No provider selected";
        public static string NoSearchTermsHaveBeenEntered = "No search terms have been entered";
        public static string OperationCompletedSuccessfully = "Operation completed successfully";
        public static string Position = "Position";
        public static string Provider = "Provider";
        public static string ProviderNotAvailable = "The provider's configuration is not part of this build";
        public static string QuickCreate = "Quick Create";
        public static string QuickCreateBPImport = "Quick Create BP Import";
        public static string QuickCreateBusinessPartnerFields = "Quick Create Business Partner Fields";
        public static string QuickCreateConfiguration = "Quick Create Configuration";
        public static string QuickCreateDataCleaner = "Quick Create Data Cleaner";
        public static string QuickCreateItem = "Quick Create Item";
        public static string QuickCreateMatchBpWithUid = "Quick Create Match BP with UID";
        /// <summary>
        /// A separate text for the single-result case, since the plural text below would read "1
        /// entries".
        /// </summary>
        public static string SearchCompleteOneEntryFound = "Search complete: one entry found";
        /// <summary>
        /// A composite format string: string.Format with 3 gives "Search complete: 3 entries
        /// found".
        /// </summary>
        public static string SearchCompleteXEntriesFound = "Search complete: {0} entries found";
        public static string SearchFinishedWithNoResult = "Search finished with no result";
        public static string SearchResult = "Search Result";
        public static string SelectingData = "Selecting data...";
        public static string SetDefault = "Set default";
        public static string Udf = "UDF";
        /// <summary>
        /// The label of the switch stored as U_BOY_UCCBP.
        /// </summary>
        public static string UseQuickCreateBusinessPartner = "Use quick create business partner";
        /// <summary>
        /// The label of the switch stored as U_BOY_UCCITM.
        /// </summary>
        public static string UseQuickCreateItem = "Use quick create item";
    }
}
