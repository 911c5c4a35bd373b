using System.Globalization;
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

            /// <summary>The item with this code, or null when there is none.</summary>
            public static SAPbobsCOM.Items GetByKey(string itemCode) => Load(TemplateObject, itemCode);
        }

        public static class Users
        {
            public static SAPbobsCOM.Users TemplateObject => (SAPbobsCOM.Users)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUsers);
        }

        public static class Documents
        {
            public static class Sales
            {
                public static class Quotations
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oQuotations);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }

                public static class Orders
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oOrders);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }

                public static class DeliveryNotes
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oDeliveryNotes);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }

                public static class Returns
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oReturns);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }

                public static class Invoices
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oInvoices);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }

                public static class CreditNotes
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oCreditNotes);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }
            }

            public static class Purchase
            {
                public static class Quotations
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oPurchaseQuotations);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }

                public static class Orders
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oPurchaseOrders);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }

                public static class DeliveryNotes
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oPurchaseDeliveryNotes);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }

                public static class Returns
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oPurchaseReturns);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }

                public static class Invoices
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oPurchaseInvoices);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }

                public static class CreditNotes
                {
                    public static SAPbobsCOM.Documents TemplateObject => (SAPbobsCOM.Documents)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oPurchaseCreditNotes);

                    /// <summary>The document with this key, or null when there is none.</summary>
                    public static SAPbobsCOM.Documents GetByKey(int docEntry) => Load(TemplateObject, docEntry);
                }
            }

            private static SAPbobsCOM.Documents Load(SAPbobsCOM.Documents document, int docEntry) => document.GetByKey(docEntry) ? document : null;

            /// <summary>
            /// The internal key of the document of the type with this number, 0 when there is none.
            /// </summary>
            public static int GetDocEntryFromDocNumber(BoObjectTypes objectType, string docNumber)
            {
                return GetKey("DocEntry", "DocNum", objectType, docNumber);
            }
        }

        public static class Payments
        {
            public static class IncomingPayments
            {
                /// <summary>The incoming payment with this key, or null when there is none.</summary>
                public static SAPbobsCOM.Payments GetByKey(int docEntry) => Load((SAPbobsCOM.Payments)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oIncomingPayments), docEntry);
            }

            public static class VendorPayments
            {
                /// <summary>The outgoing payment with this key, or null when there is none.</summary>
                public static SAPbobsCOM.Payments GetByKey(int docEntry) => Load((SAPbobsCOM.Payments)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oVendorPayments), docEntry);
            }

            /// <summary>
            /// The internal key of the incoming or outgoing payment with this number, 0 when there is none.
            /// </summary>
            public static int GetDocEntryFromDocNumber(BoObjectTypes objectType, string docNumber)
            {
                return GetKey("DocEntry", "DocNum", objectType, docNumber);
            }
        }

        public static class JournalEntries
        {
            public static int GetDocEntryFromDocNum(int number)
            {
                return GetKey("TransId", "Number", BoObjectTypes.oJournalEntries, number.ToString(CultureInfo.InvariantCulture));
            }
        }

        public static class ChartOfAccounts
        {
            /// <summary>The G/L account with this code, or null when there is none.</summary>
            public static SAPbobsCOM.ChartOfAccounts GetByKey(string code) => Load((SAPbobsCOM.ChartOfAccounts)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oChartOfAccounts), code);
        }

        public static class ServiceCalls
        {
            /// <summary>The service call with this key, or null when there is none.</summary>
            public static SAPbobsCOM.ServiceCalls GetByKey(int callId) => Load((SAPbobsCOM.ServiceCalls)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oServiceCalls), callId);
        }

        public static class ProductionOrders
        {
            /// <summary>The production order with this key, or null when there is none.</summary>
            public static SAPbobsCOM.ProductionOrders GetByKey(int docEntry) => Load((SAPbobsCOM.ProductionOrders)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oProductionOrders), docEntry);

            public static int GetDocEntryFromDocNum(int docNumber)
            {
                return GetKey("DocEntry", "DocNum", BoObjectTypes.oProductionOrders, docNumber.ToString(CultureInfo.InvariantCulture));
            }
        }

        public static class EmployeesInfo
        {
            /// <summary>The employee with this id, or null when there is none.</summary>
            public static SAPbobsCOM.EmployeesInfo GetByKey(int employeeId) => Load((SAPbobsCOM.EmployeesInfo)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oEmployeesInfo), employeeId);
        }

        public static class Teams
        {
            /// <summary>The team with this id, or null when there is none.</summary>
            public static SAPbobsCOM.Teams GetByKey(int teamId) => Load((SAPbobsCOM.Teams)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oTeams), teamId);
        }

        private static T Load<T>(T businessObject, object key) where T : RowObject
        {
            return businessObject.GetByKey(key) ? businessObject : null;
        }

        // An employee loads its roles and a team its members in their own GetByKey.
        private static SAPbobsCOM.EmployeesInfo Load(SAPbobsCOM.EmployeesInfo employee, int key) => employee.GetByKey(key) ? employee : null;
        private static SAPbobsCOM.Teams Load(SAPbobsCOM.Teams team, int key) => team.GetByKey(key) ? team : null;

        private static int GetKey(string keyField, string numberField, BoObjectTypes objectType, string number)
        {
            var table = SBO.ID.Table.GetFromObjectType(((int)objectType).ToString(CultureInfo.InvariantCulture));
            var command = new B1RecordsetCommand(string.Format("SELECT \"{0}\" FROM \"{1}\" WHERE \"{2}\" = @Number", keyField, table, numberField), QueryParsingOptions.NoConversion);
            command.AddParameter("@Number", number);
            return command.ExecuteAndGetIntegerValue();
        }
    }
}
