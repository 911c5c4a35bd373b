using SAPbobsCOM;

namespace SBO.DI
{
    /// <summary>
    /// The company's business objects through the DI API, each as a new object to fill and add.
    /// </summary>
    public static class B1BusinessObjects
    {
        public static class UserPermissionTree
        {
            public static SAPbobsCOM.UserPermissionTree TemplateObject => (SAPbobsCOM.UserPermissionTree)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUserPermissionTree);
        }

        public static class Users
        {
            public static SAPbobsCOM.Users TemplateObject => (SAPbobsCOM.Users)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUsers);
        }
    }
}
