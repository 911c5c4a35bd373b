/*
 * Describes one comparison rule: an item and column identifier, a comparer, a comparison value
 * with its data format type, and the universal function name to run, all publicly settable.
 */
using SBO.Businesslogic;

namespace ValidationSystem.Model
{
	public class ValidationConfigSimpleCondition
	{
		public string ItemUid { get; set; }
		public string ColumnUid { get; set; }
		public ValidationComparer ConditionComparer { get; set; }
		public string Value { get; set; }
		public DynamicItemDataFormatType ValueType { get; set; }
		public string UniversalFunction { get; set; }

		public ValidationConfigSimpleCondition(string itemUid, string columnUid, ValidationComparer contitionComparer, string value,
		                                       DynamicItemDataFormatType valueType, string universalFunction)
		{
			ItemUid = itemUid;
			ColumnUid = columnUid;
			ConditionComparer = contitionComparer;
			Value = value;
			ValueType = valueType;
			UniversalFunction = universalFunction;
		}

		public static ValidationConfigSimpleCondition GetEmptyInstance()
		{
			string itemUid = string.Empty;
			string columnUid = string.Empty;
			string value = string.Empty;
			string universalFunction = string.Empty;
			// Empty defaults are the Equal comparer and text format, with all four strings empty,
			// so a fresh rule compares as text for equality.
			return new ValidationConfigSimpleCondition(itemUid, columnUid, ValidationComparer.Equal, value, DynamicItemDataFormatType.dft_Text, universalFunction);
		}
	}
}
