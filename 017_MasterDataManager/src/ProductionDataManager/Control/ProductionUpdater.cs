/*
 * Applies one set of header changes, advanced properties and user-defined field values to every
 * selected production order on a background task, collecting one result entry per key. For each
 * order it loads the object, writes the header, advanced and UDF values onto it, then makes a
 * single Update call. Transactions work as in cancellation: one transaction over all keys,
 * committed only with zero errors. Otherwise successful entries are annotated and everything is
 * rolled back. Progress is reported after each key with the Update type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading.Tasks;
using MasterDataManager.ProductionDataManager.Model;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SBO;
using SBO.Businesslogic;
using Udf = SBO.Businesslogic.UdfHelper.Udf;
using SBO.DI;
using SBO.UI;

namespace MasterDataManager.ProductionDataManager.Control
{
	public class ProductionUpdater : DatabaseOperationBase<int>
	{
		/// <summary>
		/// Header values shared by all keys; a string field holding "X", or a due date or quantity
		/// whose change flag is false, leaves the order's value as it is.
		/// </summary>
		private readonly ProductionHeader _header;

		private readonly List<AdvancedProperty> _advancedProperties;

		private readonly List<Udf> _udfs;

		public ProductionUpdater(List<int> primaryKeys, ProductionHeader header, List<AdvancedProperty> advancedProperties, List<Udf> udfs, bool useTransactions)
			: base(primaryKeys, useTransactions)
		{
			_header = header;
			_advancedProperties = advancedProperties;
			_udfs = udfs;
		}

		public Task<ResultEntryCollection> UpdateAsync()
		{
			return Task<ResultEntryCollection>.Factory.StartNew(Update);
		}

		private ResultEntryCollection Update()
		{
			if (UseTransactions)
			{
				Transactions.Start();
			}
			ResultEntryCollection result = new ResultEntryCollection();
			int count = 1;
			foreach (int primaryKey in PrimaryKeys)
			{
				SAPbobsCOM.IProductionOrders sapObject = GetSapObject(primaryKey);
				if (sapObject != null)
				{
					// Read before any field is written, so the result entry shows the customer
					// code the order had when loaded.
					string customerCode = sapObject.CustomerCode;
					// Header, advanced properties and UDFs are all written to the same loaded
					// object before the single Update call below, so they succeed or fail together
					// for this key.
					SetHeader(sapObject);
					// Both writers get the key text formatted with the invariant culture as the
					// order's identifier.
					SetterAdvanced.Write(new SettingsAdvanced(_advancedProperties), sapObject, primaryKey.ToString(CultureInfo.InvariantCulture));
					SetterUdf.Write(new ManagerSettingsUdf(_udfs), sapObject, sapObject.UserFields.Fields, primaryKey.ToString(CultureInfo.InvariantCulture));
					if (sapObject.Update() == 0)
					{
						result.Add(new ResultEntry(true, LRF.Translation.ExecutedSuccessfully, primaryKey.ToString(), customerCode, primaryKey));
					}
					else
					{
						result.Add(new ResultEntry(false, GetLastError.ErrorNumberAndDescription, primaryKey.ToString(), customerCode, primaryKey));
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
				OnNotifyProgress(new ProgressEventArgs(count, PrimaryKeys.Count, ProgressEventArgsType.Update));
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

		/// <summary>
		/// Copies each header value onto the order unless it is the "X" marker. For example,
		/// Dimension1 "X" and Project "P1" change only Project. Due date and planned quantity are a
		/// DateTime and a decimal, so they are gated by their change flags rather than by the
		/// marker.
		/// </summary>
		private void SetHeader(SAPbobsCOM.IProductionOrders sapObject)
		{
			if (_header.Dimension1 != "X")
			{
				sapObject.DistributionRule = _header.Dimension1;
			}
			if (_header.Dimension2 != "X")
			{
				sapObject.DistributionRule2 = _header.Dimension2;
			}
			if (_header.Dimension3 != "X")
			{
				sapObject.DistributionRule3 = _header.Dimension3;
			}
			if (_header.Dimension4 != "X")
			{
				sapObject.DistributionRule4 = _header.Dimension4;
			}
			if (_header.Dimension5 != "X")
			{
				sapObject.DistributionRule5 = _header.Dimension5;
			}
			if (_header.DueDateChange)
			{
				sapObject.DueDate = _header.DueDate;
			}
			if (_header.PlannedQuantityChange)
			{
				// The model's decimal is narrowed to the double the DI property takes.
				sapObject.PlannedQuantity = (double)_header.PlannedQuantity;
			}
			if (_header.Project != "X")
			{
				sapObject.Project = _header.Project;
			}
			if (_header.Status != "X")
			{
				// The status string is turned into the DI status enum by the shared converter
				// before it is set.
				sapObject.ProductionOrderStatus = DiValueConverter.ProductionOrder.ConvertStatusDatabaseValueToBoProductionOrderStatusEnum(_header.Status);
			}
			if (_header.Warehouse != "X")
			{
				sapObject.Warehouse = _header.Warehouse;
			}
		}

		private SAPbobsCOM.IProductionOrders GetSapObject(int primaryKey)
		{
			return B1BusinessObjects.ProductionOrders.GetByKey(primaryKey);
		}
	}
}
