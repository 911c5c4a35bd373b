namespace Elderix.Utilities
{
    /// <summary>
    /// One recipient of an e-mail: its address and whether it goes in To, Cc or Bcc.
    /// </summary>
    public class EmailElement
    {
        public EmailElement(EmailType type, string address)
        {
            Type = type;
            Address = address;
        }

        public EmailType Type { get; private set; }

        public string Address { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Type, Address);
        }
    }
}
