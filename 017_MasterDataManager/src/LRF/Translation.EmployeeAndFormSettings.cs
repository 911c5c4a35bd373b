/*
 * Adds the English texts of the employee manager and the form settings manager to the partial
 * Translation class. These are tab and field captions, the questions asked before updating or
 * deleting employees, and the source and target labels.
 */
namespace MasterDataManager.LRF
{
    /// <summary>
    /// Texts of the employee manager and the form settings manager forms.
    /// </summary>
    public static partial class Translation
    {
        /// <summary>
        /// Mutable static fields, so any code can assign a different text and later reads pick it
        /// up.
        /// </summary>
        public static string Action = "Action";
        public static string Administration = "Administration";
        /// <summary>
        /// {0} is a format placeholder in both employee questions and must survive any replacement
        /// text.
        /// </summary>
        public static string AreYouSureYouWishToDeleteTheSelectedEmployees = "Are you sure you wish to delete the {0} selected employees?";
        public static string AreYouSureYouWishToUpdateTheSelectedEmployees = "Are you sure you wish to update the {0} selected employees?";
        public static string Branch = "Branch";
        public static string Citizenship = "Citizenship";
        public static string CountryOfBirth = "Country of birth";
        public static string DeleteSelectedEmployees = "Delete selected employees";
        public static string Department = "Department";
        public static string EmployeeCost = "Employee cost";
        public static string EmployeeCostCurrency = "Employee cost currency";
        public static string EmployeeCostUnit = "Employee cost unit";
        /// <summary>
        /// EmployeeId and ManagerEmployeeId are separate captions, the second naming the manager by
        /// an employee ID.
        /// </summary>
        public static string EmployeeId = "Employee ID";
        public static string Finance = "Finance";
        public static string Gender = "Gender";
        public static string JobTitle = "Job title";
        public static string ManagerEmployeeId = "Manager (employee ID)";
        public static string MaritalStatus = "Marital status";
        public static string Personal = "Personal";
        public static string Position = "Position";
        public static string Role = "Role";
        public static string RoleInTeam = "Role in team";
        public static string RolesAndTeams = "Roles and teams";
        public static string Salary = "Salary";
        public static string SalaryCurrency = "Salary currency";
        public static string SalaryUnit = "Salary unit";
        public static string Source = "Source";
        /// <summary>
        /// Source and Target each come with a folder and a user caption.
        /// </summary>
        public static string SourceFolder = "Source folder";
        public static string SourceUser = "Source user";
        public static string Target = "Target";
        public static string TargetFolder = "Target folder";
        public static string Team = "Team";
        public static string TerminationDate = "Termination date";
        public static string TerminationReason = "Termination reason";
        public static string Users = "Users";
    }
}
