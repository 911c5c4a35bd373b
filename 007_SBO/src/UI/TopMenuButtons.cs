namespace SBO.UI
{
    /// <summary>
    /// The client's own buttons at the bottom left of a form (and of its choose-from-list windows).
    /// </summary>
    public struct TopMenuButtons
    {
        public struct Uid
        {
            public const string Ok = "1";
            public const string Cancel = "2";
        }
    }
}
