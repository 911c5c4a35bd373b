/*
 * Builds the two team role choices, member and leader, keyed by the EmployeeTeamRole integer
 * formatted with the invariant culture. The list has no do-not-change entry, and team rows start
 * as Member in EmployeeTeamController.
 */
using MasterDataManager.EmployeeMasterDataManager.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using MasterDataManager.LRF;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public class EmployeeTeamRoleActionController
    {
        public static Dictionary<string, string> GetEmployeeTeamRoleAsValidValues()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add(Convert.ToInt32(EmployeeTeamRole.Member).ToString(CultureInfo.InvariantCulture), Translation.Member);
            dict.Add(Convert.ToInt32(EmployeeTeamRole.Leader).ToString(CultureInfo.InvariantCulture), Translation.Leader);

            return dict;
        }
    }
}
