namespace SBO
{
	/// <summary>
	/// What a class attribute names: a user table, a user-defined object or a data source.
	/// </summary>
	public enum B1ClassIdentifierType
	{
		Table,
		Udo,
		Data
	}

	/// <summary>
	/// What a property attribute names: a field, a sub table of lines or a data column.
	/// </summary>
	public enum B1PropertyIdentifierType
	{
		Field,
		SubTable,
		DataColumn
	}
}
