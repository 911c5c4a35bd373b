using SBO;

namespace B1Search.Model
{
    /// <summary>
    /// A customisation of the search: the object type it adds to the search, the universal
    /// function run on a result and the users it applies to.
    /// </summary>
    [B1Table("@BOY_B1SE_CUST")]
    public class SearchCustomization : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }
        [B1Field("Name")]
        public string Name { get; set; }
        [B1Field("U_BOY_OBJTYPE")]
        public string ObjectType { get; set; }
        [B1Field("U_BOY_UNI")]
        public string UniversalFunction { get; set; }
        [B1Field("U_BOY_USERS")]
        public string Users { get; set; }
    }
}
