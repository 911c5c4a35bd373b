namespace ValidationSystem.Model
{
	/// <summary>
	/// The form modes a rule reacts in (stored in U_BOY_MODE; 0 = every mode).
	/// </summary>
	public enum ValidationFormMode
	{
		All = 0,
		Add = 1,
		Find = 2,
		Ok = 3,
		Update = 4,
		OkAndUpdate = 5,
		AddAndUpdate = 6,
		AddAndOkAndUpdate = 7,
		History = 8,
		ReadOnly = 9,
		OkAndHistory = 10,
		OkAndReadOnly = 11,
		OkAndHistoryAndReadOnly = 12
	}
}
