/*
 * Holds the English texts that the function-button screens and messages show, as public static
 * string fields grouped by area. The groups cover setting up and placing buttons, setting up,
 * importing and exporting multi-buttons, and running a button's function and the data launcher.
 * The fields are not readonly or const, so other code can assign different texts at run time.
 */
namespace FunctionButtons.LRF
{
    /// <summary>
    /// The function buttons' user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        // Function buttons: setup, placing and right-click entries
        public static string AddFunctionButtonsToThisWindow = "Add function buttons to this window";
        /// <summary>
        /// Button width, form height and form width label the numeric size fields of a
        /// Configuration.
        /// </summary>
        public static string ButtonWidth = "Button width";
        public static string Caption = "Caption";
        public static string EditFunctionButtonsOnThisWindow = "Edit function buttons on this window";
        public static string ErrorDuringActivationOfButton = "Error during activation of the button";
        public static string FormHeight = "Form height";
        public static string FormType = "Form type";
        public static string FormWidth = "Form width";
        /// <summary>
        /// The three FS texts label a button's formatted-search fields: FormattedSearchTarget,
        /// FormattedSearchTargetColumn and FormattedSearchTargetIdentifier.
        /// </summary>
        public static string FormattedSearchColumn = "FS column";
        public static string FormattedSearchIdentifier = "FS identifier";
        public static string FormattedSearchTarget = "FS target";
        public static string Function = "Function";
        public static string FunctionButtonConfiguration = "Function buttons";
        public static string GoToThisButtonsMultiButton = "Go to this button's multi-button";
        public static string GoToThisButtonsUniversalFunction = "Go to this button's universal function";
        /// <summary>
        /// The three mode texts label a button's ActiveInAddMode, ActiveInFindMode and
        /// ActiveInOkMode flags.
        /// </summary>
        public static string InAddMode = "Add mode";
        public static string InFindMode = "Find mode";
        public static string InOkMode = "OK mode";
        public static string ItemUid = "Item UID";
        /// <summary>
        /// Shown when a configuration line's function needs a universal function but the line has
        /// no universal function code.
        /// </summary>
        public static string MissingUfCode = "One or more lines run a universal function but have no universal function code";
        public static string MultiButton = "Multi-button";
        public static string NewWithShortcut = "New";
        public static string NoFormtypeWasProvidedInTheConfiguration = "No form type was provided in the configuration";
        public static string NoLineSelected = "No line selected";
        public static string OneOrMoreLinesIsMissingAnItemUid = "One or more lines are missing an item UID";
        public static string UniversalFunction = "Universal function";


        // Multi-buttons: setup, import and export
        public static string AssignNewCode = "Assign new code";
        public static string CodeAssignedDuringImport = "Code Assigned During Import";
        public static string CodeFromImportFile = "Code From Import File";
        /// <summary>
        /// Ends in a colon and a space, so the error text can be appended directly after it.
        /// </summary>
        public static string CouldNotImportConfiguration = "Could not import the configuration: ";
        /// <summary>
        /// A composite format text that needs three arguments. The question "Continue the import?"
        /// follows {2} directly, so {2} carries whatever separates it from the error in {1}.
        /// </summary>
        public static string ErrorDuringImportOfMultiButtonsContinueImport = "Error during import of multi-button {0}: {1}{2}Continue the import?";
        public static string ImportContainedMbCodeMappings = "The import gave some multi-buttons new codes";
        /// <summary>
        /// Ends in a full stop and a space, so further text can follow it in the same message.
        /// </summary>
        public static string MbAlreadyExistImportWithNewCode = "The multi-button code already exists: it is imported with a new code. ";
        public static string MultiButtonCodeMustBeANumber = "The multi-button's code must be a number";
        public static string MultiButtonConfiguration = "Multi-Button Configuration";
        public static string MultiButtonFileKind = "multi-button";
        public static string MultiButtonLineNeedsCaptionAndFunction = "Every line needs a caption and a function";
        /// <summary>
        /// Function 036 is the code for which a multi-button line's UniversalFunction field is
        /// used.
        /// </summary>
        public static string MultiButtonLineNeedsUniversalFunction = "A line with function 036 needs a universal function";
        public static string MultiButtonNameIsMissing = "The multi-button has no name";
        public static string NoConfigurationsSelected = "No configurations selected";
        public static string OneOrMoreUniversalFunctionsAreMissing = "One or more universal functions are missing";
        /// <summary>
        /// Takes two arguments, the multi-button and then the universal function.
        /// UniversalFunctionOnLinelevelDoesNotExist takes only the universal function.
        /// </summary>
        public static string UniversalFunctionForConfigurationDoesNotExist = "Multi-button {0}: the universal function {1} does not exist";
        public static string UniversalFunctionOnLinelevelDoesNotExist = "The universal function {0} does not exist";


        // Running a button's function and the data launcher
        public static string AddElement = "Add element";
        public static string DataLauncher = "Data launcher";
        /// <summary>
        /// "$data" in this label names the placeholder in a DataLauncherFunction's arguments that
        /// is replaced by the element's data.
        /// </summary>
        public static string DataLauncherArguments = "Arguments ($data: the element's data)";
        public static string DataLauncherData = "Data";
        public static string DataLauncherDescription = "Description";
        public static string DataLauncherFunctionName = "Name";
        public static string DataLauncherFunctions = "Functions";
        public static string DataLauncherNeedsASavedRecord = "The data launcher needs a saved record";
        public static string DataLauncherProgram = "Program";
        public static string DescriptionIsMissing = "The description is missing";
        public static string FunctionSaved = "The function is saved";
        public static string Launch = "Launch";
        public static string MoveDown = "Move down";
        public static string MoveUp = "Move up";
        public static string NameAndProgramAreNeeded = "A function needs a name and a program";
        public static string NoFormattedSearchOnButton = "No formatted search is defined on this button";
        public static string NoMenuUidGiven = "No menu is given for this button";
        public static string RemoveElement = "Remove";
        /// <summary>
        /// RemoveElement and RemoveFunction share the text "Remove" but are separate fields, so
        /// changing one leaves the other as it is.
        /// </summary>
        public static string RemoveFunction = "Remove";
        public static string SaveFunction = "Save";
        public static string SelectAFunctionFirst = "Select a function first";
        public static string SelectAnElementFirst = "Select an element first";
        public static string UserQuery = "User query";
        public static string UserQueryFailed = "The user query failed";
        public static string UserQueryNotFound = "The user query does not exist";


    }
}
