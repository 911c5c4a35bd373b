/*
 * Adds the account balance statement's English texts to the shared translation class; as writable
 * static fields, each can be replaced at run time, and every read returns the current value.
 */
namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// Framework texts used by the account balance statement.
    /// </summary>
    public static partial class SboTranslation
    {
        public static string Account = "Account";
        public static string BpCode = "BP code";
        public static string BpGroup = "BP group";
        public static string Customers = "Customers";
        public static string Date = "Date";
        public static string DueDate = "Due date";
        public static string From = "From";
        public static string NoData = "No data found";
        public static string Properties = "Properties";
        public static string Suppliers = "Suppliers";
        public static string To = "To";
    }
}
