using System.Collections.Generic;

namespace MasterDataManager.MetaDataManager.Model
{
    /// <summary>
    /// A user-defined key as exported and imported: its table, name, whether it is unique and its
    /// fields in order.
    /// </summary>
    public class UdfKeys
    {
        public string TableName { get; set; }
        public string KeyName { get; set; }
        public bool Unique { get; set; }
        public List<string> Fields { get; set; } = new List<string>();
    }
}
