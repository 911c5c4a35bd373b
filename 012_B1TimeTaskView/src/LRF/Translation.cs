/*
 * Holds the add-on's user-visible English texts as public static fields, which other code reads
 * directly. The fields are not readonly, so assigning one at run time changes the text for every
 * later reader. Texts with placeholders are filled through string.Format by their callers.
 */
namespace B1TimeTask.LRF
{
    /// <summary>
    /// The module's user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        public static string AreYouSureYouWishToCreateTheShownTasks = "Are you sure you wish to create the shown tasks?";
        public static string B1TimeTask = "B1 Time Task";
        public static string Back = "< Back";
        public static string BillingFormat = "Billing format";
        public static string BillingType = "Billing type";
        public static string BudgetHours = "Budget hours";
        /// <summary>
        /// Used together with SalesOrder as the display texts of the connected object types "2" and
        /// "17".
        /// </summary>
        public static string BusinessPartner = "Business partner";
        public static string ChooseAllocatedEmployees = "Choose allocated employees";
        public static string ChooseConnectedObjects = "Choose connected objects";
        public static string ConnectedObjectId = "Connected object";
        public static string ConnectionType = "Connection type";
        public static string Create = "Create";
        public static string CreateTasks = "Create tasks";
        public static string Detailed = "Detailed";
        public static string EmpId = "Employee ID";
        public static string EmployeeNotFoundError = "Employee not found:";
        public static string ExpectedBillingDate = "Expected billing date";
        public static string ExternalRemark = "External remark";
        /// <summary>
        /// {0} receives a field caption, for example "Budget hours cannot be negative".
        /// </summary>
        public static string FieldCannotBeNegative = "{0} cannot be negative";
        /// <summary>
        /// ValidateTask also uses this for fields that are set but invalid, such as a fixed price
        /// of zero.
        /// </summary>
        public static string FieldIsMandatory = "{0} is mandatory";
        public static string FixedPrice = "Fixed price";
        public static string GeneralData = "General data";
        public static string Hours = "Hours";
        public static string InternalRemark = "Internal remark";
        public static string Next = "Next >";
        public static string NoConnectedObjectsSelected = "No connected objects are selected";
        public static string NoOwner = "No owner";
        public static string PerEmployee = "Per employee";
        public static string SalesOrder = "Sales order";
        public static string StartDate = "Start date";
        public static string Summarized = "Summarized";
        public static string Summary = "Summary";
        public static string TaskCreationWizard = "Task creation wizard";
        public static string TaskCreationWizardWelcomeText1 = "Welcome to the task creation wizard.";
        public static string TaskCreationWizardWelcomeText2 = "It creates one task for each business partner you choose, with the same data and employees.";
        public static string TaskCreationWizardWelcomeText3 = "Press Next to begin.";
        /// <summary>
        /// {0} is the Name caption, {1} the task name and {2} the connected object's Id, for
        /// example "Name: a task 'Install' already exists for C100".
        /// </summary>
        public static string TaskNameAlreadyExists = "{0}: a task '{1}' already exists for {2}";
        public static string TaskType = "Task type";
        public static string TasksThatWillBeCreated = "Tasks that will be created";
        public static string TasksWereCreatedSuccessfully = "The tasks were created successfully";
        public static string TheFollowingFieldsAreMandatory = "The following fields are mandatory:";
        /// <summary>
        /// The billing-type texts here and the format texts (Summarized, PerEmployee, Detailed) are
        /// paired with enum values to build the combo valid values.
        /// </summary>
        public static string TimeAndMaterial = "Time and material";
        public static string UnknownObjectType = "Unknown object type";
    }
}
