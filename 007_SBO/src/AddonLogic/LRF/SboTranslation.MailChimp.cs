namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// Framework texts used by the mailing-list sync (part 016).
    /// </summary>
    public static partial class SboTranslation
    {
        public static string Year = "Year";
    }
}
