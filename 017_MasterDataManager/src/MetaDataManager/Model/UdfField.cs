using System.Collections.Generic;
using SAPbobsCOM;

namespace MasterDataManager.MetaDataManager.Model
{
    /// <summary>
    /// A user-defined field as exported and imported. TableName is the table as the field list
    /// names it ("@NAME" for a user table), Name the field without its "U_".
    /// </summary>
    public class UdfField
    {
        public string TableName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public BoFieldTypes Type { get; set; }
        public BoFldSubTypes SubType { get; set; }
        public int Size { get; set; }
        public string DefaultValue { get; set; }
        public bool Mandatory { get; set; }
        public string LinkedTable { get; set; }
        public List<UdfValidValue> ValidValues { get; set; } = new List<UdfValidValue>();
    }

    /// <summary>
    /// One valid value of a user-defined field.
    /// </summary>
    public class UdfValidValue
    {
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
