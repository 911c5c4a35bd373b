/*
 * Result grid for production orders. Design creates the data table and grid, Fill runs the
 * finder's SQL for a where condition into the table, and Format styles the columns after each
 * query. The hidden DocEntry column is passed to the base class as the key column, and the number
 * column shows a link arrow that opens the order. Pressing the include column's title selects or
 * clears all rows.
 */
using System;
using MasterDataManager.ProductionDataManager.Control;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.View;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.FormItems;
using SAPbouiCOM;
using SBO.Businesslogic;
using SBO.UI.Events;

namespace MasterDataManager.ProductionDataManager.View
{
	internal class ProductionManagerResultUserControl : ManagerResultUserControl
	{
		/// <summary>
		/// Only names the item ids; the code below uses the same strings as literals, so both must
		/// change together.
		/// </summary>
		private struct DataTable
		{
			public struct Result
			{
				public const string Uid = "BOY_R_DT1";

				public struct Columns
				{
					public const string Include = "BOY_R_DT1A";

					public const string Number = "BOY_R_DT1B";

					public const string DocEntry = "BOY_R_DT1C";

					public const string ItemCode = "BOY_R_DT1D";

					public const string ItemName = "BOY_R_DT1E";

					public const string Status = "BOY_R_DT1F";
				}
			}
		}

		/// <summary>
		/// Builds the search SQL. Its constructor takes the column ids in the order include,
		/// DocEntry, number, item code, item name, status, which must match the data table columns
		/// from Design.
		/// </summary>
		private readonly IFinder _finder;

		private B1DataTable DataTableResult
		{
			get
			{
				return base.Form.DataTables["BOY_R_DT1"];
			}
		}

		public override void Format()
		{
			GridResult.RowHeaders.Width = 0;
			// DocEntry stays in the data table for key lookups but is hidden from the user.
			GridResult.EditTextColumns["BOY_R_DT1C"].Visible = false;
			GridResult.CheckBoxColumns["BOY_R_DT1A"].TitleObject.Caption = string.Empty;
			B1GridColumnEditText b1GridColumnEditText = GridResult.EditTextColumns["BOY_R_DT1B"];
			b1GridColumnEditText.TitleObject.Caption = "#";
			b1GridColumnEditText.LinkedObjectType = "143";
			b1GridColumnEditText.TitleObject.Sortable = true;
			b1GridColumnEditText.Editable = false;
			b1GridColumnEditText = GridResult.EditTextColumns["BOY_R_DT1D"];
			b1GridColumnEditText.TitleObject.Caption = SboTranslation.ItemCode;
			b1GridColumnEditText.LinkedObjectType = "4";
			b1GridColumnEditText.TitleObject.Sortable = true;
			b1GridColumnEditText.Editable = false;
			b1GridColumnEditText = GridResult.EditTextColumns["BOY_R_DT1E"];
			b1GridColumnEditText.TitleObject.Caption = SboTranslation.ItemName;
			b1GridColumnEditText.TitleObject.Sortable = true;
			b1GridColumnEditText.Editable = false;
			B1GridColumnComboBox b1GridColumnComboBox = GridResult.ComboBoxColumns["BOY_R_DT1F"];
			b1GridColumnComboBox.TitleObject.Caption = SboTranslation.Status;
			b1GridColumnComboBox.TitleObject.Sortable = true;
			b1GridColumnComboBox.Editable = false;
			// Status is shown as a description from the shared valid-values list rather than as
			// the stored code.
			b1GridColumnComboBox.SetValidValues(ValidValuesHelper.Common.ProductionOrderStatus);
			b1GridColumnComboBox.DisplayType = BoComboDisplayType.cdt_Description;
			GridResult.AutoResizeColumns();
		}

		public ProductionManagerResultUserControl(B1Form form)
			: base(form, "BOY_R_DT1", "BOY_R_DT1A", "BOY_R_DT1C")
		{
			_finder = new ProductionFinder("BOY_R_DT1A", "BOY_R_DT1C", "BOY_R_DT1B", "BOY_R_DT1D", "BOY_R_DT1E", "BOY_R_DT1F");
		}

		public override void Design(B1UserControlPlacement placement)
		{
			B1StaticText staticText = base.Form.StaticTexts.Add("BOY_R_S1", string.Format(LRF.Translation.XResults, 0), 350);
			B1DataTable b1DataTable = base.Form.DataTables.Add("BOY_R_DT1");
			// One-character column that Format shows as the include checkbox.
			b1DataTable.Columns.Add("BOY_R_DT1A", BoFieldsType.ft_AlphaNumeric, 1);
			b1DataTable.Columns.Add("BOY_R_DT1B", BoFieldsType.ft_Integer, 254);
			b1DataTable.Columns.Add("BOY_R_DT1C", BoFieldsType.ft_Integer, 254);
			b1DataTable.Columns.Add("BOY_R_DT1D", BoFieldsType.ft_AlphaNumeric, 50);
			b1DataTable.Columns.Add("BOY_R_DT1E", BoFieldsType.ft_AlphaNumeric, 100);
			b1DataTable.Columns.Add("BOY_R_DT1F", BoFieldsType.ft_AlphaNumeric, 30);
			B1Grid b1Grid = base.Form.Grids.Add("BOY_R_G1", b1DataTable, 460, 415, BoMatrixSelect.ms_None);
			PlaceFirstItem(staticText, placement);
			b1Grid.PlaceBelow(staticText);
		}

		public override void Fill(string whereCondition, Action resetAllSettings)
		{
			// The reset prompt appears only when the grid already has rows, so a first search
			// never asks. Settings are reset only if the user confirms and a callback was given.
			if (DataTableResult.Rows.Count > 0 && Notification.Prompt($"{LRF.Translation.ResetAllSelectedSettings}?") && resetAllSettings != null)
			{
				resetAllSettings();
			}
			string sql = _finder.GetSql(whereCondition);
			// Query and formatting run under one freeze; the count caption is set afterwards from
			// the new row count.
			using (base.Form.Freeze())
			{
				DataTableResult.ExecuteQuery(sql);
				Format();
			}
			StaticTextStatus.Caption = string.Format(LRF.Translation.XResults, DataTableResult.Rows.Count);
		}

		public override void EventItem(B1ItemEvent pVal)
		{
			// Row -1 is the column title, so pressing the include header selects or clears every
			// row.
			if (pVal.IsItemPressed("BOY_R_G1", "BOY_R_DT1A") && pVal.Row == -1)
			{
				HandleSelectAll();
			}
			if (pVal.IsColumnLinkedButtonPressed("BOY_R_G1", "BOY_R_DT1B"))
			{
				GoToProductionOrder(pVal);
			}
		}

		private void GoToProductionOrder(B1ItemEvent pVal)
		{
			// The grid row is mapped to the data table row, since sorting can change the grid's
			// order. The key is read from the hidden DocEntry column and opens form type "202".
			int dataTableRowIndex = GridResult.GetDataTableRowIndex(pVal.Row);
			int valueAsInteger = DataTableResult.GetValueAsInteger("BOY_R_DT1C", dataTableRowIndex);
			Connection.SboApplication.OpenForm("202", valueAsInteger);
		}
	}
}
