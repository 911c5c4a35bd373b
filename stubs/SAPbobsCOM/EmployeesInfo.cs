// Stand-in for the client's DI API (SAPbobsCOM): an employee (OHEM) with its roles (HEM6), read
// by its id, updated or removed; and a team (OHTM) with its members (HTM1), read and updated.
using System;
using System.Linq;

namespace SAPbobsCOM
{
    public interface IEmployeesInfo
    {
        int EmployeeID { get; }
        string FirstName { get; set; }
        string MiddleName { get; set; }
        string LastName { get; set; }
        BoYesNoEnum Active { get; set; }
        string JobTitle { get; set; }
        int Position { get; set; }
        int Department { get; set; }
        int Branch { get; set; }
        int Manager { get; set; }
        DateTime StartDate { get; set; }
        int StatusCode { get; set; }
        DateTime TerminationDate { get; set; }
        int TreminationReason { get; set; }
        BoGenderTypes Gender { get; set; }
        BoMeritalStatuses MartialStatus { get; set; }
        string CountryOfBirth { get; set; }
        string CitizenshipCountryCode { get; set; }
        double Salary { get; set; }
        string SalaryCurrency { get; set; }
        BoSalaryCostUnits SalaryUnit { get; set; }
        double EmployeeCosts { get; set; }
        string EmployeeCostsCurrency { get; set; }
        BoSalaryCostUnits EmployeeCostUnit { get; set; }
        EmployeeRolesInfo EmployeeRolesInfo { get; }
        UserFields UserFields { get; }
        int Update();
    }

    public class EmployeesInfo : RowObject, IEmployeesInfo
    {
        internal EmployeesInfo(Company company) : base(company, "OHEM", "empID") { }

        public int EmployeeID => Number("empID");
        public string FirstName { get => Text("firstName"); set => Set("firstName", value); }
        public string MiddleName { get => Text("middleName"); set => Set("middleName", value); }
        public string LastName { get => Text("lastName"); set => Set("lastName", value); }
        public BoYesNoEnum Active { get => YesNo("Active"); set => SetYesNo("Active", value); }
        public string JobTitle { get => Text("jobTitle"); set => Set("jobTitle", value); }
        public int Position { get => Number("position"); set => Set("position", value); }
        public int Department { get => Number("dept"); set => Set("dept", value); }
        public int Branch { get => Number("branch"); set => Set("branch", value); }
        public int Manager { get => Number("manager"); set => Set("manager", value); }
        public DateTime StartDate { get => Date("startDate"); set => Set("startDate", value); }
        public int StatusCode { get => Number("status"); set => Set("status", value); }
        public DateTime TerminationDate { get => Date("termDate"); set => Set("termDate", value); }
        public int TreminationReason { get => Number("termReason"); set => Set("termReason", value); }
        public BoGenderTypes Gender { get => (BoGenderTypes)Letter("sex", "FMU"); set => SetLetter("sex", "FMU", (int)value); }
        public BoMeritalStatuses MartialStatus { get => (BoMeritalStatuses)Letter("martStatus", "SMDW"); set => SetLetter("martStatus", "SMDW", (int)value); }
        public string CountryOfBirth { get => Text("brthCountr"); set => Set("brthCountr", value); }
        public string CitizenshipCountryCode { get => Text("citizenshp"); set => Set("citizenshp", value); }
        public double Salary { get => Decimal("salary"); set => Set("salary", value); }
        public string SalaryCurrency { get => Text("salaryCurr"); set => Set("salaryCurr", value); }
        public BoSalaryCostUnits SalaryUnit { get => (BoSalaryCostUnits)Letter("salaryUnit", "HDWBMSY"); set => SetLetter("salaryUnit", "HDWBMSY", (int)value); }
        public double EmployeeCosts { get => Decimal("empCost"); set => Set("empCost", value); }
        public string EmployeeCostsCurrency { get => Text("empCostCur"); set => Set("empCostCur", value); }
        public BoSalaryCostUnits EmployeeCostUnit { get => (BoSalaryCostUnits)Letter("empCostUnt", "HDWBMSY"); set => SetLetter("empCostUnt", "HDWBMSY", (int)value); }
        public EmployeeRolesInfo EmployeeRolesInfo { get; } = new EmployeeRolesInfo();

        /// <summary>Loads the employee and its roles.</summary>
        public bool GetByKey(int employeeId)
        {
            if (!base.GetByKey(employeeId)) return false;
            EmployeeRolesInfo.Rows.Load(Company.Rows("SELECT \"roleID\" FROM \"HEM6\" WHERE \"empID\" = @p0 ORDER BY \"line\"", employeeId)
                .Select(r => new EmployeeRolesInfo.Row { RoleId = Convert.ToInt32(r["roleID"]), EmployeeId = employeeId }));
            return true;
        }

        /// <summary>Saves the employee and its roles (a role line set to -1 or 0 is dropped); unknown roles, departments, branches or managers are refused.</summary>
        public int Update()
        {
            var roles = EmployeeRolesInfo.Rows.Items.Where(r => r.RoleId > 0).Select(r => r.RoleId).Distinct().ToList();
            var unknownRole = roles.FirstOrDefault(r => Company.Scalar("SELECT 1 FROM \"OHTY\" WHERE \"typeID\" = @p0", r) == null);
            var result = Save(unknownRole != 0 ? "Role " + unknownRole + " not found"
                : Missing("dept", "OUDP", "Code", "Department") ?? Missing("branch", "OUBR", "Code", "Branch") ?? Missing("manager", "OHEM", "empID", "Manager"));
            if (result != 0) return result;
            try
            {
                Company.Exec("DELETE FROM \"HEM6\" WHERE \"empID\" = @p0", EmployeeID);
                for (var n = 0; n < roles.Count; n++) Company.Exec("INSERT INTO \"HEM6\" (\"empID\", \"line\", \"roleID\") VALUES (@p0, @p1, @p2)", EmployeeID, n, roles[n]);
                return 0;
            }
            catch (Exception e)
            {
                return Company.Fail(e);
            }
        }

        /// <summary>Deletes the employee with its roles and team memberships; an employee who manages others is refused.</summary>
        public int Remove()
        {
            Company.ClearError();
            if (Key == null) return Company.Fail(-2028, "No matching records found");
            if (Company.Scalar("SELECT 1 FROM \"OHEM\" WHERE \"manager\" = @p0", EmployeeID) != null) return Company.Fail(-5002, "Employee " + EmployeeID + " is the manager of other employees");
            try
            {
                foreach (var table in new[] { "HEM6", "HTM1", "OHEM" }) Company.Exec("DELETE FROM " + Company.Q(table) + " WHERE \"empID\" = @p0", EmployeeID);
                return 0;
            }
            catch (Exception e)
            {
                return Company.Fail(e);
            }
        }
    }

    /// <summary>The roles of an employee (HEM6).</summary>
    public class EmployeeRolesInfo
    {
        internal class Row { internal int RoleId, EmployeeId; }

        internal readonly Lines<Row> Rows = new Lines<Row>(r => r.RoleId <= 0);

        public int Count => Rows.Count;
        public void SetCurrentLine(int index) => Rows.SetCurrentLine(index);
        public void Add() => Rows.Add();
        public int RoleID { get => Rows.Current.RoleId; set => Rows.Current.RoleId = value; }
        public int EmployeeID { get => Rows.Current.EmployeeId; set => Rows.Current.EmployeeId = value; }
    }

    public class Teams : RowObject
    {
        internal Teams(Company company) : base(company, "OHTM", "teamID") { }

        public int TeamID => Number("teamID");
        public TeamMembers TeamMembers { get; } = new TeamMembers();

        /// <summary>Loads the team and its members.</summary>
        public bool GetByKey(int teamId)
        {
            if (!base.GetByKey(teamId)) return false;
            TeamMembers.Rows.Load(Company.Rows("SELECT \"empID\", \"role\" FROM \"HTM1\" WHERE \"teamID\" = @p0 ORDER BY \"line\"", teamId)
                .Select(r => new TeamMembers.Row { EmployeeId = Convert.ToInt32(r["empID"]), Role = Convert.ToString(r["role"]) == "L" ? BoRoleInTeam.rit_Leader : BoRoleInTeam.rit_Member }));
            return true;
        }

        /// <summary>Saves the team's members; unknown employees are refused.</summary>
        public int Update()
        {
            var members = TeamMembers.Rows.Filled.ToList();
            var unknown = members.FirstOrDefault(m => Company.Scalar("SELECT 1 FROM \"OHEM\" WHERE \"empID\" = @p0", m.EmployeeId) == null);
            var result = Save(unknown != null ? "Employee " + unknown.EmployeeId + " not found" : null);
            if (result != 0) return result;
            try
            {
                Company.Exec("DELETE FROM \"HTM1\" WHERE \"teamID\" = @p0", TeamID);
                for (var n = 0; n < members.Count; n++)
                    Company.Exec("INSERT INTO \"HTM1\" (\"teamID\", \"line\", \"empID\", \"role\") VALUES (@p0, @p1, @p2, @p3)", TeamID, n, members[n].EmployeeId, members[n].Role == BoRoleInTeam.rit_Leader ? "L" : "M");
                return 0;
            }
            catch (Exception e)
            {
                return Company.Fail(e);
            }
        }
    }

    /// <summary>The members of a team (HTM1).</summary>
    public class TeamMembers
    {
        internal class Row { internal int EmployeeId; internal BoRoleInTeam Role; }

        internal readonly Lines<Row> Rows = new Lines<Row>(r => r.EmployeeId <= 0);

        public int Count => Rows.Count;
        public void SetCurrentLine(int index) => Rows.SetCurrentLine(index);
        public void Add() => Rows.Add();
        public int EmployeeID { get => Rows.Current.EmployeeId; set => Rows.Current.EmployeeId = value; }
        public BoRoleInTeam RoleInTeam { get => Rows.Current.Role; set => Rows.Current.Role = value; }
    }
}
