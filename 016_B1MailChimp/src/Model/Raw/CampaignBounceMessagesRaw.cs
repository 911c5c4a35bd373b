using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignBounceMessagesRaw
    {
        /// <summary>
        /// This is a public field rather than a property; total can be larger than the number of
        /// items in data.
        /// </summary>
        public CampaignBounceMessagesDetailsRaw[] data;
        /// <summary>
        /// the total number of matching messages
        /// </summary>
        public int total { get; set; }
    }
}
