/*
 * Immutable set of header changes built by the header tab and read by ProductionUpdater for every
 * selected order. String fields use "X" to mean leave unchanged. DueDate and PlannedQuantity take
 * effect only when their matching change flag is true.
 */
using System;

namespace MasterDataManager.ProductionDataManager.Model
{
	public class ProductionHeader
	{
		public string Status { get; private set; }

		public decimal PlannedQuantity { get; private set; }

		public string Warehouse { get; private set; }

		public DateTime DueDate { get; private set; }

		public string Dimension1 { get; private set; }

		public string Dimension2 { get; private set; }

		public string Dimension3 { get; private set; }

		public string Dimension4 { get; private set; }

		public string Dimension5 { get; private set; }

		public string Project { get; private set; }

		/// <summary>
		/// When false, the updater ignores DueDate whatever value it holds.
		/// </summary>
		public bool DueDateChange { get; private set; }

		/// <summary>
		/// When false, the updater ignores PlannedQuantity, so zero is not written by accident.
		/// </summary>
		public bool PlannedQuantityChange { get; private set; }

		public ProductionHeader(string dimension1, string dimension2, string dimension3, string dimension4, string dimension5, DateTime dueDate, bool dueDateChange, decimal plannedQuantity, bool plannedQuantityChange, string project, string status, string warehouse)
		{
			Dimension1 = dimension1;
			Dimension2 = dimension2;
			Dimension3 = dimension3;
			Dimension4 = dimension4;
			Dimension5 = dimension5;
			DueDate = dueDate;
			DueDateChange = dueDateChange;
			PlannedQuantity = plannedQuantity;
			PlannedQuantityChange = plannedQuantityChange;
			Project = project;
			Status = status;
			Warehouse = warehouse;
		}
	}
}
