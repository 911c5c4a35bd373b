/*
 * Builds the action choices for role and team membership rows, keyed by each
 * EmployeeTeamAndRoleAction member's integer as a string. Here "do not change" is an enum member
 * rather than -999.
 */
using MasterDataManager.EmployeeMasterDataManager.Model;
using System;
using System.Collections.Generic;
using MasterDataManager.LRF;

namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    public class EmployeeTeamAndRoleActionController
    {
        /// <summary>
        /// Offers three actions: leave as is, add when not already a member, and remove when
        /// already a member.
        /// </summary>
        public static Dictionary<string, string> GetEmployeeRoleActionAsValidValues()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Do not change
            dict.Add(Convert.ToInt32(EmployeeTeamAndRoleAction.DoNotChange).ToString(), Translation.DoNotChangeThisField);
            dict.Add(Convert.ToInt32(EmployeeTeamAndRoleAction.UpdateOrAddIfNotAlreadyMember).ToString(), Translation.AddIfNotAlreadyAMember);
            dict.Add(Convert.ToInt32(EmployeeTeamAndRoleAction.RemoveIfMember).ToString(), Translation.RemoveIfMember);
            return dict;
        }

        /// <summary>
        /// Two-entry variant with no remove option. The same UpdateOrAddIfNotAlreadyMember value
        /// carries an "update or add" label instead of "add".
        /// </summary>
        public static Dictionary<string, string> GetEmployeeRoleActionAsValidValuesWUpdate()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Do not change
            dict.Add(Convert.ToInt32(EmployeeTeamAndRoleAction.DoNotChange).ToString(), Translation.DoNotChangeThisField);
            dict.Add(Convert.ToInt32(EmployeeTeamAndRoleAction.UpdateOrAddIfNotAlreadyMember).ToString(), Translation.UpdateOrAddIfNotAlreadyAMember);
            return dict;
        }
    }
}
