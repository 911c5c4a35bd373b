/*
 * Immutable pair of an email address and an employer string, both set only through the
 * constructor.
 */
namespace B1MailChimp.Model
{
    public class BPContacts
    {
        public string Email { get; private set; }

        public string Employer { get; private set; }

        public BPContacts(string email, string employer)
        {
            this.Email = email;
            this.Employer = employer;
        }
    }
}
