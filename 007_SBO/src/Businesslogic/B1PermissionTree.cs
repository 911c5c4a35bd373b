using SAPbobsCOM;
using SBO.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SBO.Logging;
using SBO.DI;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Creates user permissions and grants them to users, keeping an upper-cased cache of existing
    /// permission ids so duplicates can be detected without asking the database each time.
    /// </summary>
    public static class B1PermissionTree
    {
        private static List<string> _cachedUserPermissionIds;

        #region User Permissions

        /// <summary>
        /// Fetches a list of all user permissions in SAP
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> GetAllUserPermissionId()
        {
            return _cachedUserPermissionIds ?? (_cachedUserPermissionIds = GetAllUserPermissionIdFromDatabase());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> GetAllUserPermissionIdFromDatabase()
        {
            // Ids are upper-cased so that lookups ignore case; callers must compare with
            // ToUpperInvariant as well.
            return DataLayer.GetConfiguredReadOnlyInstance().GetListOfStrings("SELECT AbsId FROM OUPT").Select(x => x.ToUpperInvariant()).ToList();
        }

        /// <summary>
        /// Adds a new user permission in SAP
        /// </summary>
        /// <param name="permissionId">Permission Id</param>
        /// <param name="name">Friendly name (the name of the permission)</param>
        /// <param name="parent">Permission Id of the parent. If not specified then it will be created under the root item</param>
        /// <param name="formTypes">An array of form types that this permission belongs to</param>
        /// <returns>Integer error code</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int AddUserPermission(string permissionId, string name, string parent, params string[] formTypes)
        {
            // An id that already exists, in any case, returns -1 without calling the DI API, so -1
            // means duplicate and not a DI error code.
            if (GetAllUserPermissionId().Contains(permissionId.ToUpperInvariant()))
            {
                return -1;
            }

            UserPermissionTree newUserPermissionTree = B1BusinessObjects.UserPermissionTree.TemplateObject;

            // Names longer than 40 characters are cut to the first 40 before they are assigned.
            if (name.Length > 40)
                name = name.Substring(0, 40);

            newUserPermissionTree.Name = name;
            newUserPermissionTree.Options = BoUPTOptions.bou_FullNone;
            newUserPermissionTree.PermissionID = permissionId;

            //Only create a parent if there is one
            if (!String.IsNullOrEmpty(parent))
                newUserPermissionTree.ParentID = parent;

            //Loop through all object that this permission applies to
            bool isFirstInLoop = true;
            // The form line collection starts with one empty line, so the first form type fills it
            // and each later one needs Add first. An empty formTypes array leaves that line empty.
            foreach (string formType in formTypes)
            {
                if (!isFirstInLoop)
                    newUserPermissionTree.UserPermissionForms.Add();
                else
                    isFirstInLoop = false;

                newUserPermissionTree.UserPermissionForms.FormType = formType;
            }

            //Save the permission
            int result = newUserPermissionTree.Add();
            //If the save failed then log the error
            if (result != 0)
            {
                Log.WriteDefaultLogEntry("Error creating permission", LogEntryType.Error);
            }
            else if(!_cachedUserPermissionIds.Contains(permissionId.ToUpperInvariant()))
            {
                // The cache is only filled here if it was loaded already, which the duplicate
                // check above guarantees; the Contains check keeps the list free of repeats.
                _cachedUserPermissionIds.Add(permissionId.ToUpperInvariant());
            }

            //Cleanup the SAP COM object
            GC.Collect();

            // Zero means saved; any other value is the DI error code and has been logged.
            return result;
        }

        /// <summary>
        /// Sets some or all permissions in SAP for a list of users
        /// </summary>
        /// <param name="userInternalKeys">The keys of the users that should be updated with the new permissions</param>
        /// <param name="permissionIdList">The permission Ids that should be added</param>
        /// <param name="permission">Should the permission be allowed or denied?</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPermissionsForUsers(List<int> userInternalKeys, List<string> permissionIdList, BoPermission permission)
        {
            //Keeps track of errors, they are logged and summerized in an exception
            bool errorEncountered = false;

            // One template object is reused for every user; GetByKey reloads it each time, so its
            // state comes from the last key read.
            Users user = B1BusinessObjects.Users.TemplateObject;

            //Going through each user
            foreach (int userInternalKey in userInternalKeys)
            {
                //Gets the user and their current permissions
                if (!user.GetByKey(userInternalKey))
                {
                    Log.WriteDefaultLogEntry(string.Format("Unable to load user: {0} ({1})", userInternalKey, GetLastError.ErrorNumberAndDescription), LogEntryType.Warning);
                    errorEncountered = true;
                    continue;
                }
                UserPermission userPermission = user.UserPermission;

                List<string> userPermissionIds = new List<string>();

                //Makes a list of the users current permission ids, should be faster than reading from the collection directly
                for (int i = 0; i < userPermission.Count; i++)
                {
                    // The permission lines are copied into a plain list so the loop below avoids
                    // moving the current line of the COM collection for every check.
                    userPermission.SetCurrentLine(i);
                    string permissionId = userPermission.PermissionID;

                    if (!userPermissionIds.Contains(permissionId))
                    {
                        userPermissionIds.Add(permissionId);
                    }
                }

                //Goes through the new permissions to be assigned and only adds the new permission if it does not already exist
                foreach (var permissionId in permissionIdList.Where(permissionId => !userPermissionIds.Contains(permissionId)))
                {
                    //Add the current line data to the collection if the collection is not empty
                    if (userPermission.Count != 1 || (userPermission.Count == 1 && userPermission.PermissionID != string.Empty))
                    {
                        // A user with no permissions still has one empty line; it is filled
                        // directly instead of adding a second line, which would leave a blank
                        // entry.
                        userPermission.Add();
                    }

                    //Insert the new permission information
                    userPermission.PermissionID = permissionId;
                    userPermission.Permission = permission;
                }

                //Save the user's permissions
                if (user.Update() != 0)
                {
                    Log.WriteDefaultLogEntry(string.Format("Unable to set permissions for user: {0} ({1})", userInternalKey, GetLastError.ErrorNumberAndDescription), LogEntryType.Warning);
                    // A failed update does not stop the loop; the remaining users are still
                    // processed and one exception is raised at the end.
                    errorEncountered = true;
                }
            }

            //Cleanup the SAP COM object
            GC.Collect();

            if (errorEncountered)
            {
                // The message carries the last DI error, so when several users fail it describes
                // only the latest failure.
                throw new ApplicationException("Unable to set permission (" + GetLastError.ErrorNumberAndDescription + ")");
            }
        }

        #endregion
    }
}
