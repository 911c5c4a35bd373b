/*
 * Registers the add-on's entries in the SAP Business One permission tree and grants full access on
 * them to users. A root entry is added first, then four child entries under it, each tied to a
 * form type. Add records an id only when AddUserPermission returns zero and default full access is
 * asked for. If any ids were recorded, every user except the one coded 'manager' and those with
 * GROUPS '99' gets full permission on them.
 */
using System.Collections.Generic;
using System.Linq;

using B1MailChimp.LRF;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.DataAccess;

namespace B1MailChimp.Control
{
    public abstract class PermissionTreeController
    {
        /// <summary>
        /// Shared static state: CreatePermissionTree resets it and Add fills it, so Add must run
        /// only after that reset.
        /// </summary>
        private static List<string> _permissionIdList;

        public static void CreatePermissionTree()
        {
            _permissionIdList = new List<string>();

            // The root goes first with an empty parent, because each child names it as parent.
            Add("BOY_B1MAILCHIMP", Translation.B1MailChimp, string.Empty, true);

            Add("BOY_B1MAILCHIMP_ASF", Translation.AddSubscribers, "BOY_B1MAILCHIMP", true, "BOY_18_ADDSUB");

            Add("BOY_B1MAILCHIMP_CF", Translation.Configuration, "BOY_B1MAILCHIMP", true, "BOY_18_CONF");

            Add("BOY_B1MAILCHIMP_PF", SBO.AddonLogic.LRF.SboTranslation.Properties, "BOY_B1MAILCHIMP", true, "BOY_18_PROF");

            Add("BOY_B1MAILCHIMP_RF", Translation.Reports, "BOY_B1MAILCHIMP", true, "BOY_18_REPORT");
            
            // Skipped when no Add returned zero, so then no user query or permission call is made.
            if (_permissionIdList.Count > 0)
            {
                var usersToApplyRightsTo = new List<int>();
                IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT INTERNAL_K FROM OUSR WHERE USER_CODE != 'manager' AND GROUPS != '99'");
                try
                {
                    usersToApplyRightsTo.AddRange(reader.Rows.Select(row => row.GetValueAsInteger("INTERNAL_K")));
                }
                finally
                {
                    // Closed in finally, so the reader is released even if a row fails to convert.
                    reader.Close();
                }

                B1PermissionTree.SetPermissionsForUsers(usersToApplyRightsTo, _permissionIdList, SAPbobsCOM.BoPermission.boper_Full);
            }
        }

        private static void Add(string permissionId, string name, string parent, bool defaultFullAccess, params string[] formTypes)
        {
            // A non-zero result leaves the id unrecorded, so no rights are granted on that entry.
            int result = B1PermissionTree.AddUserPermission(permissionId, name, parent, formTypes);
            if (result == 0)
            {
                if (defaultFullAccess)
                    _permissionIdList.Add(permissionId);
            }
        }
    }
}
