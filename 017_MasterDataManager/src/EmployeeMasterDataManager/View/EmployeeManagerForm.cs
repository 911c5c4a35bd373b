using System.Collections.Generic;
using MasterDataManager.BusinessPartnerMasterDataManager.View;
using MasterDataManager.EmployeeMasterDataManager.Control;
using MasterDataManager.EmployeeMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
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
    public class EmployeeManagerForm : ModuleFormAdapterEx
    {
        public const string FormType = "BOY_81_EMDM";
        private const string FolderPrefix = "BOY_18";
        private const string ButtonDeleteSelected = "BOY_130";
        private const string ObjectType = "171";

        private struct Panelevel
        {
            public const int Header = 1;
            public const int Administration = 2;
            public const int Personal = 3;
            public const int Finance = 4;
            public const int Membership = 5;
            public const int Udf = 6;
            public const int Advanced = 7;
            public const int Special = 8;
        }

        private readonly BusinessPartnerHeaderUserControl _headerUserControl;
        private readonly KeyNameResultUserControl _resultUserControl;
        private readonly FooterUserControl _footerUserControl;
        private readonly EmployeeHeaderTab _headerTab;
        private readonly EmployeeAdministrationTab _administrationTab;
        private readonly EmployeePersonalTab _personalTab;
        private readonly EmployeeFinanceTab _financeTab;
        private readonly EmployeeMembershipTab _membershipTab;
        private readonly UdfTabUserControl _udfTab;
        private readonly AdvancedTabUserControl _advancedTab;

        public EmployeeManagerForm()
            : base(Translation.EmployeeMasterDataManager, SAPbouiCOM.BoFormBorderStyle.fbs_FixedNoTitle, 1028, 540)
        {
            ConditionController.AddDefaultConditions();

            _headerUserControl = new BusinessPartnerHeaderUserControl(this, Find, ObjectType);
            _footerUserControl = new FooterUserControl(this, Execute, ResetAllSettings);
            _resultUserControl = new KeyNameResultUserControl(this, "OHEM.\"empID\" AS {0}, OHEM.\"firstName\" || ' ' || OHEM.\"lastName\" AS {1} FROM OHEM", ObjectType,
                Translation.EmployeeId, SboTranslation.Employee);
            _headerTab = new EmployeeHeaderTab(this);
            _administrationTab = new EmployeeAdministrationTab(this);
            _personalTab = new EmployeePersonalTab(this);
            _financeTab = new EmployeeFinanceTab(this);
            _membershipTab = new EmployeeMembershipTab(this);
            _udfTab = new UdfTabUserControl(this, ObjectType);
            _advancedTab = new AdvancedTabUserControl(this);

            B1UserControls.AddRange(new B1UserControl[] { _headerUserControl, _footerUserControl, _resultUserControl, _headerTab, _administrationTab, _personalTab,
                _financeTab, _membershipTab, _udfTab, _advancedTab });

            DesignForm();

            using (Freeze())
            {
                AddEnviromentInformationToTitle();
                _resultUserControl.Format();
                _headerUserControl.Fill();
                foreach (var tab in new OptionsTabUserControl[] { _headerTab, _administrationTab, _personalTab, _financeTab })
                {
                    tab.Fill();
                    tab.Reset();
                }
                _membershipTab.Fill();
                _udfTab.Fill();
                _udfTab.Format();
                _advancedTab.Fill<IEmployeesInfo>();
                _advancedTab.Format();
                Folders[FolderPrefix + "_1"].Focus();
                PaneLevel = Panelevel.Header;
            }
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            pVal.HandleFolderPaneSwitch(this, FolderPrefix);
            if (pVal.IsItemPressed(ButtonDeleteSelected))
            {
                Remove();
            }
        }

        private void Find()
        {
            _resultUserControl.Fill(_headerUserControl.EditTextConditionSql.ValueAsString, ResetAllSettings);
        }

        private void Execute()
        {
            var employeeIds = _resultUserControl.GetSelectedPrimaryKeys<int>();
            if (employeeIds.Count == 0)
            {
                Notification.StatusbarWarning(Translation.NothingSelected);
                return;
            }

            if (!_udfTab.Validate() || !Notification.Prompt(string.Format(Translation.AreYouSureYouWishToUpdateTheSelectedEmployees, employeeIds.Count)))
            {
                return;
            }

            var settings = new EmployeeManagerSettings(_footerUserControl.UseTansactions, _headerTab.GetOptions(), _administrationTab.GetOptions(), _personalTab.GetOptions(),
                _financeTab.GetOptions(), new EmployeeManagerSettingsUdf(_udfTab.GetOptions()), new SettingsAdvanced(_advancedTab.GetOptions()), _membershipTab.GetOptions());
            ShowResult(EmployeeManagerController.Execute(employeeIds, settings));
        }

        private void Remove()
        {
            var employeeIds = _resultUserControl.GetSelectedPrimaryKeys<int>();
            if (employeeIds.Count == 0)
            {
                Notification.StatusbarWarning(Translation.NothingSelected);
                return;
            }

            if (!Notification.Prompt(string.Format(Translation.AreYouSureYouWishToDeleteTheSelectedEmployees, employeeIds.Count)))
            {
                return;
            }

            ShowResult(EmployeeManagerController.DeleteSelectedEmployees(employeeIds, _footerUserControl.UseTansactions));
        }

        private static void ShowResult(ResultEntryCollection result)
        {
            Notification.StatusbarClear();
            UpdateResultForm.OpenForm(result, ObjectType);
        }

        private void ResetAllSettings()
        {
            using (Freeze())
            {
                foreach (var tab in new OptionsTabUserControl[] { _headerTab, _administrationTab, _personalTab, _financeTab })
                {
                    tab.Reset();
                }
                _membershipTab.Reset();
                _udfTab.Reset();
                _advancedTab.Reset();
            }
        }

        private void DesignForm()
        {
            // As the item manager: the option tabs name their items while they design them, so
            // the form is always built from code.
            if (LoadedFromXml())
            {
                return;
            }

            _headerUserControl.Design(new B1UserControlPlacement(5, 5, 0));
            _resultUserControl.Design(new B1UserControlPlacement(5, 40, 0));
            _footerUserControl.Design(null);
            var buttonDeleteSelected = Buttons.AddToPane(Panelevel.Special, ButtonDeleteSelected, Translation.DeleteSelectedEmployees, 525);

            var folderLabels = new Dictionary<int, string>
            {
                {Panelevel.Header, Translation.Header},
                {Panelevel.Administration, Translation.Administration},
                {Panelevel.Personal, Translation.Personal},
                {Panelevel.Finance, Translation.Finance},
                {Panelevel.Membership, Translation.RolesAndTeams},
                {Panelevel.Udf, SboTranslation.Udf},
                {Panelevel.Advanced, SboTranslation.Advanced},
                {Panelevel.Special, Translation.Special}
            };
            Folders.AddRangeEx(FolderPrefix, folderLabels, 635, 400, 370, 47);
            _headerTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Header));
            _administrationTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Administration));
            _personalTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Personal));
            _financeTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Finance));
            _membershipTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Membership));
            _udfTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Udf, 610, 360));
            _advancedTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Advanced, 610, 360));
            buttonDeleteSelected.Move(410, 100);

            AddSupportForHebrewLanguage();
        }
    }
}
