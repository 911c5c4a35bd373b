using System.Collections.Generic;

namespace Shared.Model
{
    /// <summary>
    /// A named group of users (UDO BOY_SOLVABEX_USERGROUP); its lines are the users.
    /// </summary>
    public class UserGroup
    {
        public UserGroup(string code, string name)
        {
            Code = code;
            Name = name;
            Lines = new List<UserGroupLine>();
        }

        public string Code { get; set; }

        public string Name { get; set; }

        public List<UserGroupLine> Lines { get; private set; }
    }

    /// <summary>
    /// One user of a user group.
    /// </summary>
    public class UserGroupLine
    {
        public UserGroupLine(string userCode)
        {
            UserCode = userCode;
        }

        public string UserCode { get; set; }
    }
}
