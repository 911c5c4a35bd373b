namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// Framework texts used by print and delivery (part 013).
    /// </summary>
    public static partial class SboTranslation
    {
        public static string Configuration = "Configuration";
        public static string Print = "Print";
        public static string Report = "Report";
    }
}
