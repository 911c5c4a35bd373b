namespace B1MailChimp.Model
{
    /// <summary>
    /// List Members are the bread and butter of MailChimp -- 
    /// these are your customers, the ones on your lists!
    /// </summary>
    public class ListMember
    {

        public string Email { get; private set; }

        public string ReasonText { get; private set; }

        public McReason Reason { get; private set; }

        /// <summary>
        /// The values start at 1, so default(McReason), which is 0, is none of them.
        /// </summary>
        public enum McReason
        {
            Normal = 1, 
            Nosignup, 
            Inappropriate, 
            Spam, 
            Unknown
        }

        public ListMember(string email, McReason reason, string reasonText)
        {
            this.Email = email;
            this.Reason = reason;
            this.ReasonText = reasonText;
        }
    }
}
