namespace B1Print.Model
{
    /// <summary>
    /// The format of an e-mail body; stored as its number in the e-mail actions.
    /// </summary>
    public enum EmailBodyFormat
    {
        PlainText = 0,
        Html = 1,
        RichText = 2
    }
}
