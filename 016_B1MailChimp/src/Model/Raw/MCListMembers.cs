using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// One member of a list with the reason of its status, if any.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class MCListMembersData
    {
        public string email { get; set; }
        public string reason { get; set; }
        public string reason_text { get; set; }
    }

    /// <summary>
    /// Answer of the listMembers call: the members of one status.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class MCListMembers
    {
        /// <summary>
        /// The statuses listMembers is asked for, passed by name.
        /// </summary>
        public enum Status
        {
            subscribed,
            unsubscribed,
            updated,
            cleaned
        }

        public int total { get; set; }

        public MCListMembersData[] data { get; set; }
    }
}
