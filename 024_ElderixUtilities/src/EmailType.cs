namespace Elderix.Utilities
{
    /// <summary>
    /// Where an address goes in an e-mail.
    /// </summary>
    public enum EmailType
    {
        To,
        Cc,
        Bcc
    }
}
