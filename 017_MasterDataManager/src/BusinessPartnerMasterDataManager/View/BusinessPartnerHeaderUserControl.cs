/*
 * Positions the business partner search header: Design first calls BaseDesign, then chains every
 * inherited label, combo, edit field and button off the saved-condition label, and finally sets
 * the tab order of the input fields.
 */
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.View;
using SBO.AddonLogic.LRF;
using SBO.UI;
using System;

using SAPbobsCOM;


namespace MasterDataManager.BusinessPartnerMasterDataManager.View
{
	/// <summary>
	/// Adds no members of its own; it only supplies the layout for items reached through the base
	/// class.
	/// </summary>
	public class BusinessPartnerHeaderUserControl : HeaderUserControl
	{
		//--------------------------------------------------------------------------------------------------------
		// constructor
		//--------------------------------------------------------------------------------------------------------

		public BusinessPartnerHeaderUserControl(B1Form form, Action find, string objectType)
			: base(form, objectType, find)
		{ }

		//--------------------------------------------------------------------------------------------------------
		// methodes / functions
		//--------------------------------------------------------------------------------------------------------

		public override void Design(B1UserControlPlacement placement)
		{
			// Runs before any placement so that the inherited header items are set up before being
			// positioned.
			BaseDesign();

			// The saved-condition label anchors the layout, and every other item is placed
			// relative to it directly or through a chain, so moving it moves the whole header.
			PlaceFirstItem(StaticTextSavedCondition, placement);
			ComboboxSavedCondition.PlaceRightTo(StaticTextSavedCondition);
			EditTextConditionName.PlaceRightTo(ComboboxSavedCondition);
			ButtonSaveCondition.PlaceRightTo(EditTextConditionName);

			StaticTextConditionSql.PlaceBelow(StaticTextSavedCondition);
			EditTextConditionSql.PlaceRightTo(StaticTextConditionSql);
			// Delete sits under Save and Find sits to the right of Save, so both follow the Save
			// button's position.
			ButtonDeleteCondition.PlaceBelow(ButtonSaveCondition);

			ButtonFind.PlaceRightTo(ButtonSaveCondition);

			// Only the three input fields are in the tab order; the buttons are left out.
			Form.SetTabOrder(ComboboxSavedCondition, EditTextConditionName, EditTextConditionSql);
		}
	}
}
