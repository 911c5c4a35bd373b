/*
 * Applies header, user-field and advanced settings to a batch of incoming or outgoing payments and
 * stores each one, producing one result entry per payment. In transaction mode the whole batch
 * commits only if every update succeeded; otherwise successful entries are annotated and
 * everything is rolled back. Any exception, including a settings error from WriteTo or a missing
 * payment, triggers rollback and is rethrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MasterDataManager.PaymentDataManager.Model;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SBO.UI;


namespace MasterDataManager.PaymentDataManager.Control
{
    internal class PaymentUpdateController : PaymentController
    {
        public Task<PaymentUpdateResult> ExecuteAsync(PaymentUpdateSettings settings)
        {
            // This binds to the StartNew overload that takes an object state, which is why the
            // private object-typed Execute exists.
            return Task<PaymentUpdateResult>.Factory.StartNew(Execute, settings);
        }

        private PaymentUpdateResult Execute(object settings)
        {
            return this.Execute(settings as PaymentUpdateSettings);
        }

        public PaymentUpdateResult Execute(PaymentUpdateSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            var useTransaction = settings.UseTransaction;
            var objectType     = settings.ObjectType;
            var docEntries     = settings.DocEntries;
            var results        = new MasterDataManager.Shared.Model.ResultEntryCollection();


            if (useTransaction)
            {
                SBO.DI.Transactions.Start();
            }

            try
            {
                int i = 0;
                int countTotal = docEntries.Length;


                // Payments are loaded lazily, one per iteration, so a lookup failure can occur
                // after earlier payments were already updated.
                foreach (var b1BusinessObject in this.GetPayments(docEntries, objectType))
                {
                    SBO.UI.Notification.StatusbarWarning("Updating payment ({0}/{1})", ++i, countTotal);
                    // WriteTo throws if the header, UDF or advanced settings are missing, so a
                    // misconfigured settings object fails on the first payment.
                    settings.WriteTo(b1BusinessObject);

                    // The DI Update call returns 0 on success; any other code is treated as a
                    // failure and paired with the last DI error text.
                    var success = b1BusinessObject.Update() == 0;
                    var errorDesc = success
                        ? MasterDataManager.LRF.Translation.ExecutedSuccessfully
                        : SBO.DI.GetLastError.ErrorNumberAndDescription;
                    // The invariant culture keeps the document number free of culture-specific
                    // formatting.
                    var number = b1BusinessObject.DocNum.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    var cardCode = b1BusinessObject.CardCode;
                    var tableKeyValue = b1BusinessObject.DocEntry;


                    results.Add(new MasterDataManager.Shared.Model.ResultEntry(success, errorDesc, number, cardCode, tableKeyValue));


                    if (!success && useTransaction)
                    {
                        SBO.DI.Transactions.Start();
                    }
                }


                if (useTransaction)
                {
                    // For example, with five updates where one fails, the four successful entries
                    // get the rollback note appended, and nothing is committed.
                    if (results.CountError == 0)
                    {
                        SBO.DI.Transactions.EndAndCommit();
                    }
                    else
                    {
                        foreach (var result in results.Where(t => t.Success))
                        {
                            result.Note = string.Format("{0} ({1})", result.Note, MasterDataManager.LRF.Translation.RollbackDueToTransaction);
                        }

                        SBO.DI.Transactions.EndAndRollback();
                    }
                }
            }
            catch (Exception)
            {
                SBO.DI.Transactions.EndAndRollback();
                throw;
            }


            return new PaymentUpdateResult(settings.Form, results);
        }
    }
}
