/*
 * Holds the user-visible texts of print and delivery as public static string fields, in three
 * groups: setup labels, messages of report runs, and labels of the viewer, mass delivery preview,
 * pickers and help. The fields are not readonly, so assigning one at runtime changes the text for
 * every later read. Most texts are shown as they stand. A few contain composite-format slots such
 * as {0} and {1} and must be filled with string.Format and enough arguments, otherwise a
 * FormatException is thrown.
 */
namespace B1Print.LRF
{
    /// <summary>
    /// Print and delivery's user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        /// <summary>
        /// Field names and texts differ in places (AccountBalanceAgeBy reads "Account balance age
        /// by"). Code refers to the field name, so changing a text needs no change elsewhere, while
        /// renaming a field does.
        /// </summary>
        public static string AccountBalance = "Account balance";
        public static string AccountBalanceAgeBy = "Account balance age by";
        public static string AccountBalancePreviewIsDefault = "Account balance preview is default";
        public static string AccountBalanceSortingMethod = "Account balance sorting method";
        public static string ActionType = "Action type";
        /// <summary>
        /// Worded as a yes/no question, fit for a confirmation prompt; it has no slot for the
        /// configuration's name.
        /// </summary>
        public static string AreYouSureYouWishToRemoveTheSelectedConfiguration = "Are you sure you wish to remove the selected configuration?";
        public static string AsInReport = "As in report";
        public static string AssignNewCode = "Assign new code";
        public static string B1PrintAndDelivery = "Print and delivery";
        public static string CouldNotSaveDuringCloseSinceDataIsNotValid = "Could not save during close since the data is not valid";
        public static string CrystalDefinitionWithThisCodeAlreadyExists = "A report definition with this code already exists";
        public static string CrystalReportDefinition = "Report definition";
        public static string CrystalReportsRuntimeIsMissing = "The report runtime is missing";
        public static string DefaultAccountBalanceAction = "Default account balance action";
        public static string DefaultDunningWizardAction = "Default dunning wizard action";
        public static string DefaultMassDeliveryAction = "Default mass delivery action";
        public static string DoNothing = "Do nothing";
        public static string DocumentDate = "Document date";
        public static string DocumentNumber = "Document number";
        public static string DueDate = "Due date";
        public static string Edit = "Edit";
        public static string ErrorGettingParameters = "Error getting parameters";
        public static string ErrorNoFileSelected = "No file selected";
        public static string MassDelivery = "Mass delivery";
        public static string NameIsMissing = "Name is missing";
        public static string NoConfigurationsSelected = "No configurations selected";
        public static string ParametersUpdatedSucessfully = "Parameters updated successfully";
        public static string PostingDate = "Posting date";
        public static string PrintPreview = "Print preview";
        public static string RefreshParameters = "Refresh parameters";
        public static string ReportAction = "Report action";
        public static string ReportFileDoesNotExist = "Report file does not exist";
        public static string ReportIsMissing = "Report is missing";
        public static string ReportOptions = "Report options";
        public static string SaveAsFile = "Save as file";
        public static string SharedFolder = "Shared folder";
        public static string ShowAccountBalanceMenuitemUnderBusinessPartners = "Show account balance under Business Partners";
        /// <summary>
        /// Five texts, one per module, each naming the module whose menu the option concerns.
        /// </summary>
        public static string ShowMassDeliveryMenuitemUnderBanking = "Show mass delivery under Banking";
        public static string ShowMassDeliveryMenuitemUnderPurchasing = "Show mass delivery under Purchasing";
        public static string ShowMassDeliveryMenuitemUnderSales = "Show mass delivery under Sales";
        public static string ShowMassDeliveryMenuitemUnderSalesOpportunities = "Show mass delivery under Sales Opportunities";
        public static string ShowMassDeliveryMenuitemUnderService = "Show mass delivery under Service";
        public static string SubReportParameterWarning = "Parameter of a subreport";
        public static string TheFollowingDataIsMissing = "The following data is missing";
        public static string ThisDatabase = "This database";
        public static string ThisDatabaseCompatibleConnection = "This database (compatible connection)";
        public static string UnableToRemoveSinceItIsInUse = "Unable to remove since it is in use";
        public static string UpdatingParametersPleaseWait = "Updating parameters, please wait";
        public static string UseDeliveryLog = "Use delivery log";
        public static string UseExchange2013CompatiableOutlookSendMethod = "Use the Exchange 2013 compatible Outlook send method";

        // Report runs
        public static string CannotExecuteB1PrintAndDeliveryInAddOrUpdateMode = "Print and delivery cannot run while the document is being added or updated";
        /// <summary>
        /// Progress texts in this group end in "...", while result texts such as GenerationComplete
        /// do not.
        /// </summary>
        public static string GettingReportToUse = "Getting the report to use...";
        public static string GenerationComplete = "Generation complete";
        public static string DisplayingReport = "Displaying report...";
        public static string PrintingReport = "Printing report...";
        public static string SavingReport = "Saving report...";
        public static string CreatingEmail = "Creating e-mail...";
        public static string PreparingSQL = "Preparing SQL...";
        public static string CreatingActivity = "Creating activity...";
        public static string CreatingInternalMessage = "Creating internal message...";
        public static string Emailing = "Sending e-mails...";
        public static string DefaultPrinter = "Default printer";
        /// <summary>
        /// Two slots: {0} follows "Printed on" and {1} precedes "copies", e.g. the arguments P1 and
        /// 2 give "Printed on P1, 2 copies".
        /// </summary>
        public static string PrintedOnPrinterCopies = "Printed on {0}, {1} copies";
        /// <summary>
        /// One slot after "from"; calling string.Format without an argument throws a
        /// FormatException.
        /// </summary>
        public static string NumberOfCopiesCouldNotBeDetermined = "The number of copies could not be determined from {0}";
        /// <summary>
        /// {0} takes the activity number, e.g. 57 gives "Created activity number 57".
        /// </summary>
        public static string CreatedActivityWithNumber = "Created activity number {0}";
        /// <summary>
        /// Three slots. No space or punctuation sits between {0} and "subject:", so the value for
        /// {0} must bring its own separator, e.g. "list; " gives "To: list; subject: …".
        /// </summary>
        public static string ToSubjectAttachments = "To: {0}subject: {1}, attachments: {2}";
        public static string YouCantCreateACreateActivityActionOnAnObjectThatDoesNotHaveABusinessPartnerAttached = "An activity can only be created for a record with a business partner";
        public static string InternalPrint = "Internal print";
        public static string MassDeliveryPreview = "Mass delivery preview";
        public static string YouCannotCloseThisWindowWhileExecutingBatchRun = "The window cannot be closed while the mass delivery runs";
        /// <summary>
        /// Holds the same text as CreatingActivity; the fields are separate, so editing one leaves
        /// the other unchanged.
        /// </summary>
        public static string CreateActivity = "Creating activity...";
        public static string UserCanceledPrinterSelectionAbortingPrinting = "The printer selection was cancelled: nothing is printed";

        // Viewer, mass delivery preview, pickers and help
        public static string EmailCompleted = "E-mail completed";
        /// <summary>
        /// Refers the user to an error window rather than including the error text; there is no
        /// slot for it.
        /// </summary>
        public static string ErrorDuringEmailPleaseCheckErrorWindow = "The e-mail failed: see the error window";
        public static string OriginalWindowWasClosedSoUnableToEmail = "The window the report was run from is closed, so it cannot be e-mailed";
        /// <summary>
        /// From here on the texts are column labels, status values and picker captions. MappingDone
        /// is the only one with a slot.
        /// </summary>
        public static string DocumentNo = "Document no.";
        public static string TotalLC = "Total (LC)";
        public static string OpportunityName = "Opportunity name";
        public static string StartDate = "Start date";
        public static string Subject = "Subject";
        public static string Symptom = "Symptom";
        public static string Solution = "Solution";
        public static string Remarks = "Remarks";
        /// <summary>
        /// BoMType is followed by four value texts: Production, Assembly, Sales and Template.
        /// </summary>
        public static string BoMType = "BoM type";
        public static string Production = "Production";
        public static string Assembly = "Assembly";
        public static string Sales = "Sales";
        public static string Template = "Template";
        public static string Picker = "Picker";
        /// <summary>
        /// PartiallyPicked and PartiallyDelivered are separate texts, not built from Picked or
        /// another field.
        /// </summary>
        public static string Released = "Released";
        public static string Picked = "Picked";
        public static string PartiallyPicked = "Partially picked";
        public static string PartiallyDelivered = "Partially delivered";
        public static string Closed = "Closed";
        public static string AdditionalAttachments = "Additional attachments";
        public static string PathToFile = "Path to file";
        public static string DoubleClickACellToSelectAFile = "Double-click a cell to select a file";
        public static string IgnoreMissingAttachments = "Ignore missing attachments";
        public static string IgnoreProperties = "Ignore properties";
        public static string ClearSelection = "Clear selection";
        public static string Link = "Link";
        public static string StartingMapping = "Mapping the form's fields...";
        /// <summary>
        /// {0} takes the number of fields mapped, e.g. 12 gives "12 fields mapped".
        /// </summary>
        public static string MappingDone = "{0} fields mapped";
        public static string MapFormForDynamicSyntax = "Map form for dynamic syntax";
        /// <summary>
        /// A plain message with no slot for the file's path or name.
        /// </summary>
        public static string HelpNotFound = "The help file was not found";
    }
}
