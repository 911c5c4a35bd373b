/*
 * Lays out the activity header items inherited from HeaderUserControl in two rows: saved-condition
 * combo, condition name, save and find buttons on top, and the SQL edit text below, with delete
 * under save.
 */
using System;
using SBO.UI;
using SBO.UI.FormItems;
using MasterDataManager.Shared.View;

namespace MasterDataManager.ActivityDataManager.View
{
    public class ActivityHeaderUserControl : HeaderUserControl
    {
        public ActivityHeaderUserControl(B1Form form, Action find, string objectType) : base(form, objectType, find)
        {
        }

        public override void Design(B1UserControlPlacement placement)
        {
            // BaseDesign creates the items before they are placed here; the tab order covers only
            // the combo and the two edit texts.
            BaseDesign();

            PlaceFirstItem(StaticTextSavedCondition, placement);
            ComboboxSavedCondition.PlaceRightTo(StaticTextSavedCondition);
            EditTextConditionName.PlaceRightTo(ComboboxSavedCondition);
            ButtonSaveCondition.PlaceRightTo(EditTextConditionName);

            StaticTextConditionSql.PlaceBelow(StaticTextSavedCondition);
            EditTextConditionSql.PlaceRightTo(StaticTextConditionSql);
            ButtonDeleteCondition.PlaceBelow(ButtonSaveCondition);
            ButtonFind.PlaceRightTo(ButtonSaveCondition);

            Form.SetTabOrder(ComboboxSavedCondition, EditTextConditionName, EditTextConditionSql);
        }
    }
}
