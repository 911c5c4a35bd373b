using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    /// <summary>
    /// The details of one member; merges holds the merge vars with GROUPINGS as an array of structs.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class MCListMemberInfoData
    {
        public string id { get; set; }
        public string email { get; set; }
        public string status { get; set; }
        public int member_rating { get; set; }
        public XmlRpcStruct merges { get; set; }
    }

    /// <summary>
    /// Answer of the listMemberInfo call: one entry for each address found.
    /// </summary>
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class MCListMemberInfo
    {
        public int success { get; set; }
        public int errors { get; set; }
        public MCListMemberInfoData[] data { get; set; }
    }
}
