namespace SBO.Businesslogic
{
	/// <summary>
	/// How a value read from a form item is typed before it is compared.
	/// </summary>
	public enum DynamicItemDataFormatType
	{
		String = 0,
		dft_Text = String,
		Number = 1,
		MoneyOrCurrency = 2,
		Date = 3
	}
}
