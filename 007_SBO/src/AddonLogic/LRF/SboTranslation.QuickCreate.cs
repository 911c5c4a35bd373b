namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// Framework texts used by quick create.
    /// </summary>
    public static partial class SboTranslation
    {
        public static string Active = "Active";
        public static string Add = "Add";
        public static string Default = "Default";
    }
}
