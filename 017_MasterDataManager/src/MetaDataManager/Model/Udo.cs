using System.Collections.Generic;
using SAPbobsCOM;

namespace MasterDataManager.MetaDataManager.Model
{
    /// <summary>
    /// A user-defined object as exported and imported: its settings, find columns (alias and
    /// description) and child tables (table and log table).
    /// </summary>
    public class Udo
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string TableName { get; set; }
        public BoUDOObjType ObjectType { get; set; }
        public bool CanCancel { get; set; }
        public bool CanClose { get; set; }
        public bool CanDelete { get; set; }
        public bool CanYearTransfer { get; set; }
        public bool ManageSeries { get; set; }
        public string LogTable { get; set; }
        public List<UdoFindColumn> FindColumns { get; set; } = new List<UdoFindColumn>();
        public List<UdoChildTable> ChildTables { get; set; } = new List<UdoChildTable>();
    }

    public class UdoFindColumn
    {
        public string Alias { get; set; }
        public string Description { get; set; }
    }

    public class UdoChildTable
    {
        public string TableName { get; set; }
        public string LogTable { get; set; }
    }
}
