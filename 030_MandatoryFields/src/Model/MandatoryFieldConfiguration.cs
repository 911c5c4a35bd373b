using SBO;

namespace MandatoryFields.Model
{
    /// <summary>
    /// A field of a client form that must be filled before the form is saved, with the message
    /// shown otherwise and the users it applies to.
    /// </summary>
    [B1Table("@BOY_MAN_CONF")]
    public class MandatoryFieldConfiguration : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }
        [B1Field("Name")]
        public string Name { get; set; }
        [B1Field("U_BOY_FTEX")]
        public string FormType { get; set; }
        [B1Field("U_BOY_ITEM")]
        public string ItemUid { get; set; }
        [B1Field("U_BOY_COL")]
        public string ColumnUid { get; set; }
        [B1Field("U_BOY_MSG")]
        public string Message { get; set; }
        [B1Field("U_BOY_USERS")]
        public string Users { get; set; }
    }
}
