namespace FunctionButtons.LRF
{
    /// <summary>
    /// The function buttons' user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        // Function buttons: setup, placing and right-click entries


        // Multi-buttons: setup, import and export


        // Running a button's function and the data launcher
        public static string AddElement = "Add element";
        public static string DataLauncher = "Data launcher";
        public static string DataLauncherArguments = "Arguments ($data: the element's data)";
        public static string DataLauncherData = "Data";
        public static string DataLauncherDescription = "Description";
        public static string DataLauncherFunctionName = "Name";
        public static string DataLauncherFunctions = "Functions";
        public static string DataLauncherNeedsASavedRecord = "The data launcher needs a saved record";
        public static string DataLauncherProgram = "Program";
        public static string DescriptionIsMissing = "The description is missing";
        public static string ErrorDuringActivationOfButton = "Error during activation of button";
        public static string FunctionSaved = "The function is saved";
        public static string Launch = "Launch";
        public static string MoveDown = "Move down";
        public static string MoveUp = "Move up";
        public static string NameAndProgramAreNeeded = "A function needs a name and a program";
        public static string NoFormattedSearchOnButton = "No formatted search is defined on this button";
        public static string NoMenuUidGiven = "No menu is given for this button";
        public static string RemoveElement = "Remove";
        public static string RemoveFunction = "Remove";
        public static string SaveFunction = "Save";
        public static string SelectAFunctionFirst = "Select a function first";
        public static string SelectAnElementFirst = "Select an element first";
        public static string UserQuery = "User query";
        public static string UserQueryFailed = "The user query failed";
        public static string UserQueryNotFound = "The user query does not exist";


    }
}
