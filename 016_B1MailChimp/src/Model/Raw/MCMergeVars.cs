using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// One merge var of a list: its display name and its tag.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class MCMergeVars
    {
        public string name { get; set; }
        public string tag { get; set; }
    }
}
