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

        public static class BusinessPartners
        {
            public static SAPbobsCOM.BusinessPartners TemplateObject => (SAPbobsCOM.BusinessPartners)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oBusinessPartners);

            /// <summary>
            /// The partner with this card code, or null when there is none.
            /// </summary>
            public static SAPbobsCOM.BusinessPartners GetByKey(string cardCode)
            {
                var businessPartner = TemplateObject;
                return businessPartner.GetByKey(cardCode) ? businessPartner : null;
            }
        }

        public static class Items
        {
            public static SAPbobsCOM.Items TemplateObject => (SAPbobsCOM.Items)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oItems);
        }

        public static class Users
        {
            public static SAPbobsCOM.Users TemplateObject => (SAPbobsCOM.Users)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUsers);
        }
    }
}
