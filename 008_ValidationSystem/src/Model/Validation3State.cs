namespace ValidationSystem.Model
{
	/// <summary>
	/// A trigger flag that must be true, must be false, or is not looked at (stored as 1, 2, 0).
	/// </summary>
	public enum Validation3State
	{
		Ignore = 0,
		True = 1,
		False = 2
	}
}
