/*
 * Holds an SQL text and its list of result lines; CreateEmptyInstance gives an empty string and a
 * new empty list, so ConditionResults starts non-null.
 */
using System.Collections.Generic;

namespace ValidationSystem.Model
{
	public class ValidationConfigSqlCondition
	{
		public string Sql { get; set; }
		public List<ValidationConfigLine> ConditionResults { get; set; }

		public ValidationConfigSqlCondition(string sql, List<ValidationConfigLine> conditionResults)
		{
			Sql = sql;
			ConditionResults = conditionResults;
		}

		public static ValidationConfigSqlCondition CreateEmptyInstance()
		{
			string sql = string.Empty;
			var conditionResults = new List<ValidationConfigLine>();
			return new ValidationConfigSqlCondition(sql, conditionResults);
		}
	}
}
