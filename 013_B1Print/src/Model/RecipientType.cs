namespace B1Print.Model
{
    /// <summary>
    /// Where a recipient goes in an e-mail.
    /// </summary>
    public enum RecipientType
    {
        To = 0,
        Cc = 1,
        Bcc = 2
    }
}
