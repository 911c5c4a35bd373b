using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// One group of an interest grouping.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class MCInterestGroup
    {
        public string bit { get; set; }
        public string name { get; set; }
        public string display_order { get; set; }
        public int subscribers { get; set; }
    }

    /// <summary>
    /// One interest grouping of a list; form_field is checkboxes, radio, select, dropdown or hidden.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class MCInterestGroupings
    {
        public int id { get; set; }
        public string name { get; set; }
        public string form_field { get; set; }
        public MCInterestGroup[] groups { get; set; }
    }
}
