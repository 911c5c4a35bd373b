using SBO;

namespace UniversalFunctions.Model
{
    /// <summary>
    /// A line of a content creator (@BOY_41_FUNC_L02): the item it adds and the table field the
    /// item is bound to.
    /// </summary>
    [B1Table("@BOY_41_FUNC_L02")]
    public class ConfigurationContentCreatorLine
    {
        [B1Field("U_BOY_ACT")]
        public bool Active { get; set; }

        [B1Field("U_BOY_UID")]
        public string ItemUid { get; set; }

        [B1Field("U_BOY_BTBL")]
        public string BindingTable { get; set; }

        [B1Field("U_BOY_BFLD")]
        public string BindingField { get; set; }
    }
}
