/*
 * Loads every role id from OHTY through the read-only data layer and wraps each in an EmployeeRole
 * with action DoNotChange. The resulting list starts with no change requested for any role.
 */
using MasterDataManager.EmployeeMasterDataManager.Model;
using SBO.DataAccess;
using System.Collections.Generic;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public static class EmployeeRoleController
    {
        public static List<EmployeeRole> GetEmployeeRoles()
        {
            List<int> roles = DataLayer.GetConfiguredReadOnlyInstance().GetListOfIntegers("SELECT typeID FROM OHTY", SBO.QueryParsingOptions.NoParameters);
            var totalList = new List<EmployeeRole>();
            foreach (var roleId in roles)
            {
                var role = new EmployeeRole(EmployeeTeamAndRoleAction.DoNotChange, roleId);
                totalList.Add(role);
            }
            return totalList;
        }
    }
}
