/*
 * Holds the inputs for a payment update run and writes them onto a payment object. WriteTo first
 * checks that header, UDF and advanced settings are all present, then applies the header fields.
 * It then passes the payment's DocEntry, formatted as an invariant string key, to the shared UDF
 * and advanced setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;


namespace MasterDataManager.PaymentDataManager.Model
{
    internal class PaymentUpdateSettings
    {
        public PaymentUpdateSettings(SBO.UI.B1Form form, string objectType, bool useTransaction, System.Collections.Generic.IEnumerable<int> docEntries)
        {
            this.Form        = form;
            this.ObjectType  = objectType;
            this.UseTransaction = useTransaction;
            // The keys are copied to an array so the controller can report progress against a
            // fixed total.
            this.DocEntries  = docEntries.ToArray();
        }

        public SBO.UI.B1Form                  Form { get; private set; }
        public string                      ObjectType { get; private set; }
        public bool               UseTransaction { get; private set; }
        public PaymentHeaderSettings        Header { get; set; }
        public ManagerSettingsUdf               Udf { get; set; }
        public SettingsAdvanced            Advanced { get; set; }
        public int[]                    DocEntries  { get; private set; }


        public void WriteTo(IPayments payment)
        {
            // All three null checks run before any value is written, so a missing setting leaves
            // the payment unchanged.
            if (this.Header == null)
            {
                throw new InvalidOperationException("No header settings specified");
            }

            if (this.Udf == null)
            {
                throw new InvalidOperationException("No udf settings specified");
            }

            if (this.Advanced == null)
            {
                throw new InvalidOperationException("No advanced settings specified");
            }


            this.Header.WriteTo(payment);
            // The key is read after the header is applied and is used by both setters to identify
            // the record.
            var tableKeyValue = payment.DocEntry.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            MasterDataManager.Shared.Control.SetterUdf.Write(this.Udf, payment, payment.UserFields.Fields, tableKeyValue);
            MasterDataManager.Shared.Control.SetterAdvanced.Write(this.Advanced, payment, tableKeyValue);
        }

        public class PaymentHeaderSettings
        {
            public PaymentHeaderSettings() { }

            public DateTime DocumentDate { get; set; }

            public string Reference { get; set; }

            public string Remarks { get; set; }

            public bool UpdateDocumentDate { get; set; }

            public bool UpdateReference { get; set; }

            public bool UpdateRemarks { get; set; }

            /// <summary>
            /// Each field is written only when its Update flag is set. An unflagged field keeps its
            /// stored value even if the matching property is filled in; for example, Remarks set
            /// with UpdateRemarks false changes nothing.
            /// </summary>
            public void WriteTo(IPayments payment)
            {
                if (this.UpdateDocumentDate)
                {
                    payment.DocDate = this.DocumentDate;
                }

                if (this.UpdateReference)
                {
                    payment.CounterReference = this.Reference;
                }

                if (this.UpdateRemarks)
                {
                    payment.Remarks = this.Remarks;
                }
            }
        }
    }
}
