/*
 * Applies configured role and team memberships to one employee record. SetRole only edits the
 * employee's own role lines and saves nothing. SetTeam loads each configured team, edits that
 * team's member lines and calls Update on it right away. Update failures are added to the caller's
 * result collection rather than thrown.
 */
namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    using MasterDataManager.EmployeeMasterDataManager.Model;
    using MasterDataManager.Shared.Model;
    using SAPbobsCOM;

    public class EmployeeOptionSetterMembership
    {
        private readonly EmployeeManagerSettingsMembership _membership;

        public EmployeeOptionSetterMembership(EmployeeManagerSettingsMembership membership)
        {
            this._membership = membership;
        }

        /// <summary>
        /// For each configured role, this scans the employee's role lines for that role id. A
        /// matching line is left as the current line by the break, so the removal write below lands
        /// on it.
        /// </summary>
        public void SetRole(EmployeesInfo emp)
        {
            var roles = emp.EmployeeRolesInfo;
            foreach (var role in this._membership.Roles)
            {
                var roleID = role.RoleId;
                bool isMember = false;

                for (var i = 0; i < roles.Count; i++)
                {
                    roles.SetCurrentLine(i);
                    if (roles.RoleID == roleID)
                    {
                        isMember = true;
                        break;
                    }
                }

                // Removal is expressed by writing -1 into the matched line's RoleID. Roles that
                // match neither branch, such as a member with an add action, are left untouched.
                if (isMember && role.Action == EmployeeTeamAndRoleAction.RemoveIfMember)
                {
                    roles.RoleID = -1;
                }
                else if (!isMember && role.Action == EmployeeTeamAndRoleAction.UpdateOrAddIfNotAlreadyMember)
                {
                    // A current line whose RoleID is 0 or -1 is reused, so an empty or removed
                    // line is filled instead of appending a new one.
                    if (roles.RoleID != 0 && roles.RoleID != -1)
                    {
                        roles.Add();
                    }
                    roles.RoleID = role.RoleId;
                    roles.EmployeeID = emp.EmployeeID;
                }
            }
        }
        /// <summary>
        /// Update runs for every configured team whatever its action. A team with no changes is
        /// still written back, and any failure is recorded with the employee's id and name.
        /// </summary>
        public void SetTeam(EmployeesInfo emp, ResultEntryCollection resultEntryCollection)
        {
            foreach (var empTeam in this._membership.Teams)
            {
                var teamBoObject = SBO.DI.B1BusinessObjects.Teams.GetByKey(empTeam.TeamId);
                var isMember = false;
                var teamMemberIndex = -1;
                // teamMemberIndex stays -1 when the employee is not found. The add branch below
                // then replaces it with the new line's index.
                for (var i = 0; i < teamBoObject.TeamMembers.Count; i++)
                {
                    teamBoObject.TeamMembers.SetCurrentLine(i);
                    if (teamBoObject.TeamMembers.EmployeeID == emp.EmployeeID)
                    {
                        isMember = true;
                        teamMemberIndex = i;
                        break;
                    }
                }

                if ( EmployeeTeamAndRoleAction.UpdateOrAddIfNotAlreadyMember == empTeam.Action )
                {
                        if (!isMember)
                        {
                            if (teamBoObject.TeamMembers.EmployeeID != emp.EmployeeID)
                            {
                                teamBoObject.TeamMembers.Add();
                                teamBoObject.TeamMembers.EmployeeID = emp.EmployeeID;
                                // Add appends a line, so the new member's index is Count - 1, for
                                // example 3 after adding to a team that had 3 members.
                                teamMemberIndex = teamBoObject.TeamMembers.Count - 1;
                            }
                        }

                        // This makes the employee's line current again before its role is set,
                        // since the scan or Add may have left a different line current. A TeamRole
                        // other than Leader or Member keeps the existing RoleInTeam.
                        teamBoObject.TeamMembers.SetCurrentLine(teamMemberIndex);
                        if (empTeam.TeamRole == EmployeeTeamRole.Leader)
                        {
                            teamBoObject.TeamMembers.RoleInTeam = BoRoleInTeam.rit_Leader;
                        }
                        else if (empTeam.TeamRole == EmployeeTeamRole.Member)
                        {
                            teamBoObject.TeamMembers.RoleInTeam = BoRoleInTeam.rit_Member;
                        }
                }

                if (teamBoObject.Update() != 0)
                    resultEntryCollection.Add(
                        new ResultEntry(
                            false,
                            SBO.DI.GetLastError.ErrorNumberAndDescription,
                            emp.EmployeeID.ToString(), 
                            EmployeeManagerController.GetEmployeeName(emp)));

            }
        }
    }
}
