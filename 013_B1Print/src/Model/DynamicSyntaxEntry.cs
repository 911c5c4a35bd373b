using SBO;
using SBO.Businesslogic;

namespace B1Print.Model
{
    /// <summary>
    /// One field mapping for dynamic syntax (@BOY_85_DYN_SYN): on a form type, the item that shows
    /// a field of a table.
    /// </summary>
    [B1Table("@" + Tables.DynamicSyntax)]
    public class DynamicSyntaxEntry : IB1Object
    {
        public DynamicSyntaxEntry()
        {
        }

        public DynamicSyntaxEntry(string code, string name, string formType, string itemUid, string field, string table)
        {
            Code = code;
            Name = name;
            FormType = formType;
            ItemUid = itemUid;
            Field = field;
            Table = table;
        }

        [B1Field("Code")]
        public string Code { get; set; }
        [B1Field("Name")]
        public string Name { get; set; }
        [B1Field("U_BOY_FORMTYPE")]
        public string FormType { get; set; }
        [B1Field("U_BOY_ITEMUID")]
        public string ItemUid { get; set; }
        [B1Field("U_BOY_FIELD")]
        public string Field { get; set; }
        [B1Field("U_BOY_TABLE")]
        public string Table { get; set; }
    }
}
