namespace SBO.AddonLogic.LRF
{
    /// <summary>
    /// Framework texts used by the exchange rates (part 015).
    /// </summary>
    public static partial class SboTranslation
    {
        public static string Username = "User name";
    }
}
