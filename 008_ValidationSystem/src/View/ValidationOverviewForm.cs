/*
 * Shows the validation configurations of one parent form in a read-only grid and lets the user
 * open one or reload the list. OpenForm gets the form from DesignForm, stores the parent's form
 * type in a user data source and fills the grid through ShowData. The Refresh button later reads
 * that stored form type back, asks ConfigurationController for its configurations and refills the
 * grid. Pressing the link arrow in the number column opens ValidationConfigForm for that row's
 * DocEntry. Freeze and UnFreeze bracket each fill, and finally blocks make sure UnFreeze runs even
 * when filling throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SAPbouiCOM;

using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

using ValidationSystem.Control;
using ValidationSystem.LRF;
using ValidationSystem.Model;

namespace ValidationSystem.View
{
	public class ValidationOverviewForm : ModuleFormAdapter
	{
		/// <summary>
		/// EventItem handles only events whose FormTypeEx equals this value, and DesignForm passes
		/// it to GetFromXml and to the B1Form constructor.
		/// </summary>
		public const string FormType = "BOY_40_VAL_OVR";

		/// <summary>
		/// These nested structs only group UID constants; the column UIDs must stay in step across
		/// DesignForm, ShowData and FormatGrid, which all look columns up by them.
		/// </summary>
		private struct Userdatasource
		{
			public const string ParentFormFormType = "BOY_u1";
		}

		private struct Button
		{
			public const string Refresh = "BOY_b1";
		}

		private struct DataTable
		{
			public struct Validations
			{
				public const string Uid = "BOY_1";

				public struct Columns
				{
					public const string Number = "BOY_2";
					public const string Name = "BOY_3";
					public const string Event = "BOY_4";
					public const string Condition = "BOY_5";
					public const string Item = "BOY_7";
					public const string Column = "BOY_8";
					public const string MenuUid = "BOY_9";
                    public const string Active = "BOY_10";
				}
			}
		}

		private struct Grid
		{
			public const string Validations = "BOY_6";
		}

		public ValidationOverviewForm(AddonData addonData)
			: base(addonData)
		{
		}

		public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
		{
			base.EventItem(pVal, eventForm);

			if (pVal.FormTypeEx == FormType)
			{
				if (pVal.IsColumnLinkedButtonPressed(Grid.Validations, DataTable.Validations.Columns.Number))
				{
					// The number column is sortable, so the grid row the user clicked can differ
					// from the data table row; GetDataTableRowIndex maps it before DocEntry is
					// read.
					int row = eventForm.Grids[Grid.Validations].GetDataTableRowIndex(pVal.Row);
					B1DataTable dataTable = eventForm.DataTables[DataTable.Validations.Uid];
					int docEntry = dataTable.GetValueAsInteger(DataTable.Validations.Columns.Number, row);

					ValidationConfigForm.OpenForm(docEntry);

					// Setting BubbleEvent to false keeps the platform's own linked-object handling
					// from running after ValidationConfigForm opens.
					pVal.BubbleEvent = false;
				}
				else if (pVal.IsItemPressed(Button.Refresh))
				{
					Refresh(eventForm);
				}
			}
		}

		private static void Refresh(B1Form eventForm)
		{
			try
			{
				eventForm.Freeze();

				// OpenForm stored the parent form type here; Refresh reloads from
				// ConfigurationController rather than reusing the collection given at opening.
				string parentFormType = eventForm.UserDatasources[Userdatasource.ParentFormFormType].ValueAsString;

				ValidationConfigCollection validationConfigCollection = ConfigurationController.GetConfigurationsByFormType(parentFormType);

				ShowData(eventForm, validationConfigCollection);
			}
			finally
			{
				eventForm.UnFreeze();
			}
		}

		public static void OpenForm(B1Form parentForm, ValidationConfigCollection validationConfigCollection)
		{
			B1Form form = DesignForm();
			try
			{
				string parentFormType = parentForm.TypeEx;

				form.Title += string.Format(" ({0} - {1})", parentFormType, parentForm.Title);

				form.Freeze();

				form.UserDatasources[Userdatasource.ParentFormFormType].ValueAsString = parentFormType;

				ShowData(form, validationConfigCollection);
			}
			finally
			{
				form.UnFreeze();
			}
		}

		private static void ShowData(B1Form f, ICollection<ValidationConfig> validationConfigCollection)
		{
			B1DataTable dataTable = f.DataTables[DataTable.Validations.Uid];

			// Rows are cleared and then the exact count is added in one call, so row i exists on
			// each pass of the loop.
			dataTable.Rows.Clear();
			dataTable.Rows.Add(validationConfigCollection.Count);

			// Example: DocEntries 7, 3, 12 fill rows 0, 1, 2 with 3, 7, 12.
			IOrderedEnumerable<ValidationConfig> sortedList = validationConfigCollection.OrderBy(x => x.DocEntry);

			int i = 0;
			foreach (ValidationConfig v in sortedList)
			{
				dataTable.SetValue(DataTable.Validations.Columns.Number, i, v.DocEntry);
                // The check box column reads "Y" or "N", which fits the one-character Active
                // column.
                dataTable.SetValue(DataTable.Validations.Columns.Active, i, v.Active ? "Y" : "N");
				dataTable.SetValue(DataTable.Validations.Columns.Name, i, v.Name);
				// Event and ConditionType are written as enum values; the combo columns in
				// FormatGrid show their descriptions from the valid values.
				dataTable.SetValue(DataTable.Validations.Columns.Event, i, v.Trigger.EventType);
				dataTable.SetValue(DataTable.Validations.Columns.Condition, i, v.ConditionType);
				dataTable.SetValue(DataTable.Validations.Columns.Item, i, v.Trigger.ItemUid);
				dataTable.SetValue(DataTable.Validations.Columns.Column, i, v.Trigger.ColumnUid);
				dataTable.SetValue(DataTable.Validations.Columns.MenuUid, i, v.Trigger.MenuUid);
				i++;
			}

			FormatGrid(f);
		}

		private static void FormatGrid(B1Form eventForm)
		{
			B1Grid grid = eventForm.Grids[Grid.Validations];

			grid.Enabled = false;

			B1GridColumnEditText numberColumn = grid.EditTextColumns[DataTable.Validations.Columns.Number];
			numberColumn.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.Number;
			// LinkedObjectType gives the number column its link arrow, and EventItem intercepts
			// presses on that arrow.
			numberColumn.LinkedObjectType = "143";
			numberColumn.TitleObject.Sortable = true;

			B1GridColumnCheckBox activeColumn = grid.CheckBoxColumns[DataTable.Validations.Columns.Active];
			activeColumn.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.Active;
			activeColumn.Editable = false;
			activeColumn.TitleObject.Sortable = true;

			B1GridColumnEditText nameColumn = grid.EditTextColumns[DataTable.Validations.Columns.Name];
			nameColumn.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.Name;
			nameColumn.TitleObject.Sortable = true;

			B1GridColumnEditText itemColumn = grid.EditTextColumns[DataTable.Validations.Columns.Item];
			itemColumn.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.GuiItem;
			itemColumn.TitleObject.Sortable = true;

			B1GridColumnEditText columnColumn = grid.EditTextColumns[DataTable.Validations.Columns.Column];
			columnColumn.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.Column;
			columnColumn.TitleObject.Sortable = true;

			B1GridColumnEditText menuUidColumn = grid.EditTextColumns[DataTable.Validations.Columns.MenuUid];
			menuUidColumn.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.MenuUid;
			menuUidColumn.TitleObject.Sortable = true;

			B1GridColumnComboBox eventColumn = grid.ComboBoxColumns[DataTable.Validations.Columns.Event];
			eventColumn.DisplayType = BoComboDisplayType.cdt_Description;
			eventColumn.TitleObject.Caption = ValidationSystem.LRF.Translation.Event;
			eventColumn.TitleObject.Sortable = true;
			// Valid values are added only when the combo column has none, so repeated refreshes do
			// not add them again.
			if (eventColumn.ValidValues.Count == 0)
			{
				eventColumn.SetValidValues(EventController.GetEventsAsValidValues());
			}

			B1GridColumnComboBox conditionColumn = grid.ComboBoxColumns[DataTable.Validations.Columns.Condition];
			conditionColumn.DisplayType = BoComboDisplayType.cdt_Description;
			conditionColumn.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.Condition;
			conditionColumn.TitleObject.Sortable = true;
			if (conditionColumn.ValidValues.Count == 0)
			{				
				// Keys are each condition type's integer value as text; every & is removed from
				// the translated labels before they become descriptions.
				Dictionary<string, string> validValues = new Dictionary<string, string>
				                                         	{
				                                         		{Convert.ToInt32(ValidationConditionType.NoCondition).ToString(), ValidationSystem.LRF.Translation.NoConditionJustExecuteFunction.Replace("&", string.Empty)},
				                                         		{Convert.ToInt32(ValidationConditionType.Simple).ToString(), ValidationSystem.LRF.Translation.SimpleCondition.Replace("&", string.Empty)},
				                                         		{Convert.ToInt32(ValidationConditionType.Advanced).ToString(), ValidationSystem.LRF.Translation.SqlCondition.Replace("&", string.Empty)}
				                                         	};

				conditionColumn.SetValidValues(validValues);
			}

			grid.AutoResizeColumns();
		}

		private static B1Form DesignForm()
		{
			// A saved XML definition is used when present; only when GetFromXml returns null is
			// the form built in code and then saved, so later opens load it.
			B1Form f = B1Form.GetFromXml(FormType);

			if (f == null)
			{
				f = new B1Form(ValidationSystem.LRF.Translation.B1Validations, FormType, BoFormBorderStyle.fbs_Fixed, 700, 400, true);
				
				f.UserDatasources.Add(Userdatasource.ParentFormFormType, BoDataType.dt_SHORT_TEXT);

				B1DataTable dataTable = f.DataTables.Add(DataTable.Validations.Uid);
				dataTable.Columns.Add(DataTable.Validations.Columns.Number, BoFieldsType.ft_ShortNumber, 254);
				// Length 1 is enough for the "Y" or "N" that ShowData writes.
				dataTable.Columns.Add(DataTable.Validations.Columns.Active, BoFieldsType.ft_AlphaNumeric, 1);
				dataTable.Columns.Add(DataTable.Validations.Columns.Name, BoFieldsType.ft_AlphaNumeric, 100);
				dataTable.Columns.Add(DataTable.Validations.Columns.Item, BoFieldsType.ft_AlphaNumeric, 100);
				dataTable.Columns.Add(DataTable.Validations.Columns.Column, BoFieldsType.ft_AlphaNumeric, 100);
				dataTable.Columns.Add(DataTable.Validations.Columns.MenuUid, BoFieldsType.ft_AlphaNumeric, 254);
				dataTable.Columns.Add(DataTable.Validations.Columns.Event, BoFieldsType.ft_AlphaNumeric, 20);
				dataTable.Columns.Add(DataTable.Validations.Columns.Condition, BoFieldsType.ft_AlphaNumeric, 20);
					
				// The 670 by 330 grid at offset 5, 5 fits inside the fixed 700 by 400 form,
				// leaving space below for the Refresh button.
				f.Grids.Add(Grid.Validations, dataTable, 670, 330).Move(left: 5, top: 5);
				
				f.Buttons.AddBottomRight(Button.Refresh, SBO.AddonLogic.LRF.SboTranslation.Refresh);

                f.AddSupportForHebrewLanguage();

				// Hebrew support is added before SaveToXML, so it is part of the stored definition
				// loaded next time.
				f.SaveToXML();
			}

			return f;
		}
	}
}
