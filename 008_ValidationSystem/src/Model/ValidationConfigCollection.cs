/*
 * Holds the loaded validation configurations and answers three lookups: by form type, by event,
 * and the form types a user needs for an event. Trigger.FormType may list several form types
 * separated by semicolons, and -1 marks a configuration for every form type. Only the form-type
 * lookup caches its results, per form type and under a lock, so later changes to the list do not
 * reach entries already cached.
 */
using System.Collections.Generic;
using System.Linq;

using SAPbouiCOM;

namespace ValidationSystem.Model
{
	/// <summary>
	/// A container for validation configurations
	/// </summary>
	public class ValidationConfigCollection : List<ValidationConfig>
	{
		readonly Dictionary<string, List<ValidationConfig>> _cacheFormTypes = new Dictionary<string, List<ValidationConfig>>();

		public List<ValidationConfig> GetConfigsByFromType(string formType)
		{
			lock (_cacheFormTypes)
			{
				// A cache hit returns the same list instance every time, so all callers share it.
				if (_cacheFormTypes.ContainsKey(formType))
				{
					//Cache hit!
					return _cacheFormTypes[formType];
				}
				//Cache miss!

				var resultList = new List<ValidationConfig>();

				for (int i = 0; i < Count ; i++)
				{
					ValidationConfig validationConfig = this[i];

					// Example: "139;  150" splits into "139" and "  150"; after Trim both match,
					// so formType "150" selects this config, and a part repeated twice adds the
					// config twice.
					string[] formTypeParts = validationConfig.Trigger.FormType.Split(new[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);

					resultList.AddRange(from formTypePart in formTypeParts
					                    where formTypePart.Trim() == formType && validationConfig.Active
					                    select validationConfig);
				}

				// Configs for every form type are appended after the specific ones; this compares
				// the whole untrimmed FormType, so only an exact "-1" counts.
				resultList.AddRange(from c in this where c.Trigger.FormType == "-1" && c.Active select c);

				_cacheFormTypes.Add(formType, resultList);

				return resultList;
			}
		}

		/// <param name="eventType">Only bring back Form types that have AT LEAST ONE trigger for this event type active</param>
		public List<string> GetUsedFormTypes(string user, BoEventTypes eventType)
		{
			var result = new List<string>();

			for (int i = 0; i < base.Count ; i++)
			{
				ValidationConfig validationConfig = this[i];

				string[] formTypeParts = validationConfig.Trigger.FormType.Split(new[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);

				// result.Contains skips form types already collected, so each appears once; a
				// stored "-1" is returned as a literal entry.
				foreach(string formTypePart in
					formTypeParts.Select(formTypePart => formTypePart.Trim())
					.Where(formTypePart => !result.Contains(formTypePart) &&
					                       validationConfig.Trigger.EventType == eventType &&
					                       validationConfig.Active &&
					                       Shared.Control.UserController.IsRelevantForUser(user, validationConfig.Users, validationConfig.UserSetting)))
				{
					result.Add(formTypePart);
				}
			}

			return result;
		}

		public List<ValidationConfig> GetConfigsByEvent(BoEventTypes eventType)
		{
			var resultList = new List<ValidationConfig>();

			for (int i = 0; i < Count ; i++)
			{
				if(this[i].Trigger.EventType == eventType && this[i].Active)
				{
					resultList.Add(this[i]);
				}
			}

			return resultList;
		}
	}
}
