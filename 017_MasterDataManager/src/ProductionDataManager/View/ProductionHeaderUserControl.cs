/*
 * Lays out the shared condition header for production orders. A saved-condition row with name
 * field and save button comes first, and the SQL condition row sits below it. Delete goes under
 * save and find to the right of save. Tab order then runs through the three input fields.
 */
using System;
using MasterDataManager.Shared.View;
using SBO.UI;
using SBO.UI.FormItems;

namespace MasterDataManager.ProductionDataManager.View
{
	public class ProductionHeaderUserControl : HeaderUserControl
	{
		public ProductionHeaderUserControl(B1Form form, Action find, string objectType)
			: base(form, objectType, find)
		{
		}

		public override void Design(B1UserControlPlacement placement)
		{
			BaseDesign();
			// Every other item is placed relative to this one, so it must be placed first.
			PlaceFirstItem(StaticTextSavedCondition, placement);
			ComboboxSavedCondition.PlaceRightTo(StaticTextSavedCondition);
			EditTextConditionName.PlaceRightTo(ComboboxSavedCondition);
			ButtonSaveCondition.PlaceRightTo(EditTextConditionName);
			StaticTextConditionSql.PlaceBelow(StaticTextSavedCondition);
			EditTextConditionSql.PlaceRightTo(StaticTextConditionSql);
			ButtonDeleteCondition.PlaceBelow(ButtonSaveCondition);
			ButtonFind.PlaceRightTo(ButtonSaveCondition);
			base.Form.SetTabOrder(ComboboxSavedCondition, EditTextConditionName, EditTextConditionSql);
		}
	}
}
