using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// Status is one of sent, hard, soft, open, click, unsub or abuse.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignMembersDetailsRaw
    {
        /// <summary>
        /// e-mail address, was sent to - make sure to key by it as the status will not be included here
        /// </summary>
        public string email { get; set; }

        /// <summary>
        /// one of the following: sent, hard (for hard bounces), soft (for soft bounces), open, click, unsub, or abuse.
        /// </summary>
        public string status { get; set; }
    }

    /// <summary>
    /// Total is a double, and this property alone starts with a capital letter.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignMembersRaw
    {
        /// <summary>
        /// total number of records matching the search query
        /// </summary>
        public double Total { get; set; }

        /// <summary>
        /// Campaign Notopend Information
        /// </summary>
        public CampaignMembersDetailsRaw[] data { get; set; }

    }
}
