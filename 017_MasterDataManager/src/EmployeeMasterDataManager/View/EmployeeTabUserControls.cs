/*
 * Five option tabs of the employee manager. Four of them register items in AddOptions and turn
 * their datasource ids into one settings object in GetOptions. Lookups of code and name pairs from
 * company tables go through EmployeeHeaderTab.Lookup. The membership tab instead keeps two form
 * data tables shown in grids, one row per role or team. Fill loads the ids and then calls Reset,
 * which sets each row's action to DoNotChange and each team role to Member. GetOptions then turns
 * every row, changed or not, into a role or team entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MasterDataManager.BusinessPartnerMasterDataManager.View;
using MasterDataManager.EmployeeMasterDataManager.Control;
using MasterDataManager.EmployeeMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using SAPbouiCOM;
using SBO;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;

namespace MasterDataManager.EmployeeMasterDataManager.View
{
    /// <summary>
    /// The employee manager's option tabs: each reads one settings object of the employee
    /// controller.
    /// </summary>
    internal class EmployeeHeaderTab : OptionsTabUserControl
    {
        private string _active, _jobTitle, _position, _department, _branch, _manager;

        public EmployeeHeaderTab(B1Form form) : base(form, "BOY_EH") { }

        protected override void AddOptions(int paneLevel)
        {
            _active = AddYesNo(paneLevel, Translation.Active);
            _jobTitle = AddValue(paneLevel, Translation.JobTitle);
            // Each query selects code then name, ordered by code, so the code becomes the stored
            // value and the name its description.
            _position = AddCombo(paneLevel, Translation.Position, () => Lookup("SELECT \"posID\", \"name\" FROM \"OHPS\" ORDER BY \"posID\""), true);
            _department = AddCombo(paneLevel, Translation.Department, () => Lookup("SELECT \"Code\", \"Name\" FROM \"OUDP\" ORDER BY \"Code\""), true);
            _branch = AddCombo(paneLevel, Translation.Branch, () => Lookup("SELECT \"Code\", \"Name\" FROM \"OUBR\" ORDER BY \"Code\""), true);
            _manager = AddValue(paneLevel, Translation.ManagerEmployeeId);
        }

        public EmployeeManagerSettingsHeader GetOptions()
        {
            // The manager id is a free value read through Number and cast to int, which drops any
            // fraction, and its Changed flag travels with it. Position, department and branch go
            // out as integer codes only.
            return new EmployeeManagerSettingsHeader(Integer(_active), Text(_jobTitle), Changed(_jobTitle), Integer(_position), Integer(_department), Integer(_branch),
                (int)Number(_manager), Changed(_manager));
        }

        /// <summary>Code and name pairs of a company table.</summary>
        internal static Dictionary<string, string> Lookup(string sql)
        {
            // Returns the first query column as keys and the second as values.
            return ValidValuesHelper.Common.GenerateValidValues(sql, QueryParsingOptions.NoConversion);
        }
    }

    internal class EmployeeAdministrationTab : OptionsTabUserControl
    {
        private string _startDate, _status, _terminationDate, _terminationReason;

        public EmployeeAdministrationTab(B1Form form) : base(form, "BOY_EA") { }

        protected override void AddOptions(int paneLevel)
        {
            // The start and termination dates are plain value items, not date items, so their text
            // is parsed by the Date method below.
            _startDate = AddValue(paneLevel, Translation.StartDate);
            _status = AddCombo(paneLevel, SboTranslation.Status, () => EmployeeHeaderTab.Lookup("SELECT \"statusID\", \"name\" FROM \"OHST\" ORDER BY \"statusID\""), true);
            _terminationDate = AddValue(paneLevel, Translation.TerminationDate);
            _terminationReason = AddCombo(paneLevel, Translation.TerminationReason, () => EmployeeHeaderTab.Lookup("SELECT \"reasonID\", \"name\" FROM \"OHTR\" ORDER BY \"reasonID\""), true);
        }

        public EmployeeManagerSettingsAdministration GetOptions()
        {
            // The start date's Changed flag comes before its value here, the reverse of the
            // termination date.
            return new EmployeeManagerSettingsAdministration(Changed(_startDate), Date(_startDate), Integer(_status), Date(_terminationDate), Changed(_terminationDate), Integer(_terminationReason));
        }

        /// <summary>A changed date (e.g. 2024-03-01), else no date.</summary>
        private DateTime Date(string dataSource)
        {
            // An unchanged item gives DateTime.MinValue without parsing. Changed text is parsed
            // with the invariant culture, and text that is not a date there makes DateTime.Parse
            // throw FormatException.
            return Changed(dataSource) ? DateTime.Parse(Text(dataSource), CultureInfo.InvariantCulture) : DateTime.MinValue;
        }
    }

    internal class EmployeePersonalTab : OptionsTabUserControl
    {
        private string _gender, _maritalStatus, _countryOfBirth, _citizenship;

        public EmployeePersonalTab(B1Form form) : base(form, "BOY_EP") { }

        protected override void AddOptions(int paneLevel)
        {
            // Gender and marital status take controller methods as value providers; both country
            // combos share the common country list.
            _gender = AddCombo(paneLevel, Translation.Gender, EmployeeGenderController.GetEmployeeGenderAsValidValues, true);
            _maritalStatus = AddCombo(paneLevel, Translation.MaritalStatus, EmployeeMaritalStatusController.GetEmployeeMaritalStatus, true);
            _countryOfBirth = AddCombo(paneLevel, Translation.CountryOfBirth, () => ValidValuesHelper.Common.Countries, false);
            _citizenship = AddCombo(paneLevel, Translation.Citizenship, () => ValidValuesHelper.Common.Countries, false);
        }

        public EmployeeManagerSettingsPersonal GetOptions()
        {
            // The settings order differs from the tab order: citizenship and country of birth come
            // first.
            return new EmployeeManagerSettingsPersonal(Text(_citizenship), Text(_countryOfBirth), Integer(_gender), Integer(_maritalStatus));
        }
    }

    internal class EmployeeFinanceTab : OptionsTabUserControl
    {
        private string _salary, _salaryCurrency, _salaryType, _cost, _costCurrency, _costType;

        public EmployeeFinanceTab(B1Form form) : base(form, "BOY_EF") { }

        protected override void AddOptions(int paneLevel)
        {
            _salary = AddValue(paneLevel, Translation.Salary);
            _salaryCurrency = AddCombo(paneLevel, Translation.SalaryCurrency, () => ValidValuesHelper.Common.Currencies, false);
            _salaryType = AddCombo(paneLevel, Translation.SalaryUnit, EmployeeSalaryTypeController.GetEmployeeSalaryTypeAsValidValues, true);
            _cost = AddValue(paneLevel, Translation.EmployeeCost);
            _costCurrency = AddCombo(paneLevel, Translation.EmployeeCostCurrency, () => ValidValuesHelper.Common.Currencies, false);
            _costType = AddCombo(paneLevel, Translation.EmployeeCostUnit, EmployeeCostTypeController.GetEmployeCostTypeAsValidValues, true);
        }

        public EmployeeManagerSettingsFinance GetOptions()
        {
            // Cost comes before salary in the settings constructor, the reverse of the tab order.
            // Each amount carries its Changed flag and each unit goes out as an integer.
            return new EmployeeManagerSettingsFinance(Number(_cost), Changed(_cost), Text(_costCurrency), Integer(_costType),
                Number(_salary), Changed(_salary), Text(_salaryCurrency), Integer(_salaryType));
        }
    }

    /// <summary>
    /// Roles (OHTY) and teams (OHTM) in two grids, one row each with what to do with it; a team
    /// row also takes the role in the team.
    /// </summary>
    internal class EmployeeMembershipTab : B1UserControl, IOptionsTab<EmployeeManagerSettingsMembership>
    {
        private const string RolesUid = "BOY_EM_DT1";
        private const string TeamsUid = "BOY_EM_DT2";
        private const string Id = "A";
        private const string Action = "B";
        private const string TeamRole = "C";

        public EmployeeMembershipTab(B1Form form) : base(form) { }

        public override void Design(B1UserControlPlacement placement)
        {
            // Both tables use integer columns named by the table uid plus a letter suffix, so the
            // grids and GetOptions find them by the same concatenation. The teams table adds the
            // team role column.
            var roles = Form.DataTables.Add(RolesUid);
            roles.Columns.Add(RolesUid + Id, BoFieldsType.ft_Integer, 11);
            roles.Columns.Add(RolesUid + Action, BoFieldsType.ft_Integer, 11);
            var teams = Form.DataTables.Add(TeamsUid);
            teams.Columns.Add(TeamsUid + Id, BoFieldsType.ft_Integer, 11);
            teams.Columns.Add(TeamsUid + Action, BoFieldsType.ft_Integer, 11);
            teams.Columns.Add(TeamsUid + TeamRole, BoFieldsType.ft_Integer, 11);
            // Neither grid allows row selection; the roles grid is placed first in the pane and
            // the teams grid below it.
            var rolesGrid = Form.Grids.AddToPane(placement.Panelevel, "BOY_EM_G1", roles, 600, 170, BoMatrixSelect.ms_None);
            var teamsGrid = Form.Grids.AddToPane(placement.Panelevel, "BOY_EM_G2", teams, 600, 170, BoMatrixSelect.ms_None);
            PlaceFirstItem(rolesGrid, placement);
            teamsGrid.PlaceBelow(rolesGrid);
        }

        public void Fill()
        {
            var roles = EmployeeRoleController.GetEmployeeRoles();
            var teams = EmployeeTeamController.GetEmployeeTeams();
            var rolesTable = Form.DataTables[RolesUid];
            // Rows.Add appends as many empty rows as there are roles, and only the id column is
            // set here; Reset fills the other columns.
            rolesTable.Rows.Add(roles.Count);
            for (var i = 0; i < roles.Count; i++)
            {
                rolesTable.SetValue(RolesUid + Id, i, roles[i].RoleId);
            }
            var teamsTable = Form.DataTables[TeamsUid];
            teamsTable.Rows.Add(teams.Count);
            for (var i = 0; i < teams.Count; i++)
            {
                teamsTable.SetValue(TeamsUid + Id, i, teams[i].TeamId);
            }
            Reset();

            // The id columns become read-only combo columns whose valid values map ids to names,
            // so each row shows a role or team name. Each grid gets its own action list.
            Format("BOY_EM_G1", RolesUid, Translation.Role, EmployeeHeaderTab.Lookup("SELECT \"typeID\", \"name\" FROM \"OHTY\""),
                EmployeeTeamAndRoleActionController.GetEmployeeRoleActionAsValidValues());
            Format("BOY_EM_G2", TeamsUid, Translation.Team, EmployeeHeaderTab.Lookup("SELECT \"teamID\", \"name\" FROM \"OHTM\""),
                EmployeeTeamAndRoleActionController.GetEmployeeRoleActionAsValidValuesWUpdate());
            // Format does not handle the team role column, so its caption and values are set here.
            var teamRole = Form.Grids["BOY_EM_G2"].ComboBoxColumns[TeamsUid + TeamRole];
            teamRole.TitleObject.Caption = Translation.RoleInTeam;
            teamRole.SetValidValues(EmployeeTeamRoleActionController.GetEmployeeTeamRoleAsValidValues(), true);
        }

        public void Reset()
        {
            var rolesTable = Form.DataTables[RolesUid];
            var teamsTable = Form.DataTables[TeamsUid];
            for (var i = 0; i < rolesTable.Rows.Count; i++)
            {
                // Casting the enum member to int stores its number in the integer column;
                // GetOptions casts it back.
                rolesTable.SetValue(RolesUid + Action, i, (int)EmployeeTeamAndRoleAction.DoNotChange);
            }
            for (var i = 0; i < teamsTable.Rows.Count; i++)
            {
                teamsTable.SetValue(TeamsUid + Action, i, (int)EmployeeTeamAndRoleAction.DoNotChange);
                // Each team row also starts with Member as its role in the team.
                teamsTable.SetValue(TeamsUid + TeamRole, i, (int)EmployeeTeamRole.Member);
            }
        }

        public EmployeeManagerSettingsMembership GetOptions()
        {
            var roles = Form.DataTables[RolesUid];
            var teams = Form.DataTables[TeamsUid];
            // Every row becomes an entry, including those left at DoNotChange, and the integers
            // are cast back to the enums. Row i of the roles table gives an action and a role id;
            // row i of the teams table also gives the team role.
            return new EmployeeManagerSettingsMembership(
                Enumerable.Range(0, roles.Rows.Count).Select(i => new EmployeeRole((EmployeeTeamAndRoleAction)roles.GetValueAsInteger(RolesUid + Action, i),
                    roles.GetValueAsInteger(RolesUid + Id, i))).ToList(),
                Enumerable.Range(0, teams.Rows.Count).Select(i => new EmployeeTeam((EmployeeTeamAndRoleAction)teams.GetValueAsInteger(TeamsUid + Action, i),
                    teams.GetValueAsInteger(TeamsUid + Id, i), (EmployeeTeamRole)teams.GetValueAsInteger(TeamsUid + TeamRole, i))).ToList());
        }

        private void Format(string gridUid, string tableUid, string caption, Dictionary<string, string> names, Dictionary<string, string> actions)
        {
            // The name column is the id column shown as a combo. The action column stays editable,
            // so the user picks what to do with each row.
            var grid = Form.Grids[gridUid];
            var name = grid.ComboBoxColumns[tableUid + Id];
            name.TitleObject.Caption = caption;
            name.SetValidValues(names, true);
            name.Editable = false;
            var action = grid.ComboBoxColumns[tableUid + Action];
            action.TitleObject.Caption = Translation.Action;
            action.SetValidValues(actions, true);
        }
    }
}
