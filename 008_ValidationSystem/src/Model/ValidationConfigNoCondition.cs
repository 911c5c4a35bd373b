/*
 * Holds just the universal function name used by the NoCondition variant; CreateEmptyInstance sets
 * it to an empty string.
 */
namespace ValidationSystem.Model
{
	public class ValidationConfigNoCondition
	{
		public string UniversalFunction { get; set; }

		public ValidationConfigNoCondition(string universalFunction)
		{
			UniversalFunction = universalFunction;
		}

		public static ValidationConfigNoCondition CreateEmptyInstance()
		{
			string universalFunction = string.Empty;

			return new ValidationConfigNoCondition(universalFunction);
		}
	}
}
