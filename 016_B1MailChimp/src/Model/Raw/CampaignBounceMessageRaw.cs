using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// Email can be null, so check it before matching on it.
    /// </summary>
    public class CampaignBounceMessageRaw
    {
        /// <summary>
        /// date that the bounce happened, GMT
        /// </summary>
        public string date { get; set; }
        /// <summary>
        /// member's email address (if the email is too long or contains invalid characters the API can return null)
        /// </summary>
        public string email { get; set; }
        /// <summary>
        /// full bounce message - (status and detail_email_address - a contact to contact if there's an issue are specified in the headers (XML_RPC method) codes)
        /// </summary>
        public string message { get; set; }
    }
}
