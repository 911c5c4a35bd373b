namespace ValidationSystem.Model
{
	/// <summary>
	/// The SQL templates offered for an SQL condition.
	/// </summary>
	public enum SqlStructures
	{
		None = 0,
		If = 1,
		IfElse = 2,
		CaseSimple = 3,
		CaseAdvanced = 4
	}
}
