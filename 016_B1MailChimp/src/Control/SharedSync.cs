using System;
using System.Collections.Generic;
using System.Linq;

using B1MailChimp.Api;
using B1MailChimp.Api.Model;
using B1MailChimp.LRF;
using SBO.DataAccess;

using Elderix.Utilities;

namespace B1MailChimp.Control
{
    /// <summary>
    /// Reads every mailing list and its members, flags matching contacts and pushes changed merge
    /// fields.
    /// </summary>
    public static class SharedSync
    {
        public static void DoSyncEx(Action<string> notifyUser)
        {
            // Instatiate the stopwatch
            var watch = new System.Diagnostics.Stopwatch();
            // The stopwatch is started but its elapsed time is never read here.
            watch.Start();

            // Get the configuration
            var configuration = ConfigurationController.GetConfiguration();

            // Check the API key
            if (configuration.Api == null)
                throw new Exception("API Key not valid, please input a correct API key");

            // Get the contacts
            var contacts = GetContacts();

            // Create the API connection manager
            var manager = new MailChimpApiManager(configuration.ApiKey);

            // Get the lists
            MailChimpListResult listsResult;
            // A failure to load the lists ends the whole sync; it is reported and then rethrown.
            try
            {
                listsResult = manager.GetLists();
            }
            catch (Exception ex)
            {
                notifyUser("Could not get lists from MailChimp: " + ex);
                throw;
            }

            // These counts are sent even when both are zero.
            notifyUser(string.Format(Translation.FoundListsInMailChimp, listsResult.Lists.Count));
            notifyUser(string.Format(Translation.FoundSAPContacts, contacts.Count));

            // Iterate over the lists
            foreach (var list in listsResult.Lists)
            {
                // An error in one list is reported and the loop goes on to the next list.
                try
                {
                    // Get the members on the list
                    var membersResult = manager.GetListMembers(list.Id);

                    notifyUser(string.Format(Translation.FoundMembersOnList, membersResult.Members.Count, list.Name));

                    // Make some updates to the sap contacts
                    int counter = 0;
                    foreach (var existingMember in membersResult.Members)
                    {
                        // Find the SAP Contact
                        var sapContact = contacts.FirstOrDefault(x => x.Value == existingMember.EmailAddress);
                        // FirstOrDefault returns the default pair (key 0, null email) when nothing
                        // matches, so that pair means "no contact".
                        if (!sapContact.Equals(default(KeyValuePair<int, string>)))
                        {
                            // An error on one member is reported and the loop goes on with the
                            // next member.
                            try
                            {
                                switch (existingMember.Status)
                                {
                                    case "subscribed":
                                    case "pending":
                                        // Seems like we have a meber that isn't cleaned or unsubscribed, check to see if we need to update any of the merge fields
                                        UpdateMemberIfNeeded(list, sapContact, existingMember, manager);
                                        break;

                                    // The key is an int from the database, so the formatted UPDATE
                                    // holds only a number.
                                    case "unsubscribed":
                                        // Update the flag on the SAP Contact
                                        DataLayer.ExecuteCommand(string.Format("UPDATE {0} SET U_{1} = 'Y' WHERE CntctCode = {2} ", "OCPR", Tables.ContactPersons.Fields.Unsubscribed, sapContact.Key));
                                        break;

                                    // A cleaned member is recorded on the contact's bounce field.
                                    case "cleaned":
                                        // Update the flag on the SAP Contact
                                        DataLayer.ExecuteCommand(string.Format("UPDATE {0} SET U_{1} = 'Y' WHERE CntctCode = {2} ", "OCPR", Tables.ContactPersons.Fields.Bounce, sapContact.Key));
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                notifyUser("Error working with email: " + sapContact.Key + " | " + ex);
                            }
                        }

                        // Update member count
                        counter++;
                        // Progress is reported every 30 members, for example 30, 60 and 90 out of
                        // 95.
                        if (counter % 30 == 0)
                        {
                            notifyUser(string.Format(Translation.CheckedOfMembers, counter, membersResult.Members.Count));
                        }
                    }
                }
                catch (Exception ex)
                {
                    notifyUser("Error working with list: " + ex);
                }
            }
        }

        /// <summary>
        /// Sends the SAP merge tags when any value differs or when the member has a field with no
        /// mapping.
        /// </summary>
        private static void UpdateMemberIfNeeded(MailChimpList list, KeyValuePair<int, string> sapContact, MailChimpMember existingMember, MailChimpApiManager manager)
        {
            // Make a new object
            var payload = new MailChimpMember();

            // Get the merged tags
            var mergeTags = MergeTagsMapperController.GetMergeTagsForEmail(list.Id, sapContact.Key);

            // Make sure there are any merge tags
            if (mergeTags.Count > 0)
            {
                // We assume that we don't need to update this user
                bool updateNeeded = false;

                // Iterate over the values on the member
                foreach (var field in existingMember.MergeFields)
                {
                    // Check to see if the merged tags contain the merged field
                    if (mergeTags.ContainsKey(field.Key))
                    {
                        // See if the value on the sap contact is different from the merged tag
                        if (mergeTags[field.Key].ToString() != field.Value.ToString())
                        {
                            updateNeeded = true;
                        }
                    }
                    // Member has a key value that doesn't exist any longer
                    else
                    {
                        updateNeeded = true;
                    }
                }

                // Update the member if needed
                if (updateNeeded)
                {
                    // The whole mapped set is sent, not just the fields that changed.
                    payload.MergeFields = mergeTags;
                    manager.UpdateMember(list.Id, existingMember.Id, payload);
                }
            }
        }

        /// <summary>
        /// Gets a Dictionanry of Ids and Emails from SAP for where the excludefield is set to NO
        /// </summary>
        /// <returns>Dictionary with Id and Email</returns>
        private static System.Collections.Generic.Dictionary<int, string> GetContacts()
        {

            // Build the query
            var query = new SqlBuilder();
            query.AppendFormat(" SELECT ");
            query.AppendFormat(" T0.CntctCode, ");
            query.AppendFormat(" T0.E_MailL ");
            query.AppendFormat(" FROM {0} T0", "OCPR");
            // Only contacts whose exclude field is exactly 'N' are included; NULL values are left
            // out.
            query.AppendFormat(" WHERE T0.U_{0} = 'N'", Tables.ContactPersons.Fields.Exclude);

            // Build a dictionary
            var cardCodeDictionary = new System.Collections.Generic.Dictionary<int, string>();

            using (IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(query.ToString()))
            {
                foreach (IDataLayerReaderRow row in reader.Rows)
                {
                    int cntctCode = row.GetValueAsInteger("CntctCode");
                    string email = row.GetValueAsString("E_MailL");
                    // CntctCode is the key; a repeated code would make Add throw.
                    cardCodeDictionary.Add(cntctCode, email);
                }
            }

            return cardCodeDictionary;
        }
    }
}
