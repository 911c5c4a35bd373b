/*
 * Cancels a list of production orders by key on a background task, one key at a time, adding a
 * success or failure entry per key and raising a progress event after each. With transactions on,
 * one transaction spans the whole run. It is committed only when no entry failed. Otherwise every
 * successful entry gets a rollback note and the whole batch is rolled back.
 */
using System.Collections.Generic;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SBO;
using SBO.Businesslogic;
using SBO.DI;
using SBO.UI;
using System;
using System.Threading.Tasks;
using System.Linq;

namespace MasterDataManager.ProductionDataManager.Control
{
	public class ProductionCancellation : DatabaseOperationBase<int>
	{
		public ProductionCancellation(List<int> primaryKeys, bool useTransactions)
			: base(primaryKeys, useTransactions)
		{
		}

		/// <summary>
		/// Runs Cancel on a thread-pool task; the caller gets the result collection through the
		/// task and progress through NotifyProgress.
		/// </summary>
		public Task<ResultEntryCollection> CancelAsync()
		{
			return Task<ResultEntryCollection>.Factory.StartNew(Cancel);
		}

		private ResultEntryCollection Cancel()
		{
			if (UseTransactions)
			{
				Transactions.Start();
			}
			ResultEntryCollection result = new ResultEntryCollection();
			// One-based, so after the first of three keys the event reports 1 of 3 and after the
			// last 3 of 3.
			int count = 1;
			foreach (int primaryKey in PrimaryKeys)
			{
				SAPbobsCOM.ProductionOrders sapObject = GetSapObject(primaryKey);
				if (sapObject != null)
				{
					// A zero return from the DI call means success; any other value makes the last
					// DI error the entry's note.
					if (sapObject.Cancel() == 0)
					{
						result.Add(new ResultEntry(true, LRF.Translation.ExecutedSuccessfully, primaryKey.ToString(), null, primaryKey));
					}
					else
					{
						result.Add(new ResultEntry(false, GetLastError.ErrorNumberAndDescription, primaryKey.ToString(), null, primaryKey));
						if (UseTransactions)
						{
							Transactions.Start();
						}
					}
				}
				else
				{
					result.Add(new ResultEntry(false, LRF.Translation.ProductionOrderNotFound, primaryKey.ToString(), null, primaryKey));
					if (UseTransactions)
					{
						Transactions.Start();
					}
				}
				OnNotifyProgress(new ProgressEventArgs(count, PrimaryKeys.Count, ProgressEventArgsType.Cancel));
				count++;
			}
			if (UseTransactions)
			{
				if (result.CountError == 0)
				{
					Transactions.EndAndCommit();
				}
				else
				{
					// Entries that succeeded on their own are marked, so the result shows they
					// were undone by the rollback of the batch.
					foreach (ResultEntry item in from t in result
						where t.Success
						select t)
					{
						item.Note = $"{item.Note} ({LRF.Translation.RollbackDueToTransaction})";
					}
					Transactions.EndAndRollback();
				}
			}
			return result;
		}

		private SAPbobsCOM.ProductionOrders GetSapObject(int primaryKey)
		{
			return B1BusinessObjects.ProductionOrders.GetByKey(primaryKey);
		}
	}
}
