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
					collection.Add(CreateConfiguration(docEntry, row.GetValueAsString, lines.ContainsKey(docEntry) ? lines[docEntry] : new List<ValidationConfigLine>()));
				}
			}

			_cache = collection;
			return collection;
		}

		/// <summary>
		/// A rule from its stored field values (U_BOY_… by name), as read from the table or a file.
		/// </summary>
		public static ValidationConfig CreateConfiguration(int docEntry, Func<string, string> value, List<ValidationConfigLine> lines)
		{
			Func<string, int> number = field =>
			{
				double parsed;
				return double.TryParse(value(field), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out parsed) ? (int)parsed : 0;
			};
			var trigger = new ValidationConfigTrigger(value("U_BOY_FORM"), value("U_BOY_ITM"), value("U_BOY_COL"), number("U_BOY_ROW"), value("U_BOY_MENU"),
			                                          (ValidationFormMode)number("U_BOY_MODE"), (BoEventTypes)number("U_BOY_EVT"), (Validation3State)number("U_BOY_BEA"),
			                                          (Validation3State)number("U_BOY_ACS"), (Validation3State)number("U_BOY_ITC"), (Validation3State)number("U_BOY_INE"),
			                                          (Validation3State)number("U_BOY_BBE"), number("U_BOY_CHP"), (BoModifiersEnum)number("U_BOY_MODI"));
			var simple = new ValidationConfigSimpleCondition(value("U_BOY_SITM"), value("U_BOY_SCOL"), (ValidationComparer)number("U_BOY_SCOM"), value("U_BOY_SVAL"),
			                                                 (DynamicItemDataFormatType)number("U_BOY_STYP"), value("U_BOY_SUF"));
			return new ValidationConfig(docEntry, value("U_BOY_NAME"), number("U_BOY_SORT"), value("U_BOY_USR"), (UserSetting)number("U_BOY_USRS"), trigger,
			                            (ValidationConditionType)number("U_BOY_TYPE"), new ValidationConfigNoCondition(value("U_BOY_NUP")), simple,
			                            new ValidationConfigSqlCondition(value("U_BOY_ASQL"), lines), value("U_BOY_COMM"), value("U_BOY_AKT") != "N", value("U_BOY_CATE"));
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
