/*
 * Loads every team id from OHTM through the read-only data layer and wraps each in an EmployeeTeam
 * with action DoNotChange and role Member.
 */
using MasterDataManager.EmployeeMasterDataManager.Model;
using SBO.DataAccess;
using System.Collections.Generic;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public class EmployeeTeamController
    {
        public static List<EmployeeTeam> GetEmployeeTeams()
        {
            List<int> teams = DataLayer.GetConfiguredReadOnlyInstance().GetListOfIntegers("SELECT teamID FROM OHTM", SBO.QueryParsingOptions.NoParameters);
            var totallist = new List<EmployeeTeam>();
            foreach (var team in teams)
            {
                var emp = new EmployeeTeam(EmployeeTeamAndRoleAction.DoNotChange, team, EmployeeTeamRole.Member);
                totallist.Add(emp);
            }
            return totallist;
        }
    }
}
