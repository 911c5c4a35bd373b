using System;

namespace B1MailChimp.Model
{
    /// <summary>
    /// A contact person together with its business partner's data; read-only after construction.
    /// </summary>
    public class SapContact
    {
        /// <summary>
        /// Contact Code
        /// </summary>
        public int CntctCode { get; private set; }

        /// <summary>
        /// Contact Name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// e-mail address of the contact person
        /// </summary>
        public string Email { get; private set; }

        /// <summary>
        /// If the email should be rejected
        /// </summary>
        public bool Bounce { get; private set; }

        /// <summary>
        /// BusinessPartner Name
        /// </summary>
        public string CardName { get; private set; }

        /// <summary>
        /// BusinessPartner Code
        /// </summary>
        public string CardCode { get; private set; }

        /// <summary>
        /// If the contact is unsubscribed
        /// </summary>
        public bool Unsubscribed { get; private set; }

        /// <summary>
        /// BusinessPartner Type
        /// </summary>
        public string CardType { get; private set; }

        /// <summary>
        /// BusinessPartner GroupCode
        /// </summary>
        public string GroupCode { get; private set; }

        /// <summary>
        /// BusinessPartner Excluded
        /// </summary>
        public bool Exluded { get; private set; }

        /// <summary>
        /// The excluded parameter is stored in the property Exluded, which both reports read to
        /// skip a contact.
        /// </summary>
        public SapContact(int cntctCode, string name, string email, bool bounce, string cardName, string cardCode,
            bool unsubscribed, string cardType, string groupCode, bool excluded)
        {
            this.CntctCode = cntctCode;
            this.Name = name;
            this.Email = email;
            this.Bounce = bounce;
            this.CardName = cardName;
            this.CardCode = cardCode;
            this.Unsubscribed = unsubscribed;
            this.CardType = cardType;
            this.GroupCode = groupCode;
            this.Exluded = excluded;
        }
    }
}
