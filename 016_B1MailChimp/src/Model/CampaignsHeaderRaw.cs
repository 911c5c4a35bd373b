/*
 * Holds a decoded XML-RPC reply: a total count and a CampaignsRaw array, with unmatched reply
 * members ignored.
 */
using CookComputing.XmlRpc;
using B1MailChimp.Model.Raw;

namespace B1MailChimp.Model
{
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignsHeaderRaw
    {
        public int total { get; set; }

        public CampaignsRaw[] data { get; set; }
    }
}
