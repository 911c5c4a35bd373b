namespace SBO.UI
{
    /// <summary>
    /// The item ids the client gives the standard buttons of every form.
    /// </summary>
    public struct ButtonID
    {
        public const string OK = "1";
        public const string Cancel = "2";
    }
}
