/*
 * Declares an XML-RPC proxy contract for the MailChimp 1.3 API through CookComputing.XmlRpc. Each
 * method maps by attribute to a remote method name, and the library generates a client that sends
 * calls to the URL on the interface. Every call takes the API key first, and most take a list or
 * campaign id next.
 */
using B1MailChimp.Model.Raw;

using CookComputing.XmlRpc;

namespace B1MailChimp.Model
{
    /// <summary>
    /// A fixed address over plain HTTP, not derived from the key the way the REST manager derives
    /// its URL.
    /// </summary>
    [XmlRpcUrl("http://api.mailchimp.com/1.3/")]
    public interface IMailChimp : IXmlRpcProxy
    {
        [XmlRpcMethod("lists")]
        MCList lists(string apikey, string[] filters, int start, int limit, string sort_field, string sort_dir);

        [XmlRpcMethod("listMembers")]
        MCListMembers listMembers(string apikey, string id, string status, string since, int start, int limit);

        [XmlRpcMethod("listMemberInfo")]
        MCListMemberInfo listMemberInfo(string apikey, string id, string[] email_address);

        /// <summary>
        /// merge_vars is an XmlRpcStruct, so merge fields travel as a name-value struct; the
        /// trailing bools pass through unchanged.
        /// </summary>
        [XmlRpcMethod("listSubscribe")]
        bool listSubscribe(string apikey, string id, string email_address, XmlRpcStruct merge_vars, string email_type, bool double_optin, bool update_existing, bool replace_interests, bool send_welcome);

        [XmlRpcMethod("listUpdateMember")]
        bool listUpdateMember(string apikey, string id, string email_address, XmlRpcStruct merge_vars, string email_type, bool replace_interests);

        [XmlRpcMethod("listInterestGroupings")]
        MCInterestGroupings[] listInterestGroupings(string apikey, string id);

        [XmlRpcMethod("listMergeVars")]
        MCMergeVars[] listMergeVars(string apikey, string id);

        [XmlRpcMethod("listUnsubscribe")]
        bool listUnsubscribe(string apikey, string id, string email_address);

        [XmlRpcMethod("campaignsForEmail")]
        string[] campaignsForEmail(string apikey, string email_address);

        /// <summary>
        /// filters here is a struct, while lists takes a string array.
        /// </summary>
        [XmlRpcMethod("campaigns")]
        CampaignsHeaderRaw campaigns(string apikey, XmlRpcStruct filters, int start, int limit);

        [XmlRpcMethod("campaignEmailStatsAIM")]
        CampaignEmailStatsRaw campaignEmailStatsAIM(string apikey, string cid, string[] email_address);

        [XmlRpcMethod("campaignNotOpenedAIM")]
        CampaignNotOpenedRaw campaignNotOpenedAIM(string apikey, string cid);

        [XmlRpcMethod("campaignBounceMessage")]
        CampaignBounceMessageRaw campaignBounceMessage(string apikey, string cid, string email);

        [XmlRpcMethod("campaignUnsubscribes")]
        CampaignUnsubscribedRaw campaignUnsubscribes(string apikey, string cid);

        [XmlRpcMethod("campaignEmailStatsAIMAll")]
        CampaignEmailStatsAIMAIIRaw campaignEmailStatsAIMAll(string apikey, string cid, int start, int limit);

        /// <summary>
        /// Pages with start and limit, and narrows with since, passed as a string.
        /// </summary>
        [XmlRpcMethod("campaignBounceMessages")]
        CampaignBounceMessagesRaw campaignBounceMessages(string apikey, string cid, int start, int limit, string since);

        [XmlRpcMethod("campaignMembers")]
        CampaignMembersRaw campaignMembers(string apikey, string cid, string status, int start, int limit);
    }
}
