using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignEmailStatsDetailsRaw
    {
        /// <summary>
        /// address recipient's email address
        /// </summary>
        public string email_address { get; set; }
        /// <summary>
        /// provides ActivityDetailsRaw object
        /// </summary>
        public ActivityRaw[] activity { get; set; }
    }

    /// <summary>
    /// Success and error are counts; data holds the returned entries.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignEmailStatsRaw
    {
        /// <summary>
        /// count of returned emails
        /// </summary>
        public int success { get; set; }
        /// <summary>
        /// count of the number of emails we didn't have details for last_open and last_click timestamps
        /// </summary>
        public int error { get; set; }

        /// <summary>
        /// data for requested emails
        /// </summary>
        public CampaignEmailStatsDetailsRaw[] data { get; set; }
    }
}
