namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// The entries in data are plain strings rather than structs.
    /// </summary>
    public class CampaignNotOpenedRaw
    {
        /// <summary>
        /// total number of records matching the search query
        /// </summary>
        public double total { get; set; }
       
        /// <summary>
        /// structs for each because there is very little to know about each campaign
        /// </summary>
        public string[] data { get; set; }
    }
}
