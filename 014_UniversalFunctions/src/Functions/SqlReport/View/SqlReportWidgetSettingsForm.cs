/*
 * Shows a small dialog for picking an SQL report and displays the picked report's data against a
 * parent form. OpenForm gets the dialog layout and writes the parent form's UID and an initial
 * report code into two user datasources. EventItem then routes events: a choose-from-list pick
 * overwrites the code, the link button opens the configuration form for that code, and pressing OK
 * runs SelectBack. SelectBack reads both datasources, refuses reports containing numbered
 * variables, fills keywords from the parent form, presents the result and closes the dialog.
 */
using System;
using SBO.UI;
using SAPbouiCOM;
using SBO.UI.Events;
using SBO.UI.Collections;
using SBO.Businesslogic;
using SBO.UI.FormItems;
using System.Text.RegularExpressions;
using Enum = System.Enum;
using System.Globalization;
using SBO.AddonLogic;
using UniversalFunctions.Control;
using UniversalFunctions.Functions;
using UniversalFunctions.LRF;
using UniversalFunctions.Functions.SqlReport.Model;
using UniversalFunctions.Functions.SqlReport.Control;

namespace UniversalFunctions.Functions.SqlReport.View
{
	public class SqlReportWidgetSettingsForm : ModuleFormAdapter
	{
		public const string FormType = "BOY_41_SQLREPORTWS";

		private struct Userdatasource
		{
			public const string SqlReport = "BOY_U1";
			public const string ParentFormUid = "BOY_U2";
		}

		private struct Statictext
		{
			public const string SqlReport = "BOY_S1";
		}

		private struct EditText
		{
			public const string SqlReport = "BOY_E1";
		}

		private struct ChooseFromList
		{
			public const string SqlReport = "BOY_CFL1";
		}

		private struct LinkedButton
		{
			public const string SqlReport = "BOY_LB1";
		}

		public SqlReportWidgetSettingsForm(SBO.AddonLogic.AddonData addonData)
			: base(addonData) { }

		public override void EventItem(SBO.UI.Events.B1ItemEvent pVal, SBO.UI.B1Form eventForm)
		{
			base.EventItem(pVal, eventForm);

			// The handler receives item events for every form, so anything not from this form type
			// is ignored after the base handling.
			if (pVal.FormTypeEx != FormType)
				return;

			if (pVal.IsChooseFromList(EditText.SqlReport, ChooseFromList.SqlReport))
				ChooseSqlReport(pVal, eventForm);
			else if (pVal.IsItemPressed("1", EventState.After))
				SelectBack(pVal, eventForm);
			else if (pVal.IsItemPressed(LinkedButton.SqlReport))
				UniversalFunctions.View.ConfigurationForm.OpenForm(eventForm.UserDatasources[Userdatasource.SqlReport].ValueAsString);
		}

		private void SelectBack(B1ItemEvent pVal, B1Form eventForm)
		{
			var sqlReportCode = eventForm.UserDatasources[Userdatasource.SqlReport].ValueAsString;

			if (string.IsNullOrEmpty(sqlReportCode))
			{
				// Cancelling the event stops the OK press from completing, so the dialog stays
				// open for a valid choice.
				pVal.BubbleEvent = false;
				Notification.StatusbarError(Translation.NoSqlReportSelected);
				return;
			}

			B1Form parentForm;
			// When the parent form is no longer open, nothing is presented and this code does not
			// close the dialog.
			if (B1Form.IsFormOpen(eventForm.UserDatasources[Userdatasource.ParentFormUid].ValueAsString, false, out parentForm))
			{
				var sqlReportConfiguration = ConfigurationController.GetConfiguration(sqlReportCode);
				var sqlReport = sqlReportConfiguration.SqlReport.Clone();

				// The pattern matches "[%" plus zero or more digits plus "]", so both "[%2]" and
				// "[%]" cause the report to be refused.
				if (Regex.IsMatch(sqlReport.Sql, @"\[%[0-9]*\]"))
				{
					pVal.BubbleEvent = false;
					Notification.StatusbarError(Translation.CantChooseSqlVarsReportError);
					return;
				}

				var printerName = string.Empty;
				// Special keywords are replaced first, then dynamic keywords are filled from the
				// parent form.
				var replacedKeywordsSql = Module.ReplaceSpecialKeywords(sqlReport.Sql, true);
				replacedKeywordsSql = DynamicItemData.ReplaceDynamicKeywordsWithData(0, parentForm, replacedKeywordsSql, string.Empty);

				SqlReportForm.PresentData(replacedKeywordsSql, sqlReport.FormTitle, printerName, sqlReportConfiguration.Code, true, sqlReport, parentForm, BoFormStateEnum.fs_Maximized);

				// The dialog is closed only after the data has been handed to SqlReportForm.
				eventForm.Close();
			}
		}

		private void ChooseSqlReport(B1ItemEvent pVal, B1Form eventForm)
		{
			// Stores the "Code" column of the chosen row, which the OK and link-button handlers
			// read later.
			eventForm.UserDatasources[Userdatasource.SqlReport].ValueAsString = pVal.SelectedObjects.GetValueAsString("Code");
		}

		public static void OpenForm(string parentFormUid, string ufCode)
		{
			var form = DesignForm();

			try
			{
				form.Freeze();
				form.UserDatasources[Userdatasource.ParentFormUid].ValueAsString = parentFormUid;
				form.UserDatasources[Userdatasource.SqlReport].ValueAsString = ufCode;
			}
			finally
			{
				// UnFreeze sits in finally so the form is not left frozen if a datasource write
				// throws.
				form.UnFreeze();
			}
		}

		private static B1Form DesignForm()
		{
			B1Form form = B1Form.GetFromXml(FormType);

			// The layout is built here only when GetFromXml returns nothing for this form type.
			if (form == null)
			{
				form = new B1Form(Translation.ChooseSqlReport, FormType, BoFormBorderStyle.fbs_FixedNoTitle, 200, 80, true);

				// The report code is limited to 30 characters and the parent UID to 100.
				form.UserDatasources.Add(Userdatasource.SqlReport, BoDataType.dt_SHORT_TEXT, 30);
				form.UserDatasources.Add(Userdatasource.ParentFormUid, BoDataType.dt_SHORT_TEXT, 100);

				var conditionPairs = new ConditionPairs();
				// The value is padded to eight digits: 3 becomes "3" and then "00000003". Together
				// with the Grid view type, this limits the list to matching rows.
				conditionPairs.Add("U_BOY_FUNC", 3.ToString(CultureInfo.InvariantCulture).PadLeft(8, '0'));
				conditionPairs.Add("U_BOY_GRIDORCHART", Convert.ToInt32(SqlReportViewType.Grid).ToString());

				form.ChooseFromLists.Add(ChooseFromList.SqlReport, "BOY_41_FUNCTIONS", false, new B1Conditions(conditionPairs, true));

				var sqlReportStaticText = form.StaticTexts.Add(Statictext.SqlReport, Translation.SqlReport);
				var sqlReport = form.EditTexts.Add(EditText.SqlReport, Translation.SqlReport, Userdatasource.SqlReport);
				sqlReport.SetChooseFromList(ChooseFromList.SqlReport, "Code");
				// Filling in this field does not change the form mode.
				sqlReport.AffectsFormMode = false;

				var sqlReportLinkedButton = form.LinkedButtons.Add(LinkedButton.SqlReport, EditText.SqlReport, BoLinkedObject.lf_None);

				sqlReportStaticText.Move(5, 5);
				sqlReport.PlaceRightTo(sqlReportStaticText);
				sqlReport.LinkToLinkButton(sqlReportLinkedButton);
				form.Buttons.AddOk();
				form.Buttons.AddCancel();

				// Saves the built layout so that a later call to GetFromXml can load it instead of
				// building it again.
				form.SaveToXML();
			}

			return form;
		}
	}
}
