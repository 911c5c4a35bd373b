namespace ValidationSystem.Model
{
	/// <summary>
	/// How a simple condition compares the item's value with the rule's value (stored in
	/// U_BOY_SCOM; 1 is the default).
	/// </summary>
	public enum ValidationComparer
	{
		Equals = 1,
		Equal = Equals,
		NotEquals = 2,
		GreaterThan = 3,
		GreaterThanOrEqual = 4,
		LessThan = 5,
		LessThanOrEqual = 6,
		Contains = 7,
		NotContains = 8,
		StartsWith = 9,
		NotStartsWith = 10,
		EndsWith = 11,
		NotEndsWith = 12
	}
}
