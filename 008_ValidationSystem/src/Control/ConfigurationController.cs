using System;
using System.Collections.Generic;
using System.Linq;

using SAPbouiCOM;

using SBO.DataAccess;
using SBO.Businesslogic;

using Shared.Model;

using ValidationSystem.Model;

namespace ValidationSystem.Control
{
	/// <summary>
	/// Reads the rules (UDO BOY_40_CONFIG with its result lines) into a collection that is cached
	/// until <see cref="Refresh"/>.
	/// </summary>
	public static class ConfigurationController
	{
		private static ValidationConfigCollection _cache;

		/// <summary>
		/// Drops the cached rules, so the next read loads them again.
		/// </summary>
		public static void Refresh()
		{
			_cache = null;
		}

		/// <summary>
		/// Every stored rule, ordered by sort value and number.
		/// </summary>
		public static ValidationConfigCollection GetConfigurations()
		{
			if (_cache != null)
			{
				return _cache;
			}

			var lines = new Dictionary<int, List<ValidationConfigLine>>();
			using (var reader = DataLayer.GetRecords("SELECT \"DocEntry\", \"U_BOY_RES\", \"U_BOY_UF\" FROM \"@BOY_40_CONFIGLINES\" ORDER BY \"DocEntry\", \"LineId\"", SBO.QueryParsingOptions.NoConversion))
			{
				foreach (var row in reader.Rows)
				{
					int docEntry = row.GetValueAsInteger("DocEntry");
					if (!lines.ContainsKey(docEntry))
					{
						lines[docEntry] = new List<ValidationConfigLine>();
					}
					lines[docEntry].Add(new ValidationConfigLine(row.GetValueAsString("U_BOY_RES"), row.GetValueAsString("U_BOY_UF")));
				}
			}

			var collection = new ValidationConfigCollection();
			using (var reader = DataLayer.GetRecords("SELECT * FROM \"@BOY_40_CONFIG\" ORDER BY \"U_BOY_SORT\", \"DocEntry\"", SBO.QueryParsingOptions.NoConversion))
			{
				foreach (var row in reader.Rows)
				{
					int docEntry = row.GetValueAsInteger("DocEntry");
					var trigger = new ValidationConfigTrigger(row.GetValueAsString("U_BOY_FORM"), row.GetValueAsString("U_BOY_ITM"), row.GetValueAsString("U_BOY_COL"),
					                                          row.GetValueAsInteger("U_BOY_ROW"), row.GetValueAsString("U_BOY_MENU"), (ValidationFormMode)row.GetValueAsInteger("U_BOY_MODE"),
					                                          (BoEventTypes)row.GetValueAsInteger("U_BOY_EVT"), (Validation3State)row.GetValueAsInteger("U_BOY_BEA"),
					                                          (Validation3State)row.GetValueAsInteger("U_BOY_ACS"), (Validation3State)row.GetValueAsInteger("U_BOY_ITC"),
					                                          (Validation3State)row.GetValueAsInteger("U_BOY_INE"), (Validation3State)row.GetValueAsInteger("U_BOY_BBE"),
					                                          row.GetValueAsInteger("U_BOY_CHP"), (BoModifiersEnum)row.GetValueAsInteger("U_BOY_MODI"));
					var simple = new ValidationConfigSimpleCondition(row.GetValueAsString("U_BOY_SITM"), row.GetValueAsString("U_BOY_SCOL"), (ValidationComparer)row.GetValueAsInteger("U_BOY_SCOM"),
					                                                 row.GetValueAsString("U_BOY_SVAL"), (DynamicItemDataFormatType)row.GetValueAsInteger("U_BOY_STYP"), row.GetValueAsString("U_BOY_SUF"));
					var sql = new ValidationConfigSqlCondition(row.GetValueAsString("U_BOY_ASQL"), lines.ContainsKey(docEntry) ? lines[docEntry] : new List<ValidationConfigLine>());
					int userSetting;
					int.TryParse(row.GetValueAsString("U_BOY_USRS"), out userSetting);

					collection.Add(new ValidationConfig(docEntry, row.GetValueAsString("U_BOY_NAME"), row.GetValueAsInteger("U_BOY_SORT"), row.GetValueAsString("U_BOY_USR"), (UserSetting)userSetting,
					                                    trigger, (ValidationConditionType)row.GetValueAsInteger("U_BOY_TYPE"), new ValidationConfigNoCondition(row.GetValueAsString("U_BOY_NUP")),
					                                    simple, sql, row.GetValueAsString("U_BOY_COMM"), row.GetValueAsString("U_BOY_AKT") != "N", row.GetValueAsString("U_BOY_CATE")));
				}
			}

			_cache = collection;
			return collection;
		}

		/// <summary>
		/// The rules whose form types name this form type (active or not).
		/// </summary>
		public static ValidationConfigCollection GetConfigurationsByFormType(string formType)
		{
			var result = new ValidationConfigCollection();
			result.AddRange(GetConfigurations().Where(config => GetSplitFormTypes(config.Trigger.FormType).Contains(formType)));
			return result;
		}

		/// <summary>
		/// The form types of a ";"-separated list, trimmed, blanks dropped.
		/// </summary>
		public static List<string> GetSplitFormTypes(string formTypes)
		{
			return (formTypes ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(part => part.Trim()).Where(part => part.Length > 0).ToList();
		}
	}
}
