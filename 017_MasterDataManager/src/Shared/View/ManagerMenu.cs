using MasterDataManager.DocumentDataManager.View;
using MasterDataManager.EmployeeMasterDataManager.View;
using MasterDataManager.FormSettingManager.View;
using MasterDataManager.ItemMasterDataManager.View;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;

namespace MasterDataManager.Shared.View
{
    /// <summary>
    /// Opens the item, document and employee managers and the form settings manager from their
    /// menu entries, after the client has handled the menu action.
    /// </summary>
    public class ManagerMenu : ModuleFormAdapter
    {
        public ManagerMenu(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            if (pVal.BeforeAction)
            {
                return;
            }

            switch (pVal.MenuUID)
            {
                case "BOY_81_ITMMDM":
                    new ItemManagerForm();
                    break;
                case "BOY_81_DOCMDM":
                    new DocumentManagerForm();
                    break;
                case "BOY_81_EMDMI":
                    new EmployeeManagerForm();
                    break;
                case "BOY_81_FSM":
                    new FormSettingsManagerForm();
                    break;
            }
        }
    }
}
