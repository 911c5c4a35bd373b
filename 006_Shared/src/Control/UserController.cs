using System;
using System.Collections.Generic;
using System.Linq;
using SBO.DataAccess;
using Shared.Model;

namespace Shared.Control
{
    /// <summary>
    /// The client's users (OUSR) and the user lists that settings keep: codes of users and of
    /// user groups, separated by commas or semicolons.
    /// </summary>
    public static class UserController
    {
        private static readonly char[] Separators = { ',', ';' };

        /// <summary>
        /// Every user code in lower case.
        /// </summary>
        public static List<string> GetAllUsersLowerCase()
        {
            return DataLayer.GetListOfStrings("SELECT \"USER_CODE\" FROM \"OUSR\"").Select(u => u.ToLowerInvariant()).ToList();
        }

        /// <summary>
        /// The users a list names: each entry is a user code, or the code of a user group that
        /// stands for its users. Each user once, in lower case.
        /// </summary>
        public static List<string> GetUsersFromStringWithUsers(string users)
        {
            var result = new List<string>();
            var groups = UserGroupController.GetUserGroups();
            foreach (string entry in (users ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim()).Where(e => e.Length > 0))
            {
                var group = groups.Values.FirstOrDefault(g => string.Equals(g.Code, entry, StringComparison.OrdinalIgnoreCase));
                var names = group != null ? group.Lines.Select(l => l.UserCode) : new[] { entry };
                result.AddRange(names.Select(n => n.ToLowerInvariant()).Where(n => !result.Contains(n)));
            }

            return result;
        }

        /// <summary>
        /// Whether a setting with this user list applies to the user: Include applies to the
        /// listed users, or to everyone when the list is empty; Exclude to everyone not listed;
        /// MeOnly only to the listed users.
        /// </summary>
        public static bool IsRelevantForUser(string user, string users, UserSetting userSetting)
        {
            var listed = GetUsersFromStringWithUsers(users);
            bool isListed = listed.Contains((user ?? string.Empty).ToLowerInvariant());
            switch (userSetting)
            {
                case UserSetting.Exclude:
                    return !isListed;
                case UserSetting.MeOnly:
                    return isListed;
                default:
                    return listed.Count == 0 || isListed;
            }
        }
    }
}
