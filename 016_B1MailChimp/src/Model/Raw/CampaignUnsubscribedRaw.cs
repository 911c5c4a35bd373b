using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// One address that unsubscribed from a campaign, with its reason.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignUnsubscribedDetailsRaw
    {
        public string email { get; set; }
        public string reason { get; set; }

        [XmlRpcMember("reason_text")]
        public string reasonText { get; set; }
    }

    /// <summary>
    /// Answer of the campaignUnsubscribes call.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignUnsubscribedRaw
    {
        public int total { get; set; }
        public CampaignUnsubscribedDetailsRaw[] data { get; set; }
    }
}
