/*
 * Runs the employee manager on the base tabbed form with five option tabs, one delete button, and
 * the membership tab's own fill and reset. Execute and the delete button both go through Run,
 * which hands the ticked employee ids and the transaction flag to EmployeeManagerController. The
 * overrides add the membership tab's Fill and Reset after the base steps.
 */
using MasterDataManager.EmployeeMasterDataManager.Control;
using MasterDataManager.EmployeeMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.View;
using SAPbobsCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;

namespace MasterDataManager.EmployeeMasterDataManager.View
{
    /// <summary>
    /// The employee master data manager: find employees by a condition, set the values of the
    /// tabs and execute them on the ticked employees, or delete the ticked employees.
    /// </summary>
    [B1Form(FormType, B1EventTypes.ItemPressed, B1EventTypes.ComboSelect, B1EventTypes.DoubleClick, B1EventTypes.Validate)]
    public class EmployeeManagerForm : TabbedManagerForm<IEmployeesInfo>
    {
        public const string FormType = "BOY_81_EMDM";
        private const string ButtonDeleteSelected = "BOY_130";

        private readonly EmployeeHeaderTab _headerTab;
        private readonly EmployeeAdministrationTab _administrationTab;
        private readonly EmployeePersonalTab _personalTab;
        private readonly EmployeeFinanceTab _financeTab;
        private readonly EmployeeMembershipTab _membershipTab;

        public EmployeeManagerForm()
            : base(Translation.EmployeeMasterDataManager, "171", "OHEM.\"empID\" AS {0}, OHEM.\"firstName\" || ' ' || OHEM.\"lastName\" AS {1} FROM OHEM",
                Translation.EmployeeId, SboTranslation.Employee, Translation.NothingSelected, null)
        {
            _headerTab = new EmployeeHeaderTab(this);
            _administrationTab = new EmployeeAdministrationTab(this);
            _personalTab = new EmployeePersonalTab(this);
            _financeTab = new EmployeeFinanceTab(this);
            _membershipTab = new EmployeeMembershipTab(this);
            Open(new[] { Translation.Header, Translation.Administration, Translation.Personal, Translation.Finance, Translation.RolesAndTeams },
                _headerTab, _administrationTab, _personalTab, _financeTab, _membershipTab);
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(ButtonDeleteSelected))
            {
                // The controller method is passed directly because it already takes the ids and
                // the transaction flag.
                Run<int>(Translation.AreYouSureYouWishToDeleteTheSelectedEmployees, EmployeeManagerController.DeleteSelectedEmployees);
            }
        }

        protected override void Execute()
        {
            // These settings take useTransactions first and the membership options last, unlike
            // the document settings.
            Run<int>(Translation.AreYouSureYouWishToUpdateTheSelectedEmployees, (employeeIds, useTransactions) => EmployeeManagerController.Execute(employeeIds,
                new EmployeeManagerSettings(useTransactions, _headerTab.GetOptions(), _administrationTab.GetOptions(), _personalTab.GetOptions(), _financeTab.GetOptions(),
                    new EmployeeManagerSettingsUdf(UdfTab.GetOptions()), new SettingsAdvanced(AdvancedTab.GetOptions()), _membershipTab.GetOptions())), true);
        }

        protected override void FillTabs()
        {
            // The membership grids are filled after the base tabs. ResetAllSettings below resets
            // them inside the same freeze as the base reset.
            base.FillTabs();
            _membershipTab.Fill();
        }

        protected override void ResetAllSettings()
        {
            using (Freeze())
            {
                base.ResetAllSettings();
                _membershipTab.Reset();
            }
        }

        protected override void DesignItems(int specialPane)
        {
            // The delete button is the only item of the special pane; it is 525 wide, at the same
            // position as the document manager's first button.
            Buttons.AddToPane(specialPane, ButtonDeleteSelected, Translation.DeleteSelectedEmployees, 525).Move(410, 100);
        }
    }
}
