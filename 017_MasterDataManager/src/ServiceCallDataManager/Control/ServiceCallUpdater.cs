/*
 * Applies one set of header, general, advanced-property and UDF changes to every service call in a
 * key list through the DI API, and reports a result per key. Update runs on a background task,
 * loads each call, applies the setters in a fixed order and saves it. It raises a progress event
 * after each key. With transactions on, it commits only when no key failed; otherwise it rolls
 * back and marks each successful entry as rolled back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using MasterDataManager.ServiceCallDataManager.Model;
using SAPbobsCOM;
using SBO;
using DI = SBO.DI;
using Udf = SBO.Businesslogic.UdfHelper.Udf;

namespace MasterDataManager.ServiceCallDataManager.Control
{
	/// <summary>
	/// The primary keys are service call IDs; the base class keeps PrimaryKeys and UseTransactions.
	/// </summary>
	public class ServiceCallUpdater : DatabaseOperationBase<Int32>
	{
        private readonly ServiceCallHeader _header;
        private readonly ServiceCallGeneral _general;
        private readonly List<AdvancedProperty> _advancedProperties;
        private readonly List<Udf> _udfs;

        public ServiceCallUpdater(List<Int32> primaryKeys, ServiceCallHeader header, ServiceCallGeneral general, List<AdvancedProperty> advancedProperties, List<Udf> udfs, Boolean useTransactions) : base(primaryKeys, useTransactions)
        {
            _header = header;
            _general = general;
            _advancedProperties = advancedProperties;
            _udfs = udfs;
        }

        /// <summary>
        /// Update runs on the task factory's thread pool, so progress events are raised from that
        /// thread, not the caller's.
        /// </summary>
        public Task<ResultEntryCollection> UpdateAsync()
        {
            return Task<ResultEntryCollection>.Factory.StartNew(Update);
        }

        /// <summary>
        /// Each key yields exactly one ResultEntry: success after a saved update, otherwise failure
        /// with the DI error or a not-found message.
        /// </summary>
        private ResultEntryCollection Update()
        {
            if (UseTransactions) DI.Transactions.Start();

            var results = new ResultEntryCollection();

            // Progress counts from 1, so three keys report 1/3, 2/3 and 3/3.
            var progress = 1;
            foreach (var primaryKey in PrimaryKeys)
            {
                var sapObject = GetSapObject(primaryKey);

                if (sapObject != null)
                {
                    // The customer code is read before any setter runs and is stored only on
                    // successful entries.
                    var cardCode = sapObject.CustomerCode;
                    SetHeader(sapObject);
                    SetGeneral(sapObject);
                    // The key, as an invariant-culture string, identifies the service call to the
                    // advanced-property and UDF writers.
                    SetterAdvanced.Write(new SettingsAdvanced(_advancedProperties), sapObject, primaryKey.ToString(CultureInfo.InvariantCulture));
                    SetterUdf.Write(new ManagerSettingsUdf(_udfs), sapObject, sapObject.UserFields.Fields, primaryKey.ToString(CultureInfo.InvariantCulture));

                    // Update returns 0 on success; any other value sends the entry through
                    // DI.GetLastError.
                    if (sapObject.Update() == 0)
                    {
                        results.Add(new ResultEntry(true, Translation.ExecutedSuccessfully, primaryKey.ToString(), cardCode, primaryKey));
                    }
                    else
                    {
                        results.Add(new ResultEntry(false, DI.GetLastError.ErrorNumberAndDescription, primaryKey.ToString(), null, primaryKey));
                        if (UseTransactions) DI.Transactions.Start();
                    }
                }
                else
                {
                    results.Add(new ResultEntry(false, Translation.ServiceCallNotFound, primaryKey.ToString(), null, primaryKey));
                    if (UseTransactions) DI.Transactions.Start();
                }
                OnNotifyProgress(new ProgressEventArgs(progress, PrimaryKeys.Count, ProgressEventArgsType.Sub));
                progress++;
            }

            if (UseTransactions)
            {
                // A single failed or missing call rolls back all updates in the run. For example,
                // with 3 keys and 1 failure, the 2 successful entries get the rollback text
                // appended in parentheses.
                if (results.CountError == 0)
                {
                    DI.Transactions.EndAndCommit();
                }
                else
                {
                    foreach (var resultEntry in results.Where(t => t.Success))
                    {
                        resultEntry.Note = string.Format("{0} ({1})", resultEntry.Note, Translation.RollbackDueToTransaction);
                    }
                    DI.Transactions.EndAndRollback();
                }
            }

            return results;
        }

        /// <summary>
        /// Fields equal to -999, or a Queue of "X", are left as they are on the service call.
        /// Assignee runs before Queue, so when both are given, BelongsToAQueue ends as YES while
        /// AssigneeCode is still set.
        /// </summary>
        private void SetGeneral(IServiceCalls sapObject)
        {
            if (_general.Assignee != -999)
            {
                sapObject.BelongsToAQueue = BoYesNoEnum.tNO;
                sapObject.AssigneeCode = _general.Assignee;
            }

            if (_general.CallType != -999)
            {
                sapObject.CallType = _general.CallType;
            }

            if (_general.Origin != -999)
            {
                sapObject.Origin = _general.Origin;
            }

            if (_general.ProblemType != -999)
            {
                sapObject.ProblemType = _general.ProblemType;
            }

            if (_general.Queue != "X")
            {
                sapObject.BelongsToAQueue = BoYesNoEnum.tYES;
                sapObject.Queue = _general.Queue;
            }

            if (_general.Technician != -999)
            {
                sapObject.TechnicianCode = _general.Technician;
            }
        }

        /// <summary>
        /// Status and priority change only when they differ from -999; the priority integer is cast
        /// directly to BoSvcCallPriorities.
        /// </summary>
        private void SetHeader(IServiceCalls sapObject)
        {
            if (_header.CallStatus != -999)
            {
                sapObject.Status = _header.CallStatus;
            }

            if (_header.Priority != -999)
            {
                sapObject.Priority = (BoSvcCallPriorities)_header.Priority;
            }
        }

        /// <summary>
        /// Update treats a null return as a service call that was not found.
        /// </summary>
        private IServiceCalls GetSapObject(Int32 primaryKey)
        {
            return DI.B1BusinessObjects.ServiceCalls.GetByKey(primaryKey);
        }
	}
}
