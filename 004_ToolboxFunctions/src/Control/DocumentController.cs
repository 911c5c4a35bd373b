using System.Collections.Generic;
using SAPbobsCOM;
using SBO.DataAccess;
using SBO.UI;

namespace Toolbox.Control
{
    /// <summary>
    /// The open sales orders of a business partner and their payment terms.
    /// </summary>
    public static class DocumentController
    {
        /// <summary>
        /// The DocEntry of every open sales order of the business partner.
        /// </summary>
        public static List<int> GetDocEntriesForBusinessPartner(string cardCode)
        {
            var command = new DataLayerCommand("SELECT \"DocEntry\" FROM \"ORDR\" WHERE \"CardCode\" = @CardCode AND \"DocStatus\" = 'O' ORDER BY \"DocEntry\"");
            command.AddParameter("@CardCode", cardCode);
            return DataLayer.GetListOfIntegers(command);
        }

        /// <summary>
        /// Gives the sales order the payment terms group through the DI API; a refused update is
        /// shown in the status bar.
        /// </summary>
        public static void UpdateSalesOrderWithNewPaymentTerm(int docEntry, int paymentTermsGroupCode)
        {
            var order = (Documents)SBO.DI.Connection.SboCompany.GetBusinessObject(BoObjectTypes.oOrders);
            if (!order.GetByKey(docEntry))
                return;
            order.PaymentGroupCode = paymentTermsGroupCode;
            if (order.Update() != 0)
                Notification.StatusbarError(SBO.DI.Connection.SboCompany.GetLastErrorDescription());
        }
    }
}
