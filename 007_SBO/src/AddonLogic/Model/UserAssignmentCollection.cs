/*
 * A list of users, each marked as assigned or not, with helpers to count the assigned users and to
 * check one user's license.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SBO.AddonLogic.Model
{
    public class UserAssignment
    {
        public String Username { get; private set; }
        public bool Assigned { get; private set; }

        public UserAssignment(String username, bool assigned)
        {
            this.Username = username;
            this.Assigned = assigned;
        }

    }

    public class UserAssignmentCollection : List<UserAssignment>
    {
        /// <summary>
        /// Counts only the entries with Assigned set, so an empty list gives 0.
        /// </summary>
        public int GetAssigmentCount()
        {
            return this.Count(userAssignment => userAssignment.Assigned);
        }

        /// <summary>
        /// Compares names in upper case, so "anna" matches "ANNA", and the entry must also be
        /// Assigned. A null username throws as soon as any entry is compared.
        /// </summary>
        public bool HasUserALicense(String username)
        {
            return this.Any(userAssignment => userAssignment.Username.ToUpperInvariant() == username.ToUpperInvariant() && userAssignment.Assigned);
        }
    }


}
