/*
 * Deletes activities by key through the DI API ActivitiesService, records one result entry per key
 * and reports progress after each key. When transactions are requested, the deletes run inside a
 * DI transaction. That transaction is committed only if no key failed and is rolled back
 * otherwise.
 */
namespace MasterDataManager.ActivityDataManager.Control
{
    using MasterDataManager.Shared.Control;
    using MasterDataManager.Shared.Model;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    internal class ActivityRemover : DatabaseOperationBase<System.Int32>
    {
        public ActivityRemover(List<int> primaryKeys, bool useTransactions) : base(primaryKeys, useTransactions)
        {
        }

        public Task<ResultEntryCollection> RemoveAsync()
        {
            // Runs Remove on a task started through Task.Factory.StartNew; the result collection
            // is available when the task completes.
            return Task<ResultEntryCollection>.Factory.StartNew(Remove);
        }

        private ResultEntryCollection Remove()
        {
            if (UseTransactions)
            {
                SBO.DI.Transactions.Start();
            }

            ResultEntryCollection results = new ResultEntryCollection();

            SAPbobsCOM.ActivitiesService service = GetService();

            // Progress is 1-based, so with three keys the events report 1 of 3, 2 of 3 and 3 of 3,
            // counting failed keys too.
            int progress = 1;
            foreach (int primaryKey in PrimaryKeys)
            {
                try
                {
                    RemoveSapObject(service, primaryKey);
                    results.Add(new ResultEntry(true, MasterDataManager.LRF.Translation.ExecutedSuccessfully, primaryKey.ToString(), null, primaryKey));
                }
                catch (System.Exception ex)
                {
                    // A failure is recorded with the exception message, and the loop goes on with
                    // the next key instead of stopping.
                    results.Add(new ResultEntry(false, ex.Message, primaryKey.ToString(), null, primaryKey));

                    if (UseTransactions)
                    {
                        SBO.DI.Transactions.Start();
                    }
                }
                OnNotifyProgress(new SBO.ProgressEventArgs(progress, PrimaryKeys.Count, SBO.ProgressEventArgsType.Remove, null));
                progress++;
            }

            //
            // Commit transactions
            //
            if (UseTransactions)
            {
                if (results.CountError == 0)
                {
                    SBO.DI.Transactions.EndAndCommit();
                }
                else
                {
                    // After a rollback the deletes that reported success are undone, so their
                    // notes get the rollback text appended in parentheses.
                    foreach (ResultEntry result in results.Where(t => t.Success))
                    {
                        result.Note = string.Format("{0} ({1})", result.Note, MasterDataManager.LRF.Translation.RollbackDueToTransaction);
                    }
                    SBO.DI.Transactions.EndAndRollback();
                }
            }
            return results;
        }

        private void RemoveSapObject(SAPbobsCOM.ActivitiesService service, int primaryKey)
        {
            // The parameter object carries only the activity code. Errors from DeleteActivity
            // propagate to the catch in Remove.
            var activityParams = (SAPbobsCOM.ActivityParams)service.GetDataInterface(SAPbobsCOM.ActivitiesServiceDataInterfaces.asActivityParams);
            activityParams.ActivityCode = primaryKey;
            service.DeleteActivity(activityParams);
        }

        private static SAPbobsCOM.ActivitiesService GetService()
        {
            return (SAPbobsCOM.ActivitiesService)(SBO.DI.Connection.SboCompany.GetCompanyService().GetBusinessService(SAPbobsCOM.ServiceTypes.ActivitiesService));
        }
    }
}
