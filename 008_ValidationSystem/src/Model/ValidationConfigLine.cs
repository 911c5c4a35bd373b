/*
 * One row of an SQL condition's result list, pairing a condition result string with a universal
 * function name; CreateEmptyLine makes both strings empty.
 */
namespace ValidationSystem.Model
{
	public class ValidationConfigLine
	{
		public string ConditionResult { get; set; }
		public string UniversalFunction { get; set; }

		public ValidationConfigLine(string conditionResult, string universalFunction)
		{
			ConditionResult = conditionResult;
			UniversalFunction = universalFunction;
		}

		public static ValidationConfigLine CreateEmptyLine()
		{
			string conditionResult = string.Empty;
			string universalFunction = string.Empty;

			return new ValidationConfigLine(conditionResult, universalFunction);
		}
	}
}
