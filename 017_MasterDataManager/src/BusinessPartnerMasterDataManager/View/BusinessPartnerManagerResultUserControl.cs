/*
 * Shows the business partners matched by a search condition in a grid, with an include checkbox on
 * each row. Design creates the result data table with four columns and the grid bound to it. Fill
 * turns a where-condition into SQL through the finder, runs it into that same data table, then
 * calls Format to set captions, the partner link, sorting and the type combo values. The column
 * UIDs below are shared by the data table, the finder and the base constructor, so all three must
 * agree.
 */
using MasterDataManager.BusinessPartnerMasterDataManager.Control;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.View;
using SAPbouiCOM;
using SBO;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.FormItems;
using System;
using System.Linq;

namespace MasterDataManager.BusinessPartnerMasterDataManager.View
{
	internal class BusinessPartnerManagerResultUserControl : ManagerResultUserControl
	{
		/// <summary>
		/// Nested constants hold the data table and column UIDs; Design, Fill, Format, the finder
		/// and the base class all read them, so renaming one here changes it everywhere.
		/// </summary>
		private struct DataTable
		{
			public struct Result
			{
				public const string Uid = "BOY_U1_DT1";
				public struct Columns
				{
					public const string Include = "BOY_U1_DT1A";
					public const string Code = "BOY_U1_DT1B";
					public const string Name = "BOY_U1_DT1C";
					public const string Type = "BOY_U1_DT1D";
				}
			}
		}

		/// <summary>
		/// Builds the result query and receives the same four column UIDs that Design gives the
		/// data table.
		/// </summary>
		private readonly IFinder _finder;

		//--------------------------------------------------------------------------------------------------------
		// constructor
		//--------------------------------------------------------------------------------------------------------

		public BusinessPartnerManagerResultUserControl(B1Form form)
			: base(form
				, DataTable.Result.Uid
				, DataTable.Result.Columns.Include
				, DataTable.Result.Columns.Code)
		{
			_finder = new BusinessPartnerFinder(
				DataTable.Result.Columns.Include,
				DataTable.Result.Columns.Code,
				DataTable.Result.Columns.Name,
				DataTable.Result.Columns.Type);
		}

		//--------------------------------------------------------------------------------------------------------
		// methodes / functions
		//--------------------------------------------------------------------------------------------------------

		public override void Design(B1UserControlPlacement placement)
		{
			// Caption starts at zero results before any search has run.
			var resultCount = Form.StaticTexts.Add("BOY_R_S1", string.Format(Translation.XResults, 0), 350);

			#region DataTable

			var dataTableResult = Form.DataTables.Add(DataTable.Result.Uid);
			{
				// Include and Type hold one character each; Code holds up to 15 characters and
				// Name up to 100.
				dataTableResult.Columns.Add(DataTable.Result.Columns.Include, BoFieldsType.ft_AlphaNumeric, 1);
				dataTableResult.Columns.Add(DataTable.Result.Columns.Code, BoFieldsType.ft_AlphaNumeric, 15);
				dataTableResult.Columns.Add(DataTable.Result.Columns.Name, BoFieldsType.ft_AlphaNumeric, 100);
				dataTableResult.Columns.Add(DataTable.Result.Columns.Type, BoFieldsType.ft_AlphaNumeric, 1);
			}

			#endregion DataTable

			// The grid is bound to the result data table, so rows written into the table by Fill
			// show up in the grid.
			var grid = Form.Grids.Add("BOY_R_G1", dataTableResult, 360, 415);
			PlaceFirstItem(resultCount, placement);
			grid.PlaceBelow(resultCount);
		}

		public override void Fill(string whereCondition, Action resetAllSettings)
		{
			// The prompt appears only when an earlier result exists, and it appears even if
			// resetAllSettings is null, in which case no reset follows. Declining the prompt keeps
			// the settings, and the search still runs.
			if (DataTableResult.Rows.Count > 0 && Notification.Prompt(string.Format("{0}?", Translation.ResetAllSelectedSettings)) && resetAllSettings != null)
			{
				resetAllSettings();
			}

			// The finder wraps the caller's where-condition into the full result query.
			var result = _finder.GetSql(whereCondition);

			// The form stays frozen while the table is refilled and the grid reformatted, and it
			// is released on dispose even if an exception escapes.
			using (Form.Freeze())
			{
				var dataTable = DataTableResult;
				try
				{
					dataTable.ExecuteQuery(result, QueryParsingOptions.ReplaceParameters);
				}
				catch (Exception ex)
				{
					// A failing condition shows the error text, then adds the four result columns
					// again, which Format goes on to look up by UID.
					Notification.MessageBox(Translation.AnErrorWasFoundInTheConditionSqlPleaseCorrectIt + Environment.NewLine + ex.Message);
					dataTable.Columns.Add(DataTable.Result.Columns.Include, BoFieldsType.ft_AlphaNumeric, 1);
					dataTable.Columns.Add(DataTable.Result.Columns.Code, BoFieldsType.ft_AlphaNumeric, 15);
					dataTable.Columns.Add(DataTable.Result.Columns.Name, BoFieldsType.ft_AlphaNumeric, 100);
					dataTable.Columns.Add(DataTable.Result.Columns.Type, BoFieldsType.ft_AlphaNumeric, 1);
				}
				Format();
			}

			// Reads the row count after either the query or the error path has run.
			StaticTextStatus.Caption = string.Format(Translation.XResults, DataTableResult.Rows.Count);
		}

		public override void Format()
		{
			// Setting the width to zero hides the row headers.
			GridResult.RowHeaders.Width = 0;

			GridResult.CheckBoxColumns[DataTable.Result.Columns.Include].TitleObject.Caption = string.Empty;

			var code = GridResult.EditTextColumns[DataTable.Result.Columns.Code];
			code.TitleObject.Caption = SboTranslation.BpCode;
			// Object type 2 is the business partner object in SAP Business One, so each code gets
			// a link arrow to its partner.
			code.LinkedObjectType = "2";
			code.TitleObject.Sortable = true;
			code.Editable = false;

			var name = GridResult.EditTextColumns[DataTable.Result.Columns.Name];
			name.TitleObject.Caption = SboTranslation.BpName;
			name.TitleObject.Sortable = true;
			name.Editable = false;

			var type = GridResult.ComboBoxColumns[DataTable.Result.Columns.Type];
			type.TitleObject.Caption = SboTranslation.BpType;
			type.DisplayType = BoComboDisplayType.cdt_both;
			type.TitleObject.Sortable = true;
			// Valid values are loaded only while the list is empty; Format runs after every Fill,
			// and this check keeps repeated calls from adding them again.
			if (type.ValidValues.Count == 0)
			{
				type.SetValidValues(ValidValuesHelper.Common.GetBpTypes(BpTypeValidValueKeyOption.Letter));
			}
			type.Editable = false;

			GridResult.AutoResizeColumns();
		}

		//--------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------

		private B1DataTable DataTableResult
		{
			get
			{
				return Form.DataTables[DataTable.Result.Uid];
			}
		}

		//--------------------------------------------------------------------------------------------------------
		// public methods
		//--------------------------------------------------------------------------------------------------------

		public override void EventItem(SBO.UI.Events.B1ItemEvent pVal)
		{
			// Row -1 is the column title, so a press on the Include header is handed to
			// HandleSelectAll rather than treated as a row click.
			if (pVal.IsItemPressed("BOY_R_G1", DataTable.Result.Columns.Include) && pVal.Row == -1)
			{
				HandleSelectAll();
			}
		}
	}
}
