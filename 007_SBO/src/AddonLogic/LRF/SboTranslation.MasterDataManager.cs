/*
 * Adds English texts for the master data managers, among them time units, the levels High, Medium
 * and Low, and labels for codes, names and states. Like every part, these are writable statics, so
 * a reassigned text replaces the English for every later reader.
 */
namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// Framework texts the master data managers use.
    /// </summary>
    public static partial class SboTranslation
    {
        public static string Advanced = "Advanced";
        public static string Cancelled = "Cancelled";
        public static string Closed = "Closed";
        public static string Days = "Days";
        public static string High = "High";
        public static string Hours = "Hours";
        public static string Low = "Low";
        public static string Medium = "Medium";
        public static string Minutes = "Minutes";
        public static string Months = "Months";
        public static string Weeks = "Weeks";
        public static string BpName = "BP name";
        public static string Document = "Document";
        public static string General = "General";
        public static string Inactive = "Inactive";
        public static string ItemCode = "Item code";
        public static string ItemName = "Item name";
        public static string Meeting = "Meeting";
        public static string Note = "Note";
        public static string Owner = "Owner";
        public static string PhoneCall = "Phone call";
        public static string Planned = "Planned";
        public static string Property = "Property";
        public static string Released = "Released";
        /// <summary>
        /// Inside this class the simple name Status refers to this string field, not to any type of
        /// that name, because member lookup finds the field first.
        /// </summary>
        public static string Status = "Status";
        public static string Task = "Task";
        public static string Udf = "UDF";
    }
}
