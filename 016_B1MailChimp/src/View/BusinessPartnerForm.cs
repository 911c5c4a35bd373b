/*
 * Adds a MailChimp button combo to the business partner form (type "134") and handles what the
 * user picks from it and any edits to the contact matrix's unsubscribe column. DesignForm places
 * the combo when the form loads. A pick is routed through HandleMailChimpSelection to a resync of
 * the single contact row, a properties form or a statistics form. A change to U_BOY_18_UNSUB goes
 * through AlertForUnsub, which can cancel the change with BubbleEvent or unsubscribe the email
 * from every list it belongs to. Two static flags shared by every instance of this form let the
 * sync write to the matrix without triggering those checks.
 */
using B1MailChimp.Control;
using B1MailChimp.LRF;
using B1MailChimp.Model;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using System.Collections.Generic;
using System.Linq;
using CookComputing.XmlRpc;

namespace B1MailChimp.View
{
    public class BusinessPartnerForm : ModuleFormAdapter
    {
        /// <summary>
        /// Item UIDs of buttons on the business partner form; FormDataLoad enables the Properties
        /// one after each successful data load.
        /// </summary>
        private struct Button
        {
            public const string Properties = "BOY_04_1";
            public const string Refresh = "BOY_04_3";
            public const string Statistics = "BOY_04_5";
        }

        /// <summary>
        /// UID of the button combo that DesignForm adds, plus the values of its entries. These
        /// values are both the keys passed to SetValidValues and the cases HandleMailChimpSelection
        /// switches on, so they must stay in step.
        /// </summary>
        private struct ComboButton
        {
            public const string MailChimp = "BOY_04_6";

            public struct Items
            {
                public const string Refresh = "BOY_04_8";
                public const string Properties = "BOY_04_7";
                public const string Statistics = "BOY_04_9";
            }
        }

        /// <summary>
        /// UID of the contact matrix and the column UIDs read from it; every read in this class
        /// uses row 1.
        /// </summary>
        private struct Matrix
        {
            public const string SelectedContact = "107";

            public struct ColumnSelected
            {
                public const string Email = "8";
                public const string ContactId = "1";
            }
        }

        /// <summary>
        /// Normally true; SetUnsubStatus clears it only while it writes the unsubscribe column,
        /// which turns off the refusal to re-subscribe in AlertForUnsub.
        /// </summary>
        private static bool _validateUnsubscribe = true;
        /// <summary>
        /// Normally true; SyncSelectedContact clears it for the length of its try block, so matrix
        /// writes made during a sync don't open the unsubscribe prompt, and its finally block
        /// restores it.
        /// </summary>
        private static bool _promptForUnsubChange = true;

        public BusinessPartnerForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// The base handler runs first, then only form type "134" is handled. The branches exclude
        /// each other: load builds the UI, a Before-phase combo change that actually altered the
        /// unsubscribe column goes to AlertForUnsub, and a click on the MailChimp combo outside
        /// Find mode runs the chosen action.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            if (pVal.FormTypeEx == "134")
            {
                if (pVal.IsFormLoading())
                {
                    DesignForm(eventForm);
                }
                else if (pVal.IsComboSelect(Matrix.SelectedContact, "U_BOY_18_UNSUB", EventState.Before) && pVal.ItemChanged)
                {
                    if (_promptForUnsubChange)
                    {
                        AlertForUnsub(pVal, eventForm);
                    }
                }
                else if (pVal.IsClick(ComboButton.MailChimp) && !pVal.IsFormModeFind)
                {
                    HandleMailChimpSelection(eventForm, pVal);
                }
            }
        }

        /// <summary>
        /// Dispatches on the combo's selected value, and an empty value is treated like Properties.
        /// Properties opens only in OK or View mode, because the matrix must show saved data; any
        /// other mode gets a warning.
        /// </summary>
        private static void HandleMailChimpSelection(B1Form eventForm, B1ItemEvent pVal)
        {
            switch (eventForm.ButtonComboboxes[ComboButton.MailChimp].SelectedValue)
            {
                case ComboButton.Items.Refresh:
                    SyncSelectedContact(eventForm);
                    break;

                case "":
                case ComboButton.Items.Properties:
                    if (pVal.IsFormModeOK || pVal.FormMode == SAPbouiCOM.BoFormMode.fm_VIEW_MODE)
                    {
                        ShowProperties(eventForm);
                    }
                    else
                    {
                        Notification.StatusbarWarning(Translation.PropertiesWindowIsOnlyAvailableInOkMode);
                    }
                    break;

                case ComboButton.Items.Statistics:
                    ShowStatistics(eventForm);
                    break;
            }
        }

        /// <summary>
        /// Runs in the Before phase, so setting BubbleEvent to false cancels the user's change to
        /// the unsubscribe column. It does nothing when no API is configured, when row 1 has no
        /// email, or when the matrix has anything other than exactly one row.
        /// </summary>
        private static void AlertForUnsub(B1ItemEvent pVal, B1Form eventForm)
        {
            if (ConfigurationController.GetConfiguration().Api == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(eventForm.Matrixes[Matrix.SelectedContact].Columns[Matrix.ColumnSelected.Email].GetValueAsString(1)))
            {
                var matrix = eventForm.Matrixes[Matrix.SelectedContact];
                if(matrix.RowCount == 1)
                {
                    var checkBox = matrix.Columns["U_BOY_18_UNSUB"];
                    var email = matrix.Columns[Matrix.ColumnSelected.Email].GetValueAsString(1);
                    var cardCode = eventForm.EditTexts["5"].ValueAsString;

                    // An excluded contact may not have its unsubscribe state changed at all, so
                    // the change is rejected.
                    if (ContactsController.IsMemberExcluded(email, cardCode))
                    {
                        Notification.StatusbarError(Translation.ContactPersonHasBeenExcluded);
                        pVal.BubbleEvent = false;
                        return;
                    }

                    // The data source still holds the pre-change value here. False means the user
                    // is switching to unsubscribed, and true means they are trying to undo an
                    // unsubscribe.
                    if (!checkBox.GetDataSourceValueAsBoolean())
                    {
                        if (Notification.Prompt(Translation.AreYouSureYouWantToUnsubscribeTheSelectedContactPerson))
                        {
                            Notification.StatusbarWarning(Translation.UpdatingMailchimpWithNewInfoPleaseWait);

                            // Unsubscribes the email from every list FindMemberByEmail returns. If
                            // there are none, only an error is shown, and BubbleEvent is left
                            // untouched.
                            var listById = MemberInfoController.FindMemberByEmail(email);
                            if(listById.Count > 0)
                            {
                                foreach (var memberInfo in listById)
                                {
                                    MemberController.MemberUnsubscribe(memberInfo.Email, memberInfo.ListId);
                                }
                            }
                            else
                            {
                                Notification.StatusbarError(Translation.MemberIsNotPartOfAnyListAndCannotBeUnsubscribed);
                                return;
                            }
                        }
                        else
                        {
                            pVal.BubbleEvent = false;
                        }
                    }
                    else if (_validateUnsubscribe)
                    {
                        Notification.StatusbarWarning(Translation.YouCannotReubscribeAContactPersonHeOrSheWillHaveToDoItManually);
                        pVal.BubbleEvent = false;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the single contact row from MailChimp. It needs an API key, OK mode, exactly
        /// one matrix row, a contact that is not excluded and a non-empty email; each failed guard
        /// ends it, mostly with a status bar message.
        /// </summary>
        private static void SyncSelectedContact(B1Form eventForm)
        {
            if (string.IsNullOrEmpty(ConfigurationController.GetConfiguration().ApiKey))
            {
                Notification.StatusbarError(Translation.InvalidConfigurationPleaseMakeSureTheAPIKeyIsCorrect);
                return;
            }

            if (eventForm.Mode != SAPbouiCOM.BoFormMode.fm_OK_MODE)
            {
                Notification.StatusbarWarning(Translation.OnlyAvaliableInOkMode);
                return;
            }

            Notification.StatusbarWarning(Translation.PleaseWaitWhileContactingMailChimp);
            var selectedContact = eventForm.Matrixes[Matrix.SelectedContact];
            if (selectedContact.RowCount == 1)
            {
                var cardCode = eventForm.EditTexts["5"].ValueAsString;
                var email = selectedContact.Columns[Matrix.ColumnSelected.Email].GetValueAsString(1);

                if (ContactsController.IsMemberExcluded(email, cardCode))
                {
                    Notification.StatusbarError(Translation.ContactPersonHasBeenExcluded);
                    return;
                }

                if (!string.IsNullOrEmpty(email))
                {
                    try
                    {
                        // Cleared before any matrix write below, so SetUnsubStatus/SetBounceStatus
                        // don't trigger the unsubscribe prompt; the finally block restores it even
                        // if a MailChimp call throws.
                        _promptForUnsubChange = false;

                        var memberListsFound = MemberInfoController.FindMemberByEmail(email);
                        if (memberListsFound.Count > 0)
                        {
                            bool isBounce = IsBounce(memberListsFound);

                            bool unsubscribed = false;
                            bool hasSubscribed = false;
                            bool wasOnlyUnSubscribed = false;
                            // For each list holding the email, checks whether it is among that
                            // list's unsubscribed and subscribed members, comparing
                            // case-insensitively through ToUpperInvariant.
                            foreach (var memberInfo in memberListsFound)
                            {
                                var unsubscribedMembers = MemberController.MembersUnSubscribed(memberInfo.ListId).Where(x => x.Email.ToUpperInvariant() == memberInfo.Email.ToUpperInvariant());

                                
                                if (unsubscribedMembers.Any())
                                {
                                    unsubscribed = true;
                                }

                                var subscribedMembers = MemberController.MembersSubscribed(memberInfo.ListId).Where(x => x.Email.ToUpperInvariant() == memberInfo.Email.ToUpperInvariant());
                                if(subscribedMembers.Any())
                                {
                                    hasSubscribed = true;
                                }
                            }

                            // The column is set to "Y" only when the email is unsubscribed
                            // somewhere and subscribed nowhere. For example, unsubscribed from
                            // list A but subscribed on list B gives "N", yet the merge-tag update
                            // below is still skipped because unsubscribed is true.
                            if(unsubscribed && hasSubscribed == false)
                            {
                                wasOnlyUnSubscribed = true;
                            }

                            SetBounceStatus(selectedContact, isBounce);
                            SetUnsubStatus(wasOnlyUnSubscribed, selectedContact);

                            // Merge tags are pushed to MailChimp only when the email is
                            // unsubscribed from none of its lists; otherwise a warning explains
                            // why nothing was sent.
                            var contactId = ContactsController.GetContactCode(email, cardCode);
                            if(!unsubscribed)
                            {
                                UpdateContactPersonInMailchimp(contactId, email, memberListsFound);

                                Notification.StatusbarSuccess(Translation.RefreshCompleted);
                            }
                            else
                            {
                                Notification.StatusbarWarning(Translation.CouldNotUpdateInfoAsEmailIsUnsubscribed);
                            }
                        }
                        else
                        {
                            Notification.StatusbarError(Translation.CouldNotUpdateTheContactPersonAsTheEmailDoesNotExistInMailChimp);
                        }
                    }
                    finally
                    {
                        _promptForUnsubChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sends one merge-tag update per list, building the tags from that list's mapping and the
        /// contact code. An XML-RPC fault shows its text and code and the loop moves on to the next
        /// list; any other exception propagates to the caller.
        /// </summary>
        private static void UpdateContactPersonInMailchimp(int contactCode, string email, IEnumerable<MemberInfo> member)
        {
            foreach (var memberInfo in member)
            {
                var mergeTags = MergeTagsMapperController.GetMergeTagsForEmail(memberInfo.ListId, contactCode);

                var memberSubscribe = new MemberSubscribeAndUpdate(memberInfo.ListId, email, mergeTags, "Html", false, true, true, false);
                try
                {
                    MemberController.MemberUpdate(memberSubscribe);
                    Notification.StatusbarSuccess(Translation.UpdatedMailchimpWithNewInfo);
                }
                catch (XmlRpcFaultException exc)
                {
                    Notification.StatusbarError(string.Format("{0} - Code: {1}", exc.FaultString, exc.FaultCode));
                }
            }
        }

        /// <summary>
        /// Writes "Y" or "N" into row 1 of the unsubscribe column with _validateUnsubscribe
        /// lowered, so AlertForUnsub's refusal to re-subscribe is turned off during the write.
        /// </summary>
        private static void SetUnsubStatus(bool unsub, B1Matrix selectedContact)
        {
            _validateUnsubscribe = false;
            selectedContact.Columns["U_BOY_18_UNSUB"].SetValue(1, (unsub ? "Y" : "N"));
            _validateUnsubscribe = true;
        }

        /// <summary>
        /// Writes "Y" or "N" into row 1 of the bounce column.
        /// </summary>
        private static void SetBounceStatus(B1Matrix selectedContact, bool bounce)
        {
            selectedContact.Columns["U_BOY_18_BOUNCE"].SetValue(1, (bounce ? "Y" : "N"));
        }

        /// <summary>
        /// Returns true once any list reports the email as bounced; after that, later lists are not
        /// queried. An empty sequence gives false.
        /// </summary>
        private static bool IsBounce(IEnumerable<MemberInfo> member)
        {
            bool isBounce = false;
            foreach (var memberInfo in member)
            {
                if (!isBounce)
                {
                    isBounce = MemberInfoController.IsBounce(memberInfo.ListId, memberInfo.Email);
                }
            }

            return isBounce;
        }

        /// <summary>
        /// Opens the properties form for the only contact row, passing its email, contact id and
        /// the card code from edit text "5". An excluded contact or an empty email gets an error,
        /// and more than one row does nothing.
        /// </summary>
        private static void ShowProperties(B1Form eventForm)
        {
            var matrix = eventForm.Matrixes[Matrix.SelectedContact];

            if (matrix.RowCount == 1)
            {
                var cardCode = eventForm.EditTexts["5"].ValueAsString;
                var id = matrix.Columns[Matrix.ColumnSelected.ContactId].GetValueAsString(1);
                var email = matrix.Columns[Matrix.ColumnSelected.Email].GetValueAsString(1);

                if (ContactsController.IsMemberExcluded(email, cardCode))
                {
                    SBO.UI.Notification.StatusbarError(Translation.ContactPersonHasBeenExcluded);
                    return;
                }

                if (!string.IsNullOrEmpty(email))
                {
                    PropertiesForm.OpenForm(email, id, cardCode);
                }
                else
                {
                    SBO.UI.Notification.StatusbarError(Translation.PleaseInputAEmailForTheContactPerson);
                }
            }
        }

        /// <summary>
        /// Opens the statistics form for the business partner, using the card code (edit text "5")
        /// and card name (edit text "7"); unlike the other actions it checks neither mode nor
        /// matrix rows.
        /// </summary>
        private static void ShowStatistics(B1Form eventForm)
        {
            var cardCode = eventForm.EditTexts["5"].ValueAsString;
            var cardName = eventForm.EditTexts["7"].ValueAsString;
            MailChimpStatisticsForm.OpenForm(cardCode, cardName);
        }

        /// <summary>
        /// Maps each combo value to its translated description, which is shown because ExpandType
        /// is set to value-description.
        /// </summary>
        private static Dictionary<string, string> MailChimpOptionsAsValidValues()
        {
            return new Dictionary<string, string>
                {
                    { ComboButton.Items.Refresh, Translation.SynchronizeSelectedContact },
                    { ComboButton.Items.Properties, Translation.PropertiesForSelectedContactPerson },
                    { ComboButton.Items.Statistics, Translation.Statistics }
                };
        }

        /// <summary>
        /// The form is frozen while the combo is added and placed, and the finally block unfreezes
        /// it even if that fails. AffectsFormMode is false so that choosing an entry does not
        /// switch the form into Update mode.
        /// </summary>
        private static void DesignForm(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                var mailChimpButton = eventForm.ButtonComboboxes.AddToPane(
                    3,
                    ComboButton.MailChimp,
                    Translation.MailChimpOptions,
                    true,
                    272,
                    19);

                mailChimpButton.SetValidValues(MailChimpOptionsAsValidValues());
                mailChimpButton.ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;
                mailChimpButton.AffectsFormMode = false;

                mailChimpButton.PlaceBelow("115", 5);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        #region EventFormData

        /// <summary>
        /// Acts only after a successful data load on form type "134".
        /// </summary>
        public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            base.EventFormData(pVal, eventForm);

            if (pVal.IsDataLoad() && pVal.ActionSuccess)
            {
                // do the process after the form has been loaded
                if (pVal.FormTypeEx == "134")
                {
                    FormDataLoad(pVal, eventForm);
                }
            }
        }

        /// <summary>
        /// Enables the Properties button after data is loaded; any exception from this is caught
        /// and ignored.
        /// </summary>
        private void FormDataLoad(B1FormDataEvent pVal, B1Form eventForm)
        {
            try
            {
                eventForm.Buttons[Button.Properties].Enabled = true;
            }
            catch
            {

            }
        }

        #endregion EventFormData
    }
}
