using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// One campaign as answered by the campaigns call; only its id and title are read.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignsRaw
    {
        public string id { get; set; }
        public string title { get; set; }
        public string status { get; set; }
        public string send_time { get; set; }
    }
}
