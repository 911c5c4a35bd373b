namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// The framework's user-visible texts, in English.
    /// </summary>
    public static class SboTranslation
    {
        public static string InvalidTimeValue = "Invalid time value";
        public static string No = "No";
        public static string Yes = "Yes";
    }
}
