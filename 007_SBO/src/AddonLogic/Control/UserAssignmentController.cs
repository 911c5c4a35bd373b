/*
 * Manages which users hold a license for a product identifier, stored as rows in user table
 * BOY_SBO_LICASSN. GetUserAssignments lists users from OUSR, each with an Active flag, and caches
 * the list per product identifier. UpdateUserAssignments deletes all rows for the product, inserts
 * one row per assigned user, and then reloads that product's cache entry. Refresh() drops the
 * whole cache, while Refresh(id) reloads only an entry that is already cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using SBO.AddonLogic.Model;
using SBO.DI;

namespace SBO.AddonLogic.Control
{
    public static class UserAssignmentController
    {
        #region Properties
        /// <summary>
        /// Keyed by product identifier; null until first use and again after Refresh().
        /// </summary>
        private static Dictionary<string, UserAssignmentCollection> _cachedUserAssignments;

        #endregion

        #region Public CLR methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UserAssignmentCollection GetUserAssignments(string productIdentifier)
        {
            if (_cachedUserAssignments == null)
            {
                _cachedUserAssignments = new Dictionary<string, UserAssignmentCollection>();
            }

            // Each identifier is loaded once; later changes in the database are not seen until a
            // Refresh.
            if (!_cachedUserAssignments.ContainsKey(productIdentifier))
            {
                _cachedUserAssignments.Add(productIdentifier, GetFromDatabase(productIdentifier));
            }

            return _cachedUserAssignments[productIdentifier];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static UserAssignmentCollection GetFromDatabase(string productIdentifier)
        {
            var list = new UserAssignmentCollection();

            var sb = new StringBuilder();
            sb.AppendFormat(" SELECT");
            sb.AppendFormat(" T0.USER_CODE AS UserName,");
            // Active is Y when a license row exists for this user and product; the product
            // condition sits in the join, so users without a row still appear, with N.
            sb.AppendFormat(" CASE WHEN T1.Code IS NULL THEN 'N' ELSE 'Y' END AS Active");
            sb.AppendFormat(" FROM OUSR T0");
            sb.AppendFormat(" LEFT JOIN [@BOY_SBO_LICASSN] T1 ON T0.USER_CODE = T1.U_BOY_USR AND T1.U_BOY_ID = @ProductIdentifier");
            // Users in group 99 are listed only when they already hold an assignment for this
            // product.
            sb.AppendFormat(" WHERE T0.GROUPS <> 99 OR T1.Code IS NOT NULL");
            sb.AppendFormat(" ORDER BY T0.USER_CODE");
            
            var cmd = new B1RecordsetCommand(sb, QueryParsingOptions.Default);
            cmd.AddParameter("@ProductIdentifier", productIdentifier);

            var rs = cmd.Execute();
            while (!rs.EoF)
            {
                var userName = rs.GetValueAsString("Username");
                var active = rs.GetValueAsBoolean("Active");

                list.Add(new UserAssignment(userName, active));
        
                rs.MoveNext();
            }

            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateUserAssignments(string productIdentifier, UserAssignmentCollection userAssignments)
        {
            // All rows for this product are deleted before any insert, so the passed collection
            // replaces the stored assignment; a user whose insert then fails ends up unassigned.
            ResetAssignedUsers(productIdentifier);

            var ut = new B1UserTable("BOY_SBO_LICASSN");
            // Only entries with Assigned set produce rows; one user table object is reused, with
            // its fields overwritten for each row.
            foreach (var userAssignment in userAssignments.Where(userAssignment => userAssignment.Assigned))
            {
                ut["U_BOY_ID"].ValueAsString = productIdentifier;
                ut["U_BOY_USR"].ValueAsString = userAssignment.Username;

                // A failed insert shows a message box and the loop continues with the next user.
                if (!ut.AddWithAutoCode(true))
                {
                    UI.Notification.MessageBox(string.Format("Could not assign user: '{0}' a license to: '{1}' ({2}) - This is often an indication that there is something wrong in the SBO_SP_TransactionNotification", userAssignment.Username, productIdentifier, GetLastError.ErrorNumberAndDescription));
                }
            }

            // Reloads only if this identifier is already cached; otherwise the next
            // GetUserAssignments call reads it.
            Refresh(productIdentifier);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Refresh()
        {
            _cachedUserAssignments = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Refresh(string productIdentifier)
        {
            // With no cache yet there is nothing to refresh; the next read loads from the
            // database.
            if (_cachedUserAssignments == null)
            {
                return;
            }

            if (_cachedUserAssignments.ContainsKey(productIdentifier))
            {
                _cachedUserAssignments[productIdentifier] = GetFromDatabase(productIdentifier);
            }
        }
        #endregion

        #region Private CLR methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ResetAssignedUsers(string productIdentifer)
        {
            // Expands to a delete from [@BOY_SBO_LICASSN] of the rows whose U_BOY_ID equals the
            // parameter.
            var commandText = string.Format("DELETE [@{0}] WHERE U_{1} = @ProductIdentifier", "BOY_SBO_LICASSN", "BOY_ID");
            var cmd = new B1RecordsetCommand(commandText, QueryParsingOptions.Default);
            cmd.AddParameter("@ProductIdentifier", productIdentifer);
            cmd.Execute();

            System.GC.Collect();
        }
        #endregion
    }
}
