using SAPbobsCOM;

namespace MasterDataManager.MetaDataManager.Model
{
    /// <summary>
    /// A user-defined table as exported and imported: its name without the '@', description and type.
    /// </summary>
    public class UdfTable
    {
        public string TableName { get; set; }
        public string Description { get; set; }
        public BoUTBTableType TableType { get; set; }
    }
}
