/*
 * Shows, for one e-mail address, every mailing list that holds it, with the member's status and
 * interest groups, and subscribes the address to another list picked in a combo. OpenForm checks
 * the configuration and the address, gets the form from DesignForm, writes the e-mail and card
 * code into two disabled edit texts and calls Load. The class keeps no instance state: Load and
 * Subscribe read the e-mail and card code back from those edit texts, so they must be written
 * before Load runs. A press on the subscribe button reaches Subscribe through EventItem, which
 * subscribes and then calls Load again to rebuild the grid and the combo.
 */
using System;
using System.Linq;
using B1MailChimp.Control;
using B1MailChimp.LRF;
using B1MailChimp.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace B1MailChimp.View
{
    /// <summary>
    /// Form that shows one contact person's membership on every list (status and interest groups)
    /// and subscribes the contact to a list chosen in its combo, with the mapped merge tags.
    /// </summary>
    public class PropertiesForm : ModuleFormAdapter
    {
        /// <summary>
        /// Names the XML form definition that DesignForm loads and saves, and is the type EventItem
        /// checks before handling a press.
        /// </summary>
        public const string FormType = "BOY_18_PROF";

        /// <summary>
        /// Item UIDs. Email and CardCode hold the form's only state between calls, so renaming them
        /// breaks the reads in Load and Subscribe.
        /// </summary>
        private struct Item
        {
            public const string Email = "BOY_01";
            public const string Lists = "BOY_02";
            public const string List = "BOY_03";
            public const string Subscribe = "BOY_04";
            public const string CardCode = "BOY_05";
        }

        /// <summary>
        /// One grid row per list membership. List and Groups take up to 254 characters and Status
        /// takes 50.
        /// </summary>
        private struct DataTable
        {
            public const string Uid = "BOY_DT1";

            public struct Column
            {
                public const string List = "List";
                public const string Status = "Status";
                public const string Groups = "Groups";
            }
        }

        public PropertiesForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            // The base handler runs first. Subscribe runs only for a press on the subscribe button
            // of a form of this type.
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Item.Subscribe))
            {
                Subscribe(eventForm);
            }
        }

        /// <summary>
        /// Opens the form for the e-mail; the second argument (contact id or name) is shown in the
        /// title. With no API key, or no e-mail, no form opens.
        /// </summary>
        public static void OpenForm(string email, string idOrName, string cardCode)
        {
            // Both checks come before any form is built and before the open count is raised, so a
            // failed check leaves no form and no count change.
            if (String.IsNullOrEmpty(ConfigurationController.GetConfiguration().ApiKey))
            {
                Notification.StatusbarError(Translation.InvalidConfigurationPleaseMakeSureTheAPIKeyIsCorrect);
                return;
            }
            if (String.IsNullOrEmpty(email))
            {
                Notification.StatusbarError(Translation.PleaseInputAEmailForTheContactPerson);
                return;
            }

            Module.PropertiesFormOpenCount++;
            Notification.StatusbarWarning(Translation.PleaseWaitWhileContactingMailChimp);

            // The form may come from the saved XML definition rather than be built. Email must be
            // set before Load, because Load reads it from the edit text.
            B1Form form = DesignForm();
            form.Title = Translation.PropertiesForSelectedContactPerson + ": " + idOrName;
            form.EditTexts[Item.Email].Value = email;
            form.EditTexts[Item.CardCode].Value = cardCode;
            Load(form);
            form.Update();

            Notification.StatusbarWarning(Translation.Ready);
        }

        /// <summary>
        /// One row for each list holding the e-mail; the combo offers the lists that do not.
        /// </summary>
        private static void Load(B1Form form)
        {
            string email = form.EditTexts[Item.Email].Value;
            var members = MemberInfoController.FindMemberByEmail(email);
            var lists = ListController.Lists();

            B1DataTable dt = form.DataTables[DataTable.Uid];
            // Clears the old rows before adding members.Count rows, so a reload after Subscribe
            // shows no rows left over from the earlier load.
            dt.InnerDataTable.Rows.Clear();
            dt.Rows.Add(members.Count);
            for (int i = 0; i < members.Count; i++)
            {
                MemberInfo member = members[i];
                // When no list has the member's list id, the row shows the id in place of a name.
                MailList list = lists.FirstOrDefault(l => l.Id == member.ListId);
                dt.SetValue(DataTable.Column.List, i, list == null ? member.ListId : list.Name);
                dt.SetValue(DataTable.Column.Status, i, member.Status);
                // Each group becomes "name: a, b" and groups are joined by "; ". For example,
                // Region with North and South plus Topic with News gives "Region: North, South;
                // Topic: News".
                dt.SetValue(DataTable.Column.Groups, i, string.Join("; ", member.Groups.Select(g => g.Name + ": " + string.Join(", ", g.Groups))));
            }

            B1ComboBox combo = form.ComboBoxes[Item.List];
            combo.ClearValidValues();
            // The combo offers only lists that no member entry refers to. With lists A, B and C
            // and a membership on B, it offers A and C.
            foreach (MailList list in lists.Where(l => members.All(m => m.ListId != l.Id)))
            {
                combo.AddValidValue(list.Id, list.Name);
            }
        }

        /// <summary>
        /// Subscribes the e-mail to the chosen list (no double opt-in, existing members updated),
        /// sending the merge tags mapped for the contact.
        /// </summary>
        private static void Subscribe(B1Form form)
        {
            // With nothing selected, the method stops before any contact or merge-tag lookup.
            string listId = form.ComboBoxes[Item.List].SelectedValue;
            if (String.IsNullOrEmpty(listId))
            {
                Notification.StatusbarError(Translation.PleaseSelectAListBeforeAdding);
                return;
            }

            string email = form.EditTexts[Item.Email].Value;
            // The contact code comes from the e-mail and card code, and the merge tags are the
            // ones mapped for that list and contact.
            int contactCode = ContactsController.GetContactCode(email, form.EditTexts[Item.CardCode].Value);
            var mergeVars = MergeTagsMapperController.GetMergeTagsForEmail(listId, contactCode);

            MemberController.MemberSubscibeAndUpdate(new MemberSubscribeAndUpdate(listId, email, mergeVars, "Html", false, true, false, false));
            // Reloading reads the memberships again, so the grid and the combo show them as they
            // stand after the subscribe call.
            Load(form);
            Notification.StatusbarSuccess(Translation.UpdatedMailchimpWithNewInfo);
        }

        private static B1Form DesignForm()
        {
            // GetFromXml returns null when no saved definition exists. Only then is the layout
            // below built and saved, so edits to it take effect only where no saved definition
            // exists.
            B1Form form = B1Form.GetFromXml(FormType);

            if (form == null)
            {
                form = new B1Form(Translation.PropertiesForSelectedContactPerson, FormType, BoFormBorderStyle.fbs_Fixed, 520, 300, true);

                B1StaticText emailText = form.StaticTexts.Add("BOY_S1", SboTranslation.Email, 80);
                B1EditText email = form.EditTexts.Add(Item.Email, SboTranslation.Email, 250);
                // These fields are read-only on screen; their values come only from OpenForm.
                email.Enabled = false;
                B1EditText cardCode = form.EditTexts.Add(Item.CardCode, SboTranslation.Code, 80);
                cardCode.Enabled = false;

                B1DataTable dt = form.DataTables.Add(DataTable.Uid);
                dt.Columns.Add(DataTable.Column.List, BoFieldsType.ft_AlphaNumeric, 254);
                dt.Columns.Add(DataTable.Column.Status, BoFieldsType.ft_AlphaNumeric, 50);
                dt.Columns.Add(DataTable.Column.Groups, BoFieldsType.ft_AlphaNumeric, 254);
                B1Grid grid = form.Grids.Add(Item.Lists, dt, 500, 180, BoMatrixSelect.ms_None);
                grid.Columns[DataTable.Column.List].TitleObject.Caption = Translation.SelectList;
                grid.Columns[DataTable.Column.Groups].TitleObject.Caption = Translation.SelectGroups;
                foreach (var column in grid.Columns)
                {
                    column.Editable = false;
                }

                B1ComboBox list = form.ComboBoxes.Add(Item.List, true, 250);
                B1Button subscribe = form.Buttons.Add(Item.Subscribe, Translation.AddSubscribers, 120);

                // Each item after the first is placed relative to one placed before it, so these
                // calls must keep their order.
                emailText.Move(5, 5);
                email.PlaceRightTo(emailText);
                cardCode.PlaceRightTo(email);
                grid.PlaceBelow(emailText);
                list.PlaceBelow(grid);
                subscribe.PlaceRightTo(list);

                form.AddSupportForHebrewLanguage();
                // Saved last, so the stored definition includes the Hebrew support added just
                // before.
                form.SaveToXML();
            }
            return form;
        }
    }
}
