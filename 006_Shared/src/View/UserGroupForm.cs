/*
 * Builds and handles the user-group form, where a group's code, name and user list are edited.
 * EventItem ignores events of other form types and sends OK to Save and Find to Find. The "..."
 * button opens the SelectUsers dialog, which fills the users field, and Import and Export open
 * ImportExportForm. Save parses the users field, checks each user against UserController's
 * lower-cased user list, builds a UserGroup with one line per user and hands it to
 * UserGroupController.Save. Find reads UserGroupController.GetUserGroups and writes the group's
 * users back joined by commas.
 */
using System.Linq;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using Shared.Control;
using Shared.LRF;
using Shared.Model;

namespace Shared.View
{
    /// <summary>
    /// The user-group form (BOY_SOLVABEX_USERGROUP): code, name and the users of a group, typed
    /// comma-separated or picked in the select-users dialog. OK adds the group or updates the one
    /// with that code; Find loads the group of the typed code; Import and Export open the XML
    /// import/export form.
    /// </summary>
    public class UserGroupForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_SOLVABEX_USERGROUP";

        private struct Item
        {
            public const string Code = "BOY_E1";
            public const string Name = "BOY_E2";
            public const string Users = "BOY_E3";
            public const string SelectUsers = "BOY_B0";
            public const string Find = "BOY_B1";
            public const string Export = "BOY_B2";
            public const string Import = "BOY_B3";
        }

        public UserGroupForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsItemPressed("1", EventState.Before))
            {
                // Save returns false on every path, so the client's own OK processing never runs
                // and the form stays open after a save.
                pVal.BubbleEvent = Save(eventForm);
            }
            else if (pVal.IsItemPressed(Item.Find))
            {
                Find(eventForm);
            }
            else if (pVal.IsItemPressed(Item.SelectUsers))
            {
                SelectUsers.OpenForm(eventForm, BoFormItemTypes.it_EDIT, Item.Users);
            }
            else if (pVal.IsItemPressed(Item.Export))
            {
                ImportExportForm.OpenForm(ImportExportForm.Panelevel.Export);
            }
            else if (pVal.IsItemPressed(Item.Import))
            {
                ImportExportForm.OpenForm(ImportExportForm.Panelevel.Import);
            }
        }

        private static bool Save(B1Form form)
        {
            string code = form.Items[Item.Code].ItemValue.Trim();
            if (code.Length == 0)
            {
                // A blank code stops the save with an error before any user is checked.
                Notification.StatusbarError(SboTranslation.Code + ": " + SboTranslation.NothingToCopyPleaseTryAgain);
                return false;
            }

            var userGroup = new UserGroup(code, form.Items[Item.Name].ItemValue.Trim());
            // The text is split on both ',' and ';', each part is trimmed and empty parts are
            // dropped. For example " ab; cd,,ef " gives ab, cd and ef. Duplicates are kept.
            var users = form.Items[Item.Users].ItemValue.Split(',', ';').Select(u => u.Trim()).Where(u => u.Length > 0).ToList();
            var known = UserController.GetAllUsersLowerCase();
            // The check ignores case: "AB" passes when the known list holds "ab", but the code is
            // saved as it was typed.
            var unknown = users.Where(u => !known.Contains(u.ToLowerInvariant())).ToList();
            if (unknown.Count > 0)
            {
                // One unknown user rejects the whole save, and the message lists every unknown
                // code.
                Notification.StatusbarError(string.Format(Translation.UnknownUsers, string.Join(", ", unknown)));
                return false;
            }

            // An empty user list is allowed and saves a group with no lines.
            userGroup.Lines.AddRange(users.Select(u => new UserGroupLine(u)));
            // Existence is read before saving only to choose between the add and update messages.
            bool exists = UserGroupController.Exists(code);
            UserGroupController.Save(userGroup);
            Notification.StatusbarSuccess(exists ? SboTranslation.UpdateComplete : SboTranslation.AddComplete);
            return false;
        }

        private static void Find(B1Form form)
        {
            UserGroup userGroup;
            // For an unknown code the name and users fields are left as they were.
            if (UserGroupController.GetUserGroups().TryGetValue(form.Items[Item.Code].ItemValue.Trim(), out userGroup))
            {
                form.Items[Item.Name].ItemValue = userGroup.Name;
                // Users are joined with ',' only, so a list typed with ';' comes back
                // comma-separated.
                form.Items[Item.Users].ItemValue = string.Join(",", userGroup.Lines.Select(l => l.UserCode));
            }
            else
            {
                Notification.StatusbarWarning(SboTranslation.NoMatchingRecordsFound);
            }
        }

        public static void OpenForm()
        {
            var form = new B1Form(Translation.Usergroups, FormType, BoFormBorderStyle.fbs_Fixed, 420, 200);
            var code = form.EditTexts.Add(Item.Code, SboTranslation.Code);
            var name = form.EditTexts.Add(Item.Name, SboTranslation.Name);
            var users = form.EditTexts.Add(Item.Users, Translation.Users, null, 200);
            code.Move(120, 5);
            name.PlaceBelow(code);
            users.PlaceBelow(name);
            var selectUsers = form.Buttons.Add(Item.SelectUsers, "...", 20, 14);
            // The button is placed right of the users field so the dialog can write its selection
            // into that field, whose ID is passed to SelectUsers.OpenForm.
            selectUsers.PlaceRightTo(users, 1);
            form.Buttons.AddOk("1", SboTranslation.Ok);
            form.Buttons.AddCancel();
            var find = form.Buttons.Add(Item.Find, SboTranslation.Find);
            find.PlaceRightTo(code);
            form.Buttons.AddBottomRight(Item.Import, Translation.Import);
            form.Buttons.AddBottomRight(Item.Export, Translation.Export);
            form.UnFreeze();
        }
    }
}
