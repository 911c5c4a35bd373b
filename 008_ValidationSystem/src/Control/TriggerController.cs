using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using SAPbouiCOM;

using SBO.AddonLogic;
using SBO.AddonLogic.Model;
using SBO.Businesslogic;
using SBO.DataAccess;
using SBO.UI;
using SBO.UI.Events;

using Shared.Control;

using ValidationSystem.Model;

namespace ValidationSystem.Control
{
	/// <summary>
	/// The rule engine: finds the rules whose trigger matches a client event, evaluates each rule's
	/// condition against the form and runs the universal function the condition picks. A function
	/// may block the event by clearing its BubbleEvent; later rules see that through their
	/// BubbleEvent flag.
	/// </summary>
	public partial class TriggerController
	{
		/// <summary>
		/// Pseudo event type of the start-up trigger ("WhenSOLVABEXFinishedLoading").
		/// </summary>
		public const int StartupEventType = 999;

		private readonly AddonData _addonData;

		public TriggerController(AddonData addonData)
		{
			_addonData = addonData;
		}

		public void HandleItemEvent(B1ItemEvent pVal, B1Form eventForm)
		{
			Run(GetFunctionsToRun(pVal, eventForm), pVal, eventForm);
		}

		public void HandleFormDataEvent(B1FormDataEvent pVal, B1Form eventForm)
		{
			Run(GetFunctionsToRun(pVal, eventForm), pVal, eventForm);
		}

		public void HandleMenuEvent(B1MenuEvent pVal, B1Form eventForm)
		{
			Run(GetFunctionsToRun(pVal, eventForm), pVal, eventForm);
		}

		/// <summary>
		/// Runs the rules of the pseudo event 999 on the main menu form, whatever its form type.
		/// </summary>
		public void HandleStartupEvent(B1Form mainMenuForm)
		{
			Run(GetStartupFunctionsToRun(mainMenuForm), null, mainMenuForm);
		}

		/// <summary>
		/// The rules whose trigger matches the item event and whose condition holds, each with the
		/// universal function to run, in sort order. Each rule is looked at only when the one
		/// before it has run, so a rule sees whether an earlier one blocked the event.
		/// </summary>
		public static IEnumerable<KeyValuePair<ValidationConfig, string>> GetFunctionsToRun(B1ItemEvent pVal, B1Form eventForm)
		{
			foreach (ValidationConfig config in ConfigurationController.GetConfigurations().GetConfigsByFromType(pVal.FormTypeEx))
			{
				ValidationConfigTrigger trigger = config.Trigger;
				if (trigger.EventType == pVal.EventType && IsRelevant(config, eventForm, pVal.BeforeAction, pVal.ActionSuccess, pVal.InnerEvent, pVal.BubbleEvent)
				    && Matches(trigger.ItemChanged, pVal.ItemChanged)
				    && MatchesText(trigger.ItemUid, pVal.ItemUID) && MatchesText(trigger.ColumnUid, pVal.ColUID)
				    && (trigger.RowIndex <= 0 || trigger.RowIndex == pVal.Row)
				    && (trigger.CharPressed == 0 || (trigger.CharPressed == pVal.CharPressed && trigger.CharPressedModifiers == pVal.Modifiers)))
				{
					string universalFunction = GetUniversalFunctionToRun(config, eventForm, pVal.Row);
					if (!string.IsNullOrEmpty(universalFunction))
					{
						yield return new KeyValuePair<ValidationConfig, string>(config, universalFunction);
					}
				}
			}
		}

		/// <summary>
		/// As for item events: the data-event rules of the form (add, update, delete, load).
		/// </summary>
		public static IEnumerable<KeyValuePair<ValidationConfig, string>> GetFunctionsToRun(B1FormDataEvent pVal, B1Form eventForm)
		{
			foreach (ValidationConfig config in ConfigurationController.GetConfigurations().GetConfigsByFromType(eventForm.TypeEx))
			{
				if (config.Trigger.EventType == pVal.EventType && IsRelevant(config, eventForm, pVal.BeforeAction, pVal.ActionSuccess, false, pVal.BubbleEvent))
				{
					string universalFunction = GetUniversalFunctionToRun(config, eventForm, 0);
					if (!string.IsNullOrEmpty(universalFunction))
					{
						yield return new KeyValuePair<ValidationConfig, string>(config, universalFunction);
					}
				}
			}
		}

		/// <summary>
		/// As for item events: the menu-click rules of the active form, for the rule's menu UID (or
		/// any menu when it has none).
		/// </summary>
		public static IEnumerable<KeyValuePair<ValidationConfig, string>> GetFunctionsToRun(B1MenuEvent pVal, B1Form eventForm)
		{
			if (eventForm == null)
			{
				yield break;
			}
			foreach (ValidationConfig config in ConfigurationController.GetConfigurations().GetConfigsByFromType(eventForm.TypeEx))
			{
				if (config.Trigger.EventType == BoEventTypes.et_MENU_CLICK && MatchesText(config.Trigger.MenuUid, pVal.MenuUID)
				    && IsRelevant(config, eventForm, pVal.BeforeAction, !pVal.BeforeAction, pVal.InnerEvent, pVal.BubbleEvent))
				{
					string universalFunction = GetUniversalFunctionToRun(config, eventForm, 0);
					if (!string.IsNullOrEmpty(universalFunction))
					{
						yield return new KeyValuePair<ValidationConfig, string>(config, universalFunction);
					}
				}
			}
		}

		/// <summary>
		/// The start-up rules (event 999) for the logged-in user whose condition holds.
		/// </summary>
		public static IEnumerable<KeyValuePair<ValidationConfig, string>> GetStartupFunctionsToRun(B1Form mainMenuForm)
		{
			foreach (ValidationConfig config in ConfigurationController.GetConfigurations().GetConfigsByEvent((BoEventTypes)StartupEventType))
			{
				if (UserController.IsRelevantForUser(Addon.CurrentUsername, config.Users, config.UserSetting))
				{
					string universalFunction = GetUniversalFunctionToRun(config, mainMenuForm, 0);
					if (!string.IsNullOrEmpty(universalFunction))
					{
						yield return new KeyValuePair<ValidationConfig, string>(config, universalFunction);
					}
				}
			}
		}

		/// <summary>
		/// The universal function a rule's condition picks for this form, or null when the condition
		/// does not hold.
		/// </summary>
		public static string GetUniversalFunctionToRun(ValidationConfig config, B1Form form, int row)
		{
			switch (config.ConditionType)
			{
				case ValidationConditionType.NoCondition:
					return config.NoCondition.UniversalFunction;
				case ValidationConditionType.Simple:
					ValidationConfigSimpleCondition simple = config.SimpleCondition;
					string value = GetItemValue(form, simple.ItemUid, simple.ColumnUid, row);
					return Compare(value, simple.Value, simple.ConditionComparer, simple.ValueType) ? simple.UniversalFunction : null;
				case ValidationConditionType.Advanced:
					string result = RunSql(config.SqlCondition.Sql, form, row);
					ValidationConfigLine line = config.SqlCondition.ConditionResults.FirstOrDefault(l => string.Equals((l.ConditionResult ?? string.Empty).Trim(), result.Trim(), StringComparison.OrdinalIgnoreCase));
					return line == null ? null : line.UniversalFunction;
				default:
					return null;
			}
		}

		/// <summary>
		/// Compares the item's value with the rule's value, typed as the rule says.
		/// </summary>
		public static bool Compare(string itemValue, string ruleValue, ValidationComparer comparer, DynamicItemDataFormatType valueType)
		{
			itemValue = itemValue ?? string.Empty;
			ruleValue = ruleValue ?? string.Empty;
			int order;
			if (valueType == DynamicItemDataFormatType.String)
			{
				order = string.Compare(itemValue, ruleValue, StringComparison.Ordinal);
			}
			else if (valueType == DynamicItemDataFormatType.Date)
			{
				order = ParseDate(itemValue).CompareTo(ParseDate(ruleValue));
			}
			else
			{
				order = ParseNumber(itemValue).CompareTo(ParseNumber(ruleValue));
			}

			switch (comparer)
			{
				case ValidationComparer.Equals: return order == 0;
				case ValidationComparer.NotEquals: return order != 0;
				case ValidationComparer.GreaterThan: return order > 0;
				case ValidationComparer.GreaterThanOrEqual: return order >= 0;
				case ValidationComparer.LessThan: return order < 0;
				case ValidationComparer.LessThanOrEqual: return order <= 0;
				case ValidationComparer.Contains: return itemValue.Contains(ruleValue);
				case ValidationComparer.NotContains: return !itemValue.Contains(ruleValue);
				case ValidationComparer.StartsWith: return itemValue.StartsWith(ruleValue, StringComparison.Ordinal);
				case ValidationComparer.NotStartsWith: return !itemValue.StartsWith(ruleValue, StringComparison.Ordinal);
				case ValidationComparer.EndsWith: return itemValue.EndsWith(ruleValue, StringComparison.Ordinal);
				case ValidationComparer.NotEndsWith: return !itemValue.EndsWith(ruleValue, StringComparison.Ordinal);
				default: return false;
			}
		}

		/// <summary>
		/// Runs a rule's SQL with $[item] and $[item.column] replaced by the form's values (as
		/// parameters) and gives the first column of the first row.
		/// </summary>
		private static string RunSql(string sql, B1Form form, int row)
		{
			var command = new DataLayerCommand(sql);
			int index = 0;
			while (true)
			{
				int start = command.CommandText.IndexOf("$[", StringComparison.Ordinal);
				int end = start < 0 ? -1 : command.CommandText.IndexOf(']', start);
				if (end < 0)
				{
					break;
				}
				string[] parts = command.CommandText.Substring(start + 2, end - start - 2).Split('.');
				string name = "@p" + index++;
				command.CommandText = command.CommandText.Substring(0, start) + name + command.CommandText.Substring(end + 1);
				command.AddParameter(name, GetItemValue(form, parts[0], parts.Length > 1 ? parts[1] : null, row));
			}
			try
			{
				return DataLayer.GetValueAsString(command) ?? string.Empty;
			}
			catch (Exception ex)
			{
				throw new SqlErrorException(ex.Message, sql, ex);
			}
		}

		private void Run(IEnumerable<KeyValuePair<ValidationConfig, string>> functions, object pVal, B1Form form)
		{
			foreach (KeyValuePair<ValidationConfig, string> function in functions)
			{
				ActivateUniversalFunction(function.Key, pVal, form, function.Value);
			}
		}

		/// <summary>
		/// Runs the universal function for the rule (part 014's runtime; see
		/// TriggerController.UniversalFunctions.cs).
		/// </summary>
		partial void ActivateUniversalFunction(ValidationConfig config, object pVal, B1Form form, string universalFunction);

		private static bool IsRelevant(ValidationConfig config, B1Form form, bool beforeAction, bool actionSuccess, bool innerEvent, bool bubbleEvent)
		{
			ValidationConfigTrigger trigger = config.Trigger;
			return Matches(trigger.BeforeAction, beforeAction) && (beforeAction || Matches(trigger.ActionSuccess, actionSuccess))
			       && Matches(trigger.InnerEvent, innerEvent) && Matches(trigger.BubbleEvent, bubbleEvent)
			       && MatchesMode(trigger.FormMode, form) && UserController.IsRelevantForUser(Addon.CurrentUsername, config.Users, config.UserSetting);
		}

		private static bool Matches(Validation3State state, bool value)
		{
			return state == Validation3State.Ignore || (state == Validation3State.True) == value;
		}

		private static bool MatchesText(string expected, string actual)
		{
			return string.IsNullOrEmpty(expected) || expected == actual;
		}

		private static bool MatchesMode(ValidationFormMode mode, B1Form form)
		{
			if (mode == ValidationFormMode.All || form == null)
			{
				return true;
			}
			BoFormMode formMode = form.Mode;
			bool add = formMode == BoFormMode.fm_ADD_MODE, ok = formMode == BoFormMode.fm_OK_MODE, update = formMode == BoFormMode.fm_UPDATE_MODE;
			bool readOnly = formMode == BoFormMode.fm_VIEW_MODE, history = formMode == BoFormMode.fm_PRINT_MODE;
			switch (mode)
			{
				case ValidationFormMode.Add: return add;
				case ValidationFormMode.Find: return formMode == BoFormMode.fm_FIND_MODE;
				case ValidationFormMode.Ok: return ok;
				case ValidationFormMode.Update: return update;
				case ValidationFormMode.OkAndUpdate: return ok || update;
				case ValidationFormMode.AddAndUpdate: return add || update;
				case ValidationFormMode.AddAndOkAndUpdate: return add || ok || update;
				case ValidationFormMode.History: return history;
				case ValidationFormMode.ReadOnly: return readOnly;
				case ValidationFormMode.OkAndHistory: return ok || history;
				case ValidationFormMode.OkAndReadOnly: return ok || readOnly;
				case ValidationFormMode.OkAndHistoryAndReadOnly: return ok || history || readOnly;
				default: return false;
			}
		}

		/// <summary>
		/// The value the user sees in an item, or in a matrix cell when a column is given.
		/// </summary>
		private static string GetItemValue(B1Form form, string itemUid, string columnUid, int row)
		{
			if (form == null || string.IsNullOrEmpty(itemUid))
			{
				return string.Empty;
			}
			object specific = form.InnerForm.Items.Item(itemUid).Specific;
			if (!string.IsNullOrEmpty(columnUid) && specific is Matrix)
			{
				specific = ((Matrix)specific).Columns.Item(columnUid).Cells.Item(Math.Max(row, 1)).Specific;
			}
			if (specific is EditText) return ((EditText)specific).Value;
			if (specific is ComboBox) return ((ComboBox)specific).Value;
			if (specific is CheckBox) return ((CheckBox)specific).Checked ? "Y" : "N";
			if (specific is StaticText) return ((StaticText)specific).Caption;
			return string.Empty;
		}

		private static double ParseNumber(string value)
		{
			double number;
			return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? number : 0;
		}

		private static DateTime ParseDate(string value)
		{
			DateTime date;
			return DateTime.TryParseExact(value, new[] { "yyyyMMdd", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
		}
	}
}
