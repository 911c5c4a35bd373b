/*
 * Describes when a validation fires. It holds the form type text, read by
 * ValidationConfigCollection as a semicolon list or -1, and the UI event type. It also holds five
 * three-state filters and optional item, column, row, menu, form mode and key-press details.
 */
using SAPbouiCOM; 

namespace ValidationSystem.Model
{
	public class ValidationConfigTrigger
	{
		public string FormType { get; set; }
		public BoEventTypes	EventType { get; set; }
		public Validation3State BeforeAction { get; set; }
		public Validation3State	ActionSuccess { get; set; }
		public Validation3State	BubbleEvent { get; set; }
		public Validation3State	ItemChanged { get; set; }
		public Validation3State InnerEvent { get; set; }
		public string ItemUid { get; set; }
		public string ColumnUid { get; set; }
		public string MenuUid { get; set; }
		public int RowIndex { get; set; }
		public ValidationFormMode FormMode { get; set; }
		public int CharPressed { get; set; }
		public BoModifiersEnum CharPressedModifiers { get; set; }

		/// <summary>
		/// Parameter order differs from property order: rowIndex comes before menuUid, and
		/// bubbleEvent comes after itemChanged and innerEvent, so positional callers must follow
		/// this signature.
		/// </summary>
		public ValidationConfigTrigger(string formType, string itemUid, string columnUid, int rowIndex, string menuUid, ValidationFormMode formMode, BoEventTypes eventType,
		                               Validation3State beforeAction, Validation3State actionSuccess, Validation3State itemChanged, Validation3State innerEvent, 
									   Validation3State bubbleEvent, int charPressed, BoModifiersEnum charPressedModifiers)
		{
			FormType = formType;
			EventType = eventType;
			BeforeAction = beforeAction;
			ActionSuccess = actionSuccess;
			ItemChanged = itemChanged;
			InnerEvent = innerEvent;
			ItemUid = itemUid;
			ColumnUid = columnUid;
			BubbleEvent = bubbleEvent;
			RowIndex = rowIndex;
			FormMode = formMode;
			CharPressed = charPressed;
			CharPressedModifiers = charPressedModifiers;
			MenuUid = menuUid;
		}

		public static ValidationConfigTrigger CreateEmptyInstance()
		{
			string formType = string.Empty;
			string itemUid = string.Empty;
			string columnUid = string.Empty;
			string menuUid = string.Empty;
			// Empty defaults are the item-pressed event with BeforeAction True and the other four
			// three-state flags Ignore. Form mode is All, row and char are 0, there are no
			// modifiers, and all strings are empty.
			return new ValidationConfigTrigger(formType, itemUid, columnUid, 0, menuUid, ValidationFormMode.All, BoEventTypes.et_ITEM_PRESSED, Validation3State.True, Validation3State.Ignore, 
											   Validation3State.Ignore, Validation3State.Ignore, Validation3State.Ignore, 0, BoModifiersEnum.mt_None);
		}
	}
}
