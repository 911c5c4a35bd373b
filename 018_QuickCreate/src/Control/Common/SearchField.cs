namespace QuickCreate.Control.Common
{
    /// <summary>
    /// A searchable field of a provider: the edit text it is read from and the term entered.
    /// </summary>
    public class SearchField
    {
        public string EditTextUid { get; set; }
        public string Value { get; set; }
    }
}
