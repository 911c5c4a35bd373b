/*
 * Lays out the inherited condition controls for the service call form. BaseDesign creates the
 * items; the saved-condition combo, condition name and save button then share one row. The SQL
 * condition sits below that row, the delete button below the save button, and the find button to
 * the right of the save button. The constructor passes objectType before the find callback to the
 * base.
 */
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.FormItems;
using MasterDataManager.Shared.View;

namespace MasterDataManager.ServiceCallDataManager.View
{
    public class ServiceCallHeaderUserControl : HeaderUserControl
    {

        public ServiceCallHeaderUserControl(B1Form form, System.Action find, string objectType) : base(form, objectType, find)
        {
        }

        /// <summary>
        /// The placement is used only to anchor the first label; every other item is positioned
        /// relative to its neighbours.
        /// </summary>
        public override void Design(B1UserControlPlacement placement)
        {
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
