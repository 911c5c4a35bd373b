/*
 * Builds and drives a SAP Business One report form that lists contacts found as hard-bounced or
 * unsubscribed in MailChimp lists. A menu event picks the report type and calls OpenForm, which
 * checks for an API key and creates or reloads the form. OpenForm then clears the form's data
 * table, fills it through LoadBounce or LoadUnsubscribed, and lets FormatGrid set captions, links
 * and visibility. Both loaders match SAP contacts by email against list members, set a 'Y' user
 * field on the matched rows in OCPR, and then fill the table. Pressing a linked button on the
 * company or name column opens the business partner or PropertiesForm for the clicked row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using B1MailChimp.Control;
using B1MailChimp.LRF;
using B1MailChimp.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.DataAccess;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace B1MailChimp.View
{
    public class ReportForm : ModuleFormAdapter
    {
        /// <summary>
        /// This form type is used to load the saved layout in DesignForm and to pick out this
        /// form's item events in EventItem.
        /// </summary>
        public const string FormType = "BOY_18_REPORT";

        private struct Grid
        {
            public const string Report = "BOY_18_02";
        }

        private struct DataTable
        {
            public const string Uid = "BOY_18_01";

            /// <summary>
            /// These column ids are the SQL aliases in LoadBounce and the column names added in
            /// LoadUnsubscribed, so FormatGrid finds the same columns in both reports.
            /// </summary>
            public struct Column
            {
                public const string Company = "BOY_18_01a";
                public const string Name = "BOY_18_01b";
                public const string Email = "BOY_18_01c";
                public const string Text = "BOY_18_01d";
                public const string CardCode = "BOY_18_01e";
            }
        }

        /// <summary>
        /// Bounce is 1, so Unsubscribed is 2; OpenForm and FormatGrid throw
        /// ArgumentOutOfRangeException for any other value.
        /// </summary>
        public enum ReportType
        {
            Bounce = 1,
            Unsubscribed
        }

        public ReportForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            // Events from other form types go no further than the base handler.
            if (pVal.FormTypeEx == FormType)
            {
                // ReSharper disable once ConvertIfStatementToSwitchStatement
                if (pVal.IsColumnLinkedButtonPressed(Grid.Report, DataTable.Column.Company))
                {
                    ActivateCompanyLinkedButton(pVal, eventForm);
                    return;
                }
                // ReSharper disable once InvertIf
                if (pVal.IsColumnLinkedButtonPressed(Grid.Report, DataTable.Column.Name))
                {
                    ActivateEmailLinkedButton(pVal, eventForm);
                    return;
                }
            }
        }

        private static void ActivateEmailLinkedButton(B1ItemEvent pVal, B1Form eventForm)
        {
            // The grid columns are made sortable in FormatGrid, so the event row is passed through
            // GetDataTableRowIndex before any value is read from the data table.
            B1Grid B1Grid = eventForm.Grids[Grid.Report];

            int row = B1Grid.GetDataTableRowIndex(pVal.Row);

            string cardCode = B1Grid.DataTable.GetValueAsString(DataTable.Column.CardCode, row);
            string contactEmail = B1Grid.DataTable.GetValueAsString(DataTable.Column.Email, row);
            string name = B1Grid.DataTable.GetValueAsString(DataTable.Column.Name, row);

            // The name column opens PropertiesForm with the row's email, name and card code
            // instead of a standard linked object.
            PropertiesForm.OpenForm(contactEmail, name, cardCode);

            // Setting BubbleEvent to false stops the default linked-button handling after the
            // custom form has opened.
            pVal.BubbleEvent = false;
        }

        private static void ActivateCompanyLinkedButton(B1ItemEvent pVal, B1Form eventForm)
        {
            B1Grid B1Grid = eventForm.Grids[Grid.Report];

            int row = B1Grid.GetDataTableRowIndex(pVal.Row);

            string cardCode = B1Grid.DataTable.GetValueAsString(DataTable.Column.CardCode, row);

            // Opens the row's business partner through the form's universal link button, with
            // object type "2" and the row's card code.
            eventForm.ActivateUniversalLinkButton("2", cardCode);

            pVal.BubbleEvent = false;
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);

            switch (pVal.MenuUID)
            {
                case "BOY_18_BOUNCR":
                    // Menu events arrive once before and once after the action, so acting only
                    // before it builds one report per click.
                    if (pVal.BeforeAction)
                    {
                        OpenForm(ReportType.Bounce);
                    }
                    break;
                case "BOY_18_UNSUBR":
                    if (pVal.BeforeAction)
                    {
                        OpenForm(ReportType.Unsubscribed);
                    }
                    break;
            }
        }

        public void OpenForm(ReportType reportType)
        {
            // An empty or null API key stops here with a status bar error; no form is built and
            // the open count stays the same.
            if (String.IsNullOrEmpty(ConfigurationController.GetConfiguration().ApiKey))
            {
                Notification.StatusbarError(Translation.InvalidConfigurationPleaseMakeSureTheAPIKeyIsCorrect);
                return;
            }

            // The counter goes up before the form is built, so it also counts opens whose loading
            // later throws.
            Module.ReportFormOpenCount++;

            // DesignForm loads the saved XML layout when one exists, so on later opens the data
            // table and grid are already there.
            B1Form form = DesignForm();

            try
            {
                // Freezing holds back redraws while the table and grid change; the finally block
                // unfreezes even if a loader or the default case throws.
                form.Freeze();

                Notification.StatusbarWarning(Translation.PleaseWaitWhileGeneratingReport);

                B1DataTable dt = form.DataTables[DataTable.Uid];

                // The table is emptied before a loader adds its own columns or runs its query.
                dt.Clear();

                switch (reportType)
                {
                    case ReportType.Bounce:
                        LoadBounce(dt, form);
                        break;
                    case ReportType.Unsubscribed:
                        LoadUnsubscribed(form, dt);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("reportType");
                }

                // Formatting runs after loading because it looks up grid columns by the ids that
                // the loader created.
                FormatGrid(form, reportType);

                Notification.StatusbarWarning(Translation.Ready);
            }
            finally
            {
                form.UnFreeze();
            }
        }

        private static void LoadUnsubscribed(B1Form f, B1DataTable dt)
        {
            Notification.StatusbarWarning(Translation.CollectingDataFromMailChimp);
            
            // This sequence is enumerated again in both loops below, once for each member lookup.
            IEnumerable<SapContact> sapContacts = ContactsController.GetSapContacts(false, string.Empty);

            List<ListMember> members = new List<ListMember>();

            // A contact is reported only if some list holds it among unsubscribed members and no
            // list holds it among subscribed members. For example, if it is unsubscribed in list A
            // and subscribed in list B, it is skipped.
            foreach (SapContact sapContact in sapContacts.Where(x => !x.Exluded)) //Get Un subscribed contacts from MC and only the ones who's not subscribed in any list
            {
                List<string> unsubsribedFoundInLists = MemberInfoController.FindListByEmail(sapContact.Email); //get the list id by mail from MemberInfo

                ListMember unsubscibedListMember = null;
                ListMember subscibedListMember = null;

                foreach (string unSubList in unsubsribedFoundInLists)
                {
                    List<ListMember> unSubscribedMembers = MemberController.MembersUnSubscribed(unSubList);
                    ListMember current = unSubscribedMembers.FirstOrDefault(x => x.Email.ToUpperInvariant() == sapContact.Email.ToUpperInvariant());
                    if (current != null)
                    {
                        unsubscibedListMember = current;
                    }

                    List<ListMember> subscribedMembers = MemberController.MembersSubscribed(unSubList);

                    ListMember subscribed = subscribedMembers.FirstOrDefault(x => x.Email.ToUpperInvariant() == sapContact.Email.ToUpperInvariant());

                    if (subscribed != null)
                    {
                        subscibedListMember = subscribed;
                    }
                }

                if (unsubscibedListMember != null && subscibedListMember == null) //if the unsubscirbed is not null and the subscribed is null add to the list
                {
                    members.Add(unsubscibedListMember);
                }
            }

            Notification.StatusbarWarning(Translation.UpdatingSAPStatus);

            foreach (ListMember listMember in members)
            {
                // Only the first SAP contact with a matching email is flagged, and this lookup
                // does not skip excluded contacts.
                SapContact sapContact = sapContacts.FirstOrDefault(s => s.Email.ToUpperInvariant() == listMember.Email.ToUpperInvariant());
                if (sapContact != null)
                {
                    // Sets the unsubscribe user field to 'Y' on the OCPR row whose contact code
                    // matches.
                    DataLayer.ExecuteCommand(String.Format("UPDATE {0} SET U_{1} = 'Y' WHERE CntctCode = {2} ", "OCPR", "BOY_18_UNSUB", sapContact.CntctCode));
                }
            }

            // The unsubscribe report builds its columns in code instead of by query, each one
            // alphanumeric with length 250.
            dt.Columns.Add(DataTable.Column.Company, BoFieldsType.ft_AlphaNumeric, 250);
            dt.Columns.Add(DataTable.Column.Name, BoFieldsType.ft_AlphaNumeric, 250);
            dt.Columns.Add(DataTable.Column.Email, BoFieldsType.ft_AlphaNumeric, 250);
            dt.Columns.Add(DataTable.Column.Text, BoFieldsType.ft_AlphaNumeric, 250);
            dt.Columns.Add(DataTable.Column.CardCode, BoFieldsType.ft_AlphaNumeric, 250);

            // One row per member is added in a single call, and the values are then set by index.
            dt.Rows.Add(members.Count);

            for (int i = 0; i < members.Count; i++)
            {
                // Each member came from a non-excluded contact with the same email, so a match is
                // found. If two non-excluded contacts share an email, both add a member and both
                // rows show the first contact.
                var sC = sapContacts.FirstOrDefault(s => s.Email.ToUpperInvariant() == members[i].Email.ToUpperInvariant() && !s.Exluded);
                dt.SetValue(DataTable.Column.Company, i, sC.CardName);
                dt.SetValue(DataTable.Column.Name, i, sC.Name);
                dt.SetValue(DataTable.Column.Email, i, sC.Email);
                // Reason prints as its enum name, so a spam reason with text "x" gives "Spam x".
                dt.SetValue(DataTable.Column.Text, i, members[i].Reason + " " + members[i].ReasonText);
                dt.SetValue(DataTable.Column.CardCode, i, sC.CardCode);
            }

            f.Title = Translation.UnsubscribeReport;
        }

        private static void LoadBounce(B1DataTable dt, B1Form f)
        {
            Notification.StatusbarWarning(Translation.CollectingDataFromMailChimp);

            IEnumerable<SapContact> sapContacts = ContactsController.GetSapContacts(false, string.Empty);

            List<ListMember> hardBounceMembers = new List<ListMember>();

            foreach (SapContact sapContact in sapContacts.Where(x => !x.Exluded)) //Get Hard Bounced contacts from MC
            {
                List<string> bouncedFoundInLists = MemberInfoController.FindListByEmail(sapContact.Email);
                
                ListMember bouncedMember = null;
                
                foreach (string bouncedList in bouncedFoundInLists)
                {
                    // The ?? keeps the last list that matched. If list A matches and B does not,
                    // A's member stays; if both match, B's member replaces it.
                    bouncedMember = MemberController.MembersHardBounce(bouncedList).FirstOrDefault(x => x.Email.ToUpperInvariant() == sapContact.Email.ToUpperInvariant()) ?? bouncedMember;
                }

                if (bouncedMember != null)
                {
                    hardBounceMembers.Add(bouncedMember);
                }
            }

            Notification.StatusbarWarning(Translation.UpdatingSAPStatus);

            foreach (ListMember bounce in hardBounceMembers)
            {
                // As in the unsubscribe report, only the first contact with the matching email is
                // updated, whether or not it is excluded.
                SapContact sapContact = sapContacts.FirstOrDefault(s => s.Email.ToUpperInvariant() == bounce.Email.ToUpperInvariant());
                if (sapContact != null)
                {
                    DataLayer.ExecuteCommand(String.Format("UPDATE {0} SET U_{1} = 'Y' WHERE CntctCode = {2} ", "OCPR", "BOY_18_BOUNCE", sapContact.CntctCode));
                }
            }

            // Rows come from SQL over every contact whose bounce field is 'Y' and whose exclude
            // field is 'N'. Contacts flagged in earlier runs therefore still appear here, unlike
            // in the unsubscribe report, which lists only this run's matches.
            StringBuilder query = new StringBuilder();

            query.AppendFormat("SELECT ");
            query.AppendFormat("T1.CardName AS {0}, ", DataTable.Column.Company);
            query.AppendFormat("T0.Name AS {0}, ", DataTable.Column.Name);
            query.AppendFormat("T0.E_MailL as {0}, ", DataTable.Column.Email);
            // The Text column carries the bounce flag itself, which FormatGrid then hides for this
            // report.
            query.AppendFormat("T0.U_BOY_18_BOUNCE AS {0}, ", DataTable.Column.Text);
            query.AppendFormat("T1.CardCode AS {0} ", DataTable.Column.CardCode);
            query.AppendFormat("FROM {0} T0 JOIN {1} T1 ON T0.CardCode = T1.CardCode WHERE T0.U_{2} = 'Y' AND T0.U_{3} = 'N'", "OCPR", "OCRD", "BOY_18_BOUNCE", "BOY_18_Exclude");

            dt.ExecuteQuery(query.ToString());

            f.Title = Translation.BounceReport;
        }

        private static B1Form DesignForm()
        {
            // When no saved layout is found, the form is built here and saved, so later opens load
            // it from XML.
            B1Form form = B1Form.GetFromXml(FormType);

            if (form == null)
            {
                // A fixed-border form of 680 by 570, holding a 650 by 500 grid placed at 5,5.
                form = new B1Form(string.Empty, FormType, BoFormBorderStyle.fbs_Fixed, 680, 570, true);
                
                form.AddUniversalLinkButton();


                B1DataTable dataTable = form.DataTables.Add(DataTable.Uid);
                form.Grids.Add(Grid.Report, dataTable, 650, 500, BoMatrixSelect.ms_None).Move(5, 5);

                form.AddSupportForHebrewLanguage();

                form.SaveToXML();
            }
            return form;
        }

        private static void FormatGrid(B1Form form, ReportType reportType)
        {
            try
            {
                // This freeze is nested inside OpenForm's frozen section, and its own finally
                // block unfreezes it again.
                form.Freeze();
                B1Grid B1Grid = form.Grids[Grid.Report];
                switch (reportType)
                {
                    case ReportType.Bounce:
                        {
                            // Bounce rows hold only the 'Y' flag in Text, so the column is hidden.
                            B1GridColumnEditText colText = B1Grid.EditTextColumns[DataTable.Column.Text];
                            colText.Visible = false;
                            colText.Editable = false;
                            colText.TitleObject.Sortable = true;
                        }
                        break;
                    case ReportType.Unsubscribed:
                        {
                            B1GridColumnEditText colText = B1Grid.EditTextColumns[DataTable.Column.Text];
                            colText.TitleObject.Caption = Translation.Reason;
                            colText.Editable = false;
                            colText.TitleObject.Sortable = true;
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("reportType");
                }

                B1GridColumnEditText colCompany = B1Grid.EditTextColumns[DataTable.Column.Company];
                colCompany.TitleObject.Caption = Translation.Company;
                // The company and name columns both get linked object type "143", whose
                // linked-button presses EventItem catches to open the partner or PropertiesForm.
                colCompany.LinkedObjectType = "143";
                colCompany.TitleObject.Sortable = true;
                colCompany.Editable = false;

                B1GridColumnEditText colName = B1Grid.EditTextColumns[DataTable.Column.Name];
                colName.TitleObject.Caption = SboTranslation.Name;
                colName.LinkedObjectType = "143";
                colName.TitleObject.Sortable = true;
                colName.Editable = false;

                B1GridColumnEditText colEmail = B1Grid.EditTextColumns[DataTable.Column.Email];
                colEmail.TitleObject.Caption = SboTranslation.Email;
                colEmail.TitleObject.Sortable = true;
                colEmail.Editable = false;

                // CardCode stays in the table for the link handlers but is hidden from view.
                B1Grid.EditTextColumns[DataTable.Column.CardCode].Visible = false;

                // Column widths are fitted after all the caption and visibility changes above.
                B1Grid.AutoResizeColumns();
            }
            finally
            {
                form.UnFreeze();
            }
        }
    }
}
