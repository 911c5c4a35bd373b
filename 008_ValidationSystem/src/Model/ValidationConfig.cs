/*
 * Describes one validation rule: its record number, name, trigger, condition variant, sort order,
 * comments, active flag, category and the users it applies to. All three condition objects are
 * held at once, and ConditionType says which one is in effect. CreateEmptyConfiguration gives each
 * condition object its own empty instance, so none of them starts out null.
 */
using Shared.Model;

namespace ValidationSystem.Model
{
	public class ValidationConfig
	{
		/// <summary>
		/// Settable only through the constructor; CreateEmptyConfiguration passes 0.
		/// </summary>
		public int									DocEntry						{	get;	private set;	}
		public	string								Name							{	get;	set;	}

		public	ValidationConfigTrigger				Trigger							{	get;	set;	}

		public	ValidationConditionType				ConditionType					{	get;	set;	}
		public	ValidationConfigNoCondition			NoCondition						{	get;	set;	}
		/// <summary>
		/// SimpleCondition and SqlCondition cannot be replaced after construction, so callers edit
		/// their properties in place.
		/// </summary>
		public	ValidationConfigSimpleCondition		SimpleCondition					{	get;	private set;	}
		public	ValidationConfigSqlCondition			SqlCondition					{	get;	private set;	}

		public	int									Sort							{	get;	set;	}
		public	string								Comments						{	get;	set;	}
		public	bool								Active							{	get;	set;	}
		public	string								Category						{	get;	set;	}

		public string Users { get; set; }
		public UserSetting UserSetting { get; set; }

		public ValidationConfig(int docEntry, string name, int sort, string users, UserSetting userSetting, ValidationConfigTrigger trigger,
		                        ValidationConditionType conditionType, ValidationConfigNoCondition noCondition,
		                        ValidationConfigSimpleCondition simpleCondition, ValidationConfigSqlCondition sqlCondition,
		                        string comments, bool active, string category)
		{
			Active = active;
			Category = category;
			DocEntry = docEntry;
			Name = name;
			Trigger = trigger;
			ConditionType = conditionType;
			NoCondition = noCondition;
			SimpleCondition = simpleCondition;
			SqlCondition = sqlCondition;
			Sort = sort;
			Comments = comments;
			Users = users;
			UserSetting = userSetting;
		}

		public static ValidationConfig CreateEmptyConfiguration()
		{
			string name = string.Empty;
			string users = string.Empty;
			string comments = string.Empty;
			ValidationConfigTrigger trigger = ValidationConfigTrigger.CreateEmptyInstance();
			ValidationConfigNoCondition noCondition = ValidationConfigNoCondition.CreateEmptyInstance();
			ValidationConfigSimpleCondition simpleCondition = ValidationConfigSimpleCondition.GetEmptyInstance();
			ValidationConfigSqlCondition sqlCondition = ValidationConfigSqlCondition.CreateEmptyInstance();

			string category = string.Empty;

			// Empty defaults are DocEntry 0, sort 100, UserSetting.MeOnly, the NoCondition type
			// and active, with every string empty.
			return new ValidationConfig(0, name, 100, users, UserSetting.MeOnly, trigger, ValidationConditionType.NoCondition, noCondition,
			                            simpleCondition, sqlCondition, comments, true, category);
		}
	}
}
