using System;
using System.Collections.Generic;
using System.Linq;

namespace B1Print.Control
{
    /// <summary>
    /// The users of an internal message action.
    /// </summary>
    public static class UserController
    {
        /// <summary>
        /// The user codes of a ";"- or ","-separated list.
        /// </summary>
        public static List<string> GetUsersFromStringWithUsers(string users)
        {
            return (users ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
        }
    }
}
