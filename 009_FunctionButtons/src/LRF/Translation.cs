namespace FunctionButtons.LRF
{
    /// <summary>
    /// The function buttons' user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        // Function buttons: setup, placing and right-click entries
        public static string AddFunctionButtonsToThisWindow = "Add function buttons to this window";
        public static string ButtonWidth = "Button width";
        public static string Caption = "Caption";
        public static string EditFunctionButtonsOnThisWindow = "Edit function buttons on this window";
        public static string ErrorDuringActivationOfButton = "Error during activation of the button";
        public static string FormHeight = "Form height";
        public static string FormType = "Form type";
        public static string FormWidth = "Form width";
        public static string FormattedSearchColumn = "FS column";
        public static string FormattedSearchIdentifier = "FS identifier";
        public static string FormattedSearchTarget = "FS target";
        public static string Function = "Function";
        public static string FunctionButtonConfiguration = "Function buttons";
        public static string GoToThisButtonsMultiButton = "Go to this button's multi-button";
        public static string GoToThisButtonsUniversalFunction = "Go to this button's universal function";
        public static string InAddMode = "Add mode";
        public static string InFindMode = "Find mode";
        public static string InOkMode = "OK mode";
        public static string ItemUid = "Item UID";
        public static string MissingUfCode = "One or more lines run a universal function but have no universal function code";
        public static string MultiButton = "Multi-button";
        public static string NewWithShortcut = "New";
        public static string NoFormtypeWasProvidedInTheConfiguration = "No form type was provided in the configuration";
        public static string NoLineSelected = "No line selected";
        public static string OneOrMoreLinesIsMissingAnItemUid = "One or more lines are missing an item UID";
        public static string UniversalFunction = "Universal function";


        // Multi-buttons: setup, import and export


        // Running a button's function and the data launcher


    }
}
