/*
 * Deletes business partners by card code on a background task and returns one result entry per
 * key, in key order. A progress event is raised after each key, whatever its outcome. With
 * transactions on, the whole batch is committed only if no entry failed. Otherwise it is rolled
 * back, and the entries that had succeeded get a note saying they were rolled back.
 */
using System.Threading.Tasks;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SBO.DI;

namespace MasterDataManager.BusinessPartnerMasterDataManager.Control
{
    public class BusinessPartnerRemover : DatabaseOperationBase<string>
    {
        public BusinessPartnerRemover(System.Collections.Generic.List<string> primaryKeys, bool useTransactions)
            : base(primaryKeys, useTransactions)
        {
        }

        public Task<ResultEntryCollection> RemoveAsync()
        {
            // Runs Remove on a thread-pool task. Exceptions surface through the task's faulted
            // state instead of being thrown to the caller.
            return Task<ResultEntryCollection>.Factory.StartNew(Remove);
        }

        private ResultEntryCollection Remove()
        {
            if (UseTransactions)
            {
                Transactions.Start();
            }

            var collection = new ResultEntryCollection();

            var i = 1;
            foreach (var pk in PrimaryKeys)
            {
                // A null result is treated as "not found" and recorded as a failure without
                // calling Remove.
                var bp = GetSapObject(pk);

                if (bp != null)
                {
                    // The name is read before Remove so that the result entry can still show it
                    // after the partner is gone.
                    var cardName = bp.CardName;
                    // The DI API returns 0 on success. Any other code is reported with the last
                    // error number and description.
                    if (bp.Remove() == 0)
                    {
                        collection.Add(new ResultEntry(true, Translation.ExecutedSuccessfully, pk, cardName, null));
                    }
                    else
                    {
                        collection.Add(new ResultEntry(false, GetLastError.ErrorNumberAndDescription, pk, cardName, null));
                        if (UseTransactions)
                        {
                            Transactions.Start();
                        }
                    }
                }
                else
                {
                    collection.Add(new ResultEntry(false, Translation.BusinessPartnerNotFound, pk, null, null));
                    if (UseTransactions)
                    {
                        Transactions.Start();
                    }
                }
                // The counter runs from 1 to the key count. For 3 keys, the events report 1/3, 2/3
                // and 3/3.
                OnNotifyProgress(new SBO.ProgressEventArgs(i, PrimaryKeys.Count, SBO.ProgressEventArgsType.Removing, null));
                i++;
            }

            if (UseTransactions)
            {
                // A single failure decides the whole batch. For example, with 5 keys of which 1 is
                // missing, the 4 successful entries are annotated and nothing is committed.
                if (collection.CountError == 0)
                {
                    Transactions.EndAndCommit();
                }
                else
                {
                    foreach (var t in System.Linq.Enumerable.Where(collection, t => t.Success))
                    {
                        t.Note = string.Format("{0} ({1})", t.Note, Translation.RollbackDueToTransaction);
                    }

                    Transactions.EndAndRollback();
                }
            }

            return collection;
        }

        private BusinessPartners GetSapObject(string primaryKey)
        {
            return B1BusinessObjects.BusinessPartners.GetByKey(primaryKey);
        }
    }
}
