/*
 * Turns a list of DocEntry keys into payment business objects for the update and cancellation
 * controllers. The object type string selects the lookup: "24" uses incoming payments and "46"
 * uses vendor (outgoing) payments. Any other value throws before any lookup happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SAPbobsCOM;


namespace MasterDataManager.PaymentDataManager.Control
{
    public class PaymentController
    {
        protected IEnumerable<Payments> GetPayments(IEnumerable<int> docEntries, string objectType)
        {
            Func<int, Payments> getPayment = null;

            switch (objectType)
            {
                case "24":
                    getPayment = this.GetIncomingPayment;
                    break;

                case "46":
                    getPayment = this.GetOutgoingPayment;
                    break;

                default:
                    throw new InvalidOperationException(string.Format("Unsupported object type '{0}'", objectType));
            }


            // The result is deferred. Lookups run only while the caller enumerates, one payment at
            // a time, and a missing key throws at that point rather than here.
            return docEntries.Select(d => getPayment(d));
        }

        private Payments GetIncomingPayment(int docEntry)
        {
            // A null from GetByKey means no payment exists for that key, and it is turned into an
            // exception naming the DocEntry.
            Payments payment = SBO.DI.B1BusinessObjects.Payments.IncomingPayments.GetByKey(docEntry);

            if (payment == null)
            {
                throw new InvalidOperationException(string.Format("Incoming Payment with DocEntry='{0}' not found", docEntry));
            }

            return payment;
        }
        
        private Payments GetOutgoingPayment(int docEntry)
        {
            Payments payment = SBO.DI.B1BusinessObjects.Payments.VendorPayments.GetByKey(docEntry);

            if (payment == null)
            {
                throw new InvalidOperationException(string.Format("Outgoing Payment with DocEntry='{0}' not found", docEntry));
            }

            return payment;
        }
    }
}
