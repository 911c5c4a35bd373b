/*
 * Holds the framework's general English texts as public static string fields of a class split over
 * several files, one per feature. Values are set by the type initializer, which
 * ModuleAdapterController.FindAndApplyLanguages forces for a module's types in namespaces ending
 * in .LRF; since the fields are neither const nor readonly, other code can overwrite them, and
 * each read returns the current value. Several texts are composite format strings with numbered
 * placeholders.
 */
namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// The framework's user-visible texts, in English.
    /// </summary>
    public static partial class SboTranslation
    {
        /// <summary>
        /// AddComplete and UpdateComplete hold short past-tense forms, not the words Add and
        /// Update, which are separate fields in other parts.
        /// </summary>
        public static string AddComplete = "Added";
        public static string Address = "Address";
        public static string All = "All";
        public static string And = "And";
        public static string AttemptToFixTheSqlCasing = "Attempt to fix the SQL casing";
        public static string Cancel = "Cancel";
        public static string ChooseFolder = "Choose a folder";
        public static string City = "City";
        public static string Code = "Code";
        public static string CompanyName = "Company name";
        public static string Configurations = "Configurations";
        public static string ContactPerson = "Contact person";
        public static string ConversionComplete = "Conversion complete";
        /// <summary>
        /// The {0} in this and the following Copy texts takes one value; if formatted with one
        /// argument, a translation that adds {1} makes string.Format throw FormatException, and one
        /// that drops {0} hides the value.
        /// </summary>
        public static string CopyColumnUid = "Copy column UID: {0}";
        public static string CopyDocEntry = "Copy DocEntry: {0}";
        public static string CopyFormtype = "Copy form type: {0}";
        public static string CopyItemSyntax = "Copy item syntax: {0}";
        public static string CopyItemUid = "Copy item UID: {0}";
        public static string CopyObjectType = "Copy object type: {0}";
        public static string CopySystemInformation = "Copy system information";
        public static string CopyTableFieldname = "Copy field name: {0}";
        public static string CopyTableName = "Copy table name: {0}";
        public static string CopyTableSyntax = "Copy table syntax: {0}";
        public static string CopyValue = "Copy value: {0}";
        public static string CouldNotCreateDemoLicense = "The demo license could not be created";
        public static string CouldNotShowSystemInformationProperly = "Could not show the system information properly";
        public static string Country = "Country";
        public static string DemoRegistrationCompleteTheAddonIsNowReadyToUse = "Demo registration complete: the add-on is now ready to use";
        public static string Email = "E-mail";
        public static string Export = "Export";
        public static string ExportComplete = "Export complete";
        /// <summary>
        /// ImportSelectedXConfigurations below has the same shape: a question with a single
        /// placeholder.
        /// </summary>
        public static string ExportSelectedXConfigurations = "Export the {0} selected configurations?";
        public static string Find = "Find";
        public static string Folder = "Folder";
        public static string FolderToExportTo = "Folder to export to";
        public static string FolderToImportFrom = "Folder to import from";
        public static string FormNotReadyForHistoryModePleaseCloseAndReopenTheForm = "The form is not ready for history mode. Please close and reopen the form";
        public static string FormSpy = "Form Spy";
        /// <summary>
        /// The day count is written into the text itself, not a placeholder, so changing it means
        /// editing this string, and the field name would then no longer match.
        /// </summary>
        public static string IfYouWouldLikeA20DayFREEDemoVersionPlease = "If you would like a 20 day FREE demo version, please fill in the fields below.";
        public static string Import = "Import";
        public static string ImportComplete = "Import complete";
        public static string ImportSelectedXConfigurations = "Import the {0} selected configurations?";
        public static string Include = "Include";
        public static string InvalidCustomerId = "The license is not valid for this customer";
        public static string InvalidNumberOfAssignedUsers = "More users are assigned than the license allows";
        public static string InvalidProductId = "The license is not valid for this product";
        public static string InvalidTimeValue = "Invalid time value";
        /// <summary>
        /// Takes two placeholders, {0} before {1}; a translation may reorder them, since
        /// string.Format places values by index, not by their position in the text.
        /// </summary>
        public static string LicenseIsOnlyValidFromTo = "The license is only valid from {0} to {1}";
        public static string MaxNumberOfDatabasesExceeded = "{0} is used in more databases than the license allows";
        public static string Name = "Name";
        public static string No = "No";
        public static string NoFolderSelected = "No folder selected";
        public static string NoMatchingRecordsFound = "No matching records found";
        public static string NoSqlProvided = "No SQL provided";
        /// <summary>
        /// One placeholder, like MaxNumberOfDatabasesExceeded; the other license texts here carry
        /// none, except LicenseIsOnlyValidFromTo with two.
        /// </summary>
        public static string NoValidLicense = "No valid license was found for {0}";
        public static string None = "None";
        public static string ParticipateInFeedback = "Do you want to take part in the usage feedback? Once a month the add-on then reports which functions the company uses.";
        public static string NothingToCopyPleaseTryAgain = "Nothing to copy, please try again";
        public static string Ok = "OK";
        public static string Or = "Or";
        /// <summary>
        /// Ends with a colon and a space, so text joined after it reads on without extra spacing; a
        /// translation must keep that trailing space.
        /// </summary>
        public static string PleaseProvide = "Please provide: ";
        /// <summary>
        /// Named ProductIdentifier, but its text is just "Product", a label rather than an
        /// identifier value.
        /// </summary>
        public static string ProductIdentifier = "Product";
        public static string ProvideTheInformationBelowToRegisterForFree = "Provide the information below to register for free.";
        public static string Remarks = "Remarks";
        public static string Reseller = "Reseller";
        public static string SaveCurrentWindowAsXml = "Save current window as XML";
        public static string Send = "Send";
        public static string ShutdownAddon = "Shut down the add-on";
        public static string SignupForDemoLicense = "Sign up for a demo license";
        public static string TooHighVersion = "The license is not valid for this version";
        public static string UnfreezeCurrentWindow = "Unfreeze current window";
        public static string UpdateComplete = "Updated";
        public static string UserNotAssignedLicense = "The user is not assigned a license";
        public static string WeCouldNotFindAValidLicenseForThisAddon = "We could not find a valid license for this add-on.";
        public static string XmlMode = "XML mode";
        public static string Yes = "Yes";
        public static string ZipCode = "Zip code";
    }
}
