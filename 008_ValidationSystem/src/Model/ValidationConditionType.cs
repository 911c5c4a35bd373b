namespace ValidationSystem.Model
{
	/// <summary>
	/// Which condition variant of a rule applies (stored in U_BOY_TYPE; 2 is the default).
	/// </summary>
	public enum ValidationConditionType
	{
		Simple = 0,
		Advanced = 1,
		NoCondition = 2
	}
}
