/*
 * Cancels a batch of incoming or outgoing payments and reports one result entry per payment,
 * optionally inside a single transaction. ExecuteAsync runs the same work on a task. Execute loads
 * each payment through the base class's GetPayments and cancels any that are not already
 * cancelled. In transaction mode it commits only when no entry failed; otherwise it marks the
 * successful entries and rolls everything back.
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
    internal class PaymentCancellationController : PaymentController
    {
        public Task<PaymentUpdateResult> ExecuteAsync(PaymentCancellationSettings settings)
        {
            // StartNew here takes a Func<object, TResult>, so the private object overload receives
            // the settings as its state argument.
            return Task<PaymentUpdateResult>.Factory.StartNew(Execute, settings);
        }

        private PaymentUpdateResult Execute(object settings)
        {
            // A state that is not PaymentCancellationSettings becomes null through the as-cast and
            // is then rejected by the typed overload.
            return this.Execute(settings as PaymentCancellationSettings);
        }

        public PaymentUpdateResult Execute(PaymentCancellationSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            var useTransaction = settings.UseTransaction;
            var objectType     = settings.ObjectType;
            var docEntries     = settings.DocEntries;
            // Collects one entry per loaded payment, in DocEntries order; the commit-or-rollback
            // decision below depends on it.
            var results        = new MasterDataManager.Shared.Model.ResultEntryCollection();


            if (useTransaction)
            {
                SBO.DI.Transactions.Start();
            }

            try
            {
                // The counter is incremented before display, so the status bar reads 1/3, 2/3 and
                // 3/3 for three payments.
                int i = 0;
                int countTotal = docEntries.Length;


                // GetPayments is lazy, so each payment is fetched only when the loop reaches it. A
                // missing DocEntry throws partway through, after earlier payments were already
                // cancelled, and the catch block then rolls back.
                foreach (var b1BusinessObject in this.GetPayments(docEntries, objectType))
                {
                    SBO.UI.Notification.StatusbarWarning("Cancelling payment ({0}/{1})", ++i, countTotal);
                    
                    // Stays -1, which counts as failure, unless a cancel call or the
                    // already-cancelled branch sets it.
                    int returnCode = -1;
                    bool isCancelled = b1BusinessObject.Cancelled == BoYesNoEnum.tYES;

                    // A payment that is already cancelled is not touched again and counts as a
                    // success, so it never prevents the commit.
                    if (isCancelled)
                    {
                        returnCode = 0;
                    }
                    else
                    {
                        switch (settings.CancellationDate)
                        {
                            case Model.PaymentCancellationSettings.CancellationDateOption.CurrentSystemDate:
                                returnCode = b1BusinessObject.CancelbyCurrentSystemDate();
                                break;

                            case Model.PaymentCancellationSettings.CancellationDateOption.OriginalDocumentDate:
                                returnCode = b1BusinessObject.Cancel();
                                break;

                            default:
                                throw new InvalidOperationException(string.Format("Unsupported CancellationDateOption '{0}'", settings.CancellationDate));
                        }
                    }


                    var success = (returnCode == 0);
                    // The DI error text is read immediately after the failing call, before further
                    // DI calls can replace the last error.
                    var errorDesc = success
                        ? MasterDataManager.LRF.Translation.ExecutedSuccessfully
                        : SBO.DI.GetLastError.ErrorNumberAndDescription;
                    // The invariant culture keeps the document number free of culture-specific
                    // formatting.
                    var number = b1BusinessObject.DocNum.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    var cardCode = b1BusinessObject.CardCode;
                    var tableKeyValue = b1BusinessObject.DocEntry;


                    if (isCancelled)
                    {
                        // This overrides the generic success text for payments that were skipped
                        // because they were already cancelled.
                        errorDesc = MasterDataManager.LRF.Translation.PaymentIsAlreadyCancelled;
                    }


                    results.Add(new MasterDataManager.Shared.Model.ResultEntry(success, errorDesc, number, cardCode, tableKeyValue));


                    if (!success && useTransaction)
                    {
                        SBO.DI.Transactions.Start();
                    }
                }


                // For example, if two payments succeed and one fails, CountError is 1. Both
                // successful entries get the rollback note appended in parentheses, and nothing is
                // committed.
                if (useTransaction)
                {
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
                // The exception is rethrown after rollback, so no result is returned for a partial
                // run.
                SBO.DI.Transactions.EndAndRollback();
                throw;
            }


            return new PaymentUpdateResult(settings.Form, results);
        }
    }
}
