/*
 * Adds the validation system's English texts: comparison names such as Contains and GreaterThan,
 * list editing actions, and labels for form types, items and menus. Each is a label only; nothing
 * here ties a text to the comparison it names.
 */
namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// Framework texts used by the validation system (rules, their comparers and the tab editor).
    /// </summary>
    public static partial class SboTranslation
    {
        public static string Comments = "Comments";
        public static string Contains = "Contains";
        public static string Formtype = "Form type";
        public static string GreaterThan = "Greater than";
        public static string GreaterThanOrEqual = "Greater than or equal";
        /// <summary>
        /// Has the same text as Item in the task wizard part but is a separate field, so the two
        /// can be translated differently.
        /// </summary>
        public static string GuiItem = "Item";
        public static string HanaConversionTool = "HANA conversion tool";
        public static string Ignore = "Ignore";
        public static string LessThan = "Less than";
        public static string LessThanOrEqual = "Less than or equal";
        public static string MenuUid = "Menu UID";
        public static string MoveDown = "Move down";
        public static string MoveUp = "Move up";
        public static string NoLineSelected = "No line selected";
        public static string NotEqual = "Not equal";
        public static string StartsWith = "Starts with";
        public static string Update = "Update";
    }
}
