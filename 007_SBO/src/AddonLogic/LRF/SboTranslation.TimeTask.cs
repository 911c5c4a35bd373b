namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// Framework texts used by the task wizard (part 012).
    /// </summary>
    public static partial class SboTranslation
    {
        public static string Description = "Description";
        public static string Employee = "Employee";
        public static string Employees = "Employees";
        public static string Item = "Item";
        public static string ProfitCenter = "Profit center";
    }
}
