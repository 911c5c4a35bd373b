/*
 * Holds the settings that drive a batch update: a top-level object with the transaction flag and
 * one section object per tab, each read by its matching EmployeeOptionSetter section. The setters
 * rely on per-field conventions. Header, administration and finance int choices use -999 for leave
 * unchanged, and currency strings use "X". Dates, amounts, job title and manager carry a separate
 * bool flag. Section properties are fixed after construction, while membership, role and team
 * objects have public setters.
 */
using System;
using System.Collections.Generic;
using MasterDataManager.Shared.Model;
using Udf = SBO.Businesslogic.UdfHelper.Udf;

namespace MasterDataManager.EmployeeMasterDataManager.Model
{
    /// <summary>
    /// EmployeeManagerController.Execute reads UseTransactions, and EmployeeOptionSetter reads the
    /// sections.
    /// </summary>
    public class EmployeeManagerSettings
    {
        public bool UseTransactions { get; private set; }
        public EmployeeManagerSettingsHeader Header { get; private set; }
        public EmployeeManagerSettingsAdministration Administration { get; private set; }
        public EmployeeManagerSettingsPersonal Personal { get; private set; }
        public EmployeeManagerSettingsFinance Finance { get; private set; }
        public EmployeeManagerSettingsUdf Udf { get; private set; }
        public EmployeeManagerSettingsMembership Membership { get; private set; }
        public SettingsAdvanced Advanced { get; private set; }
        /// <summary>
        /// Parameter order differs from property order, with advanced before membership. Since the
        /// types differ, a swap fails to compile rather than mixing values.
        /// </summary>
        public EmployeeManagerSettings(bool useTransactions,
            EmployeeManagerSettingsHeader header,
            EmployeeManagerSettingsAdministration administration,
            EmployeeManagerSettingsPersonal personal,
            EmployeeManagerSettingsFinance finance,
            EmployeeManagerSettingsUdf udf,
            SettingsAdvanced advanced,
            EmployeeManagerSettingsMembership membership)
        {
            UseTransactions = useTransactions;
            Header = header;
            Administration = administration;
            Personal = personal;
            Finance = finance;
            Udf = udf;
            Advanced = advanced;
            Membership = membership;
        }
    }

    /// <summary>
    /// Dates are gated by their Changed flags, while Status and TerminationReason are gated by the
    /// -999 value.
    /// </summary>
    public class EmployeeManagerSettingsAdministration
    {
        public bool StartDateChanged { get; private set; }
        public DateTime StartDate { get; private set; }
        public int Status { get; private set; }
        public bool TerminationDateChanged { get; private set; }
        public DateTime TerminationDate { get; private set; }
        public int TerminationReason { get; private set; }

        public EmployeeManagerSettingsAdministration(
            bool startDateChanged, DateTime startDate,
            int status,
            DateTime terminationDate, bool terminationDateChanged,
            int terminationReason)
        {
            StartDateChanged = startDateChanged;
            StartDate = startDate;
            Status = status;
            TerminationDate = terminationDate;
            TerminationDateChanged = terminationDateChanged;
            TerminationReason = terminationReason;
        }
    }

    /// <summary>
    /// Amounts use Changed flags, currencies use "X", and SalaryType and EmployeeCostType use -999.
    /// </summary>
    public class EmployeeManagerSettingsFinance
    {
        public double Salary { get; private set; }
        public bool SalaryChanged { get; private set; }
        public string SalaryCurrency { get; private set; }
        public int SalaryType { get; private set; }
        public bool EmployeeCostChanged { get; private set; }
        public double EmployeeCost { get; private set; }
        public string EmployeeCostCurrency { get; private set; }
        public int EmployeeCostType { get; private set; }


        /// <summary>
        /// The employee cost group comes before the salary group, and both groups have identical
        /// types. Swapping them positionally still compiles and silently exchanges the values.
        /// </summary>
        public EmployeeManagerSettingsFinance(
            double employeeCost, bool employeeCostChanged, string employeeCostCurrency, int employeeCostType,
            double salary, bool salaryChanged, string salaryCurrency, int salaryType)
        {
            EmployeeCost = employeeCost;
            EmployeeCostChanged = employeeCostChanged;
            EmployeeCostCurrency = employeeCostCurrency;
            EmployeeCostType = employeeCostType;
            Salary = salary;
            SalaryChanged = salaryChanged;
            SalaryCurrency = salaryCurrency;
            SalaryType = salaryType;
        }
    }

    /// <summary>
    /// Active, Position, Department and Branch use -999, while JobTitle and Manager depend on
    /// JobTitleChange and ManagerChanged.
    /// </summary>
    public class EmployeeManagerSettingsHeader
    {
        public int Active { get; private set; }
        public string JobTitle { get; private set; }
        public bool JobTitleChange { get; private set; }
        public int Position { get; private set; }
        public int Department { get; private set; }
        public int Branch { get; private set; }
        public int Manager { get; private set; }
        public bool ManagerChanged { get; private set; }

        /// <summary>
        /// Position, department and branch are consecutive ints, so a positional mix-up among them
        /// compiles without warning.
        /// </summary>
        public EmployeeManagerSettingsHeader(
            int active,
            string jobTitle, bool jobTitleChange,
            int position,
            int department,
            int branch,
            int manager, bool managerChanged)
        {
            Active = active;
            JobTitle = jobTitle;
            JobTitleChange = jobTitleChange;
            Position = position;
            Department = department;
            Branch = branch;
            Manager = manager;
            ManagerChanged = managerChanged;
        }
    }

    /// <summary>
    /// Lists have the shape built by EmployeeRoleController and EmployeeTeamController, one row per
    /// role or team, each carrying its own action.
    /// </summary>
    public class EmployeeManagerSettingsMembership
    {
        public List<EmployeeRole> Roles { get; set; }
        public List<EmployeeTeam> Teams { get; set; }

        public EmployeeManagerSettingsMembership(List<EmployeeRole> roles, List<EmployeeTeam> teams)
        {
            Roles = roles;
            Teams = teams;
        }
    }

    /// <summary>
    /// Gender and MaritalStatus take keys from the gender and marital status lists, both of which
    /// include -999.
    /// </summary>
    public class EmployeeManagerSettingsPersonal
    {
        public int Gender { get; private set; }
        public int MaritalStatus { get; private set; }
        public string CountryOfBirth { get; private set; }
        public string Citizenship { get; private set; }

        /// <summary>
        /// Citizenship and countryOfBirth are both strings, and gender and maritalStatus are both
        /// ints, so swapped arguments still compile.
        /// </summary>
        public EmployeeManagerSettingsPersonal(
            string citizenship,
            string countryOfBirth,
            int gender,
            int maritalStatus
            )
        {
            Citizenship = citizenship;
            CountryOfBirth = countryOfBirth;
            Gender = gender;
            MaritalStatus = maritalStatus;
        }
    }

    /// <summary>
    /// UDF values, applied last by EmployeeOptionSetter through EmployeeOptionSetterUdf.
    /// </summary>
    public class EmployeeManagerSettingsUdf
    {
        public List<Udf> Udfs { get ; private set; }

        public EmployeeManagerSettingsUdf(List<Udf> udfs)
        {
            Udfs = udfs;
        }
    }
    /// <summary>
    /// One role row: a role id queried from OHTY plus the action to apply. The public setters let
    /// the action change after EmployeeRoleController creates the row with DoNotChange.
    /// </summary>
    public class EmployeeRole
    {
        public int RoleId { get; set; }
        public EmployeeTeamAndRoleAction Action { get; set; }
        
        public EmployeeRole(EmployeeTeamAndRoleAction action, int roleId)
        {
            Action = action;
            RoleId = roleId;
        }
    }

    /// <summary>
    /// One team row: a team id queried from OHTM, the role within the team, and the action.
    /// EmployeeTeamController creates each row with Member and DoNotChange, and the setters allow
    /// both to be changed afterwards.
    /// </summary>
    public class EmployeeTeam
    {
        public int TeamId { get; set; }
        public EmployeeTeamRole TeamRole { get; set; }
        public EmployeeTeamAndRoleAction Action { get; set; }

        public EmployeeTeam(EmployeeTeamAndRoleAction action, int teamId,EmployeeTeamRole teamRole)
        {
            Action = action;
            TeamId = teamId;
            TeamRole = teamRole;
        }
    }
}
