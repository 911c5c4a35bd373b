using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// One list as answered by the lists call.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class MCListData
    {
        public string id { get; set; }
        public int web_id { get; set; }
        public string name { get; set; }
        public string date_created { get; set; }
        public bool email_type_option { get; set; }
        public bool use_awesomebar { get; set; }
        public string default_from_name { get; set; }
        public string default_from_email { get; set; }
        public string default_subject { get; set; }
        public string default_language { get; set; }
        public double list_rating { get; set; }
    }

    /// <summary>
    /// Answer of the lists call: the lists matching the filters.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class MCList
    {
        /// <summary>
        /// total number of lists matching the filters
        /// </summary>
        public int total { get; set; }

        public MCListData[] data { get; set; }
    }
}
