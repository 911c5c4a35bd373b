namespace SBO.UI
{
    /// <summary>
    /// The client's yes/no values as stored in check boxes and Y/N fields.
    /// </summary>
    public static class Y
    {
        public const string Yes = "Y";
        public const string No = "N";
    }
}
