/*
 * Three static controllers share this file. MemberController reads list members by status through
 * the MailChimp API into four per-list caches, and subscribes, updates and unsubscribes members,
 * dropping a list's cached entries before each subscribe or update. MemberInfoController builds
 * per-member details (rating, first name, interest groups) from listMemberInfo calls, and uses
 * MemberController's cached members for bounce and unsubscribe checks and to know which addresses
 * to ask for in GetAllMembers. MergeTagsMapperController keeps, in a user table, which partner,
 * contact or address field feeds each merge tag of a list, caches those mappings, and reads one
 * contact's values for them with a single SQL query.
 */
using B1MailChimp.Model;
using B1MailChimp.Model.Raw;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace B1MailChimp.Control
{
    public static class MemberController
    {
        /// <summary>
        /// Four caches, one per member status, each keyed by list id; entries are filled on first
        /// read and dropped only by the RefreshCache overloads.
        /// </summary>
        private static readonly Dictionary<string, List<ListMember>> CachedSubscribed = new Dictionary<string, List<ListMember>>();
        private static readonly Dictionary<string, List<ListMember>> CachedUnsubscribed = new Dictionary<string, List<ListMember>>();
        private static readonly Dictionary<string, List<ListMember>> CachedUpdated = new Dictionary<string, List<ListMember>>();
        private static readonly Dictionary<string, List<ListMember>> CachedHardBounce = new Dictionary<string, List<ListMember>>();

        /// <summary>
        /// Get all subscribed members of a specified mail list.
        /// </summary>
        /// <param name="listId">The list's ID.</param>
        /// <returns>A list containing all subscribed member email addresses.</returns>
        public static List<ListMember> MembersSubscribed(string listId)
        {
            // The first call per list queries the API; later calls return the same cached List
            // object, so changes a caller makes to it are seen by every later caller until the
            // cache is refreshed.
            if (!CachedSubscribed.ContainsKey(listId))
                CachedSubscribed.Add(listId, Transform(ConfigurationController.GetConfiguration().Api.listMembers(ConfigurationController.GetConfiguration().ApiKey, listId, MCListMembers.Status.subscribed.ToString(), "1900-01-01", 0, 15000)));
            return CachedSubscribed[listId];
        }

        /// <summary>
        /// Get all unsubscribed members of a specified mail list.
        /// </summary>
        /// <param name="listId">The list's ID.</param>
        /// <returns>A list containing all unsubscribed member email addresses.</returns>
        public static List<ListMember> MembersUnSubscribed(string listId)
        {
            // The unsubscribed fetch asks for at most 15000 members, the same as the subscribed
            // fetch.
            if (!CachedUnsubscribed.ContainsKey(listId))
                CachedUnsubscribed.Add(listId, Transform(ConfigurationController.GetConfiguration().Api.listMembers(ConfigurationController.GetConfiguration().ApiKey, listId, MCListMembers.Status.unsubscribed.ToString(), "1900-01-01", 0, 15000)));
            return CachedUnsubscribed[listId];
        }

        /// <summary>
        /// Get all member pending update of a specified mail list.
        /// </summary>
        /// <param name="listId">The list's ID.</param>
        /// <returns>A list containing all member email addresses pending update.</returns>
        public static List<ListMember> MembersUpdated(string listId)
        {
            // Reads members with the "updated" status, at most 15000 as the other member queries,
            // and caches them per list like them.
            if (!CachedUpdated.ContainsKey(listId))
                CachedUpdated.Add(listId, Transform(ConfigurationController.GetConfiguration().Api.listMembers(ConfigurationController.GetConfiguration().ApiKey, listId, MCListMembers.Status.updated.ToString(), "1900-01-01", 0, 15000)));
            return CachedUpdated[listId];
        }

        /// <summary>
        /// Get all members with a hard bounce of a specified mail list.
        /// </summary>
        /// <param name="listId">The list's ID.</param>
        /// <returns>A list containing all member with hard bounce.</returns>
        public static List<ListMember> MembersHardBounce(string listId)
        {
            // "cleaned" is the status the service uses for hard bounces. The request is capped at
            // 15000 members.
            if (!CachedHardBounce.ContainsKey(listId))
            {
                var x = ConfigurationController.GetConfiguration().Api.listMembers(ConfigurationController.GetConfiguration().ApiKey, listId, MCListMembers.Status.cleaned.ToString(), "1900-01-01", 0, 15000);
                CachedHardBounce.Add(listId, Transform(x));
            }
            return CachedHardBounce[listId];
        }

        /// <summary>
        /// Subscribe or update a member to a list.
        /// </summary>
        /// <returns>true if succesful.</returns>
        public static bool MemberSubscibeAndUpdate(MemberSubscribeAndUpdate member)
        {
            var apiKey = ConfigurationController.GetConfiguration().ApiKey;
            // The list's cached members are dropped before the API call, so the next member read
            // for this list fetches fresh data even when the call fails.
            RefreshCache(member.ListId);
            // Merge values go through FormatMemberMergeVars so a groupings entry is sent as an
            // indexed struct.
            return ConfigurationController.GetConfiguration().Api.listSubscribe(apiKey, member.ListId, member.Email, MailChimpMergeVarsController.FormatMemberMergeVars(member.MergeVars), member.EmailType, member.SendConfirmation, member.UpdateExisting, member.ReplaceInterests, member.SendWelcome);
        }

        public static bool MemberUpdate(MemberSubscribeAndUpdate member)
        {
            var apiKey = ConfigurationController.GetConfiguration().ApiKey;
            RefreshCache(member.ListId);
            // Unlike the subscribe path, the email type is sent empty and the last flag as false
            // instead of coming from the member object.
            return ConfigurationController.GetConfiguration().Api.listUpdateMember(apiKey, member.ListId, member.Email, MailChimpMergeVarsController.FormatMemberMergeVars(member.MergeVars), string.Empty, false);
        }

        /// <summary>
        /// Unsubscribe an mail address from a mail list.
        /// </summary>
        /// <param name="email">The mail address to unsubscribe.</param>
        /// <param name="listId">The list ID.</param>
        /// <exception cref="Exception">Throws an exception if the member can not be unsubscribed.</exception>
        public static void MemberUnsubscribe(string email, string listId)
        {
            try
            {
                var apiKey = ConfigurationController.GetConfiguration().ApiKey;
                ConfigurationController.GetConfiguration().Api.listUnsubscribe(apiKey, listId, email);
            }
            catch (Exception ex)
            {
                // Only a failure whose message contains this phrase is ignored, so unsubscribing
                // an address that isn't subscribed does nothing; any other error is rethrown with
                // its stack intact.
                if (!ex.Message.Contains("is not subscribed to list"))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Get all subscribed, unsubscribed and bounced members in all lists.
        /// </summary>
        /// <returns>A Dictionary containing a list of members for each list.</returns>
        public static Dictionary<string, List<ListMember>> GetAllMembers()
        {
            // Members with the updated status are not included. Each list gets a new List, but its
            // items are the cached ListMember objects.
            var allLists = new Dictionary<string, List<ListMember>>();
            var lists = ListController.Lists();
            foreach (var list in lists)
            {
                var members = new List<ListMember>();
                members.AddRange(MembersSubscribed(list.Id));
                members.AddRange(MembersUnSubscribed(list.Id));
                members.AddRange(MembersHardBounce(list.Id));
                // Add throws if ListController.Lists returns the same list id twice.
                allLists.Add(list.Id, members);
            }
            return allLists;
        }

        public static void RefreshCache()
        {
            CachedSubscribed.Clear();
            CachedUnsubscribed.Clear();
            CachedUpdated.Clear();
            CachedHardBounce.Clear();
        }

        /// <summary>
        /// Clears one list's entries in all four caches; a cache that doesn't hold the list is
        /// skipped.
        /// </summary>
        public static void RefreshCache(string listId)
        {
            if (CachedSubscribed.ContainsKey(listId))
                CachedSubscribed.Remove(listId);
            if (CachedUnsubscribed.ContainsKey(listId))
                CachedUnsubscribed.Remove(listId);
            if (CachedUpdated.ContainsKey(listId))
                CachedUpdated.Remove(listId);
            if (CachedHardBounce.ContainsKey(listId))
                CachedHardBounce.Remove(listId);
        }

        private static List<ListMember> Transform(MCListMembers mcListMembers)
        {
            var listMemberses = new List<ListMember>();
            foreach (var data in mcListMembers.data)
            {
                // Empty, null or unrecognised reasons stay Unknown; matching ignores case, so
                // "spam" and "SPAM" both give Spam.
                var reason = ListMember.McReason.Unknown;

                if (!string.IsNullOrEmpty(data.reason))
                {
                    switch (data.reason.ToUpperInvariant())
                    {
                        case "NORMAL":
                            reason = ListMember.McReason.Normal;
                            break;
                        case "NOSIGNUP":
                            reason = ListMember.McReason.Nosignup;
                            break;
                        case "INAPPROPRIATE":
                            reason = ListMember.McReason.Inappropriate;
                            break;
                        case "SPAM":
                            reason = ListMember.McReason.Spam;
                            break;
                    }
                }
                // The raw reason text is kept alongside the parsed enum value.
                listMemberses.Add(new ListMember(data.email, reason, data.reason_text));
            }
            return listMemberses;
        }
    }

    public static class MemberInfoController
    {
        /// <summary>
        /// Get all the custom fields for the members with the specified email across all lists.
        /// </summary>
        /// <returns>List of MemberInfo.</returns>
        public static List<MemberInfo> FindMemberByEmail(string email)
        {
            // One listMemberInfo call is made per list, and entries are kept only when the
            // returned email equals the input exactly, case included.
            var emails = new[] {email};
            return
                ListController.Lists()
                    .SelectMany(list => GetMemberInfoFromEmailAndList(list.Id, emails), (list, memberInfo) => new {list, memberInfo})
                    .Where(f => f.memberInfo.Email == email)
                    .Select(f => f.memberInfo).ToList();
        }

        /// <summary>
        /// Search for the lists that a member is subscribed, unsubscribed or a bounce to.
        /// </summary>
        /// <param name="email">The email address that we are looking for.</param>
        public static List<string> FindListByEmail(string email)
        {
            // Works on the cached member lists, not fresh API data. A list id is added once per
            // matching member entry, so it repeats if the address is found under more than one
            // status in that list.
            var lists = MemberController.GetAllMembers();
            var foundLists = new List<string>();
            foreach (var list in lists)
            {
                foreach (var member in list.Value)
                {
                    if (member.Email != email) continue;
                    foundLists.Add(list.Key);
                }
            }
            return foundLists;
        }

        /// <summary>
        /// Get all the custom fields for a specified member.
        /// </summary>
        public static MemberInfo FindMemberByEmail(string email, string list)
        {
            var emails = new[] {email};
            // Returns null when the list has no entry for the address.
            return GetMemberInfoFromEmailAndList(list, emails).FirstOrDefault();
        }

        /// <summary>
        /// Get all the custom fields for all members listed on the specified emails across all lists.
        /// </summary>
        /// <param name="emails">An array with all emails.</param>
        /// <returns>List of MemberInfo.</returns>
        public static List<MemberInfo> FindMembersByEmail(string[] emails)
        {
            // Unlike the single-email overload, returned entries are not filtered by email; one
            // call is made per list with the whole array.
            return
                ListController.Lists()
                    .SelectMany(list => GetMemberInfoFromEmailAndList(list.Id, emails))
                    .ToList();
        }

        public static bool IsBounce(string list, string email)
        {
            // Uses the cached hard-bounce members, fetching them on first use; the address
            // comparison is exact and case-sensitive.
            return MemberController.MembersHardBounce(list).Any(listMember => listMember.Email == email);
        }

        public static bool IsUnsubscribed(string list, string email)
        {
            return MemberController.MembersUnSubscribed(list).Any(listMember => listMember.Email == email);
        }

        /// <summary>
        /// Gets all members.
        /// </summary>
        /// <returns>The MemberInfo of all members in all lists.</returns>
        public static IEnumerable<MemberInfo> GetAllMembers()
        {
            // Emails go to listMemberInfo in batches per list: a call is made each time 49
            // addresses have been gathered, and once more for the remainder after each list. A
            // list of 120 members gives calls of 49, 49 and 22 addresses. Counter and buffer are
            // reset after each list so a batch never mixes lists.
            var allMembers = MemberController.GetAllMembers();
            var i = 0;
            var emails = new List<string>();
            var members = new List<MemberInfo>();
            foreach (var member in allMembers)
            {
                foreach (var m in member.Value)
                {
                    emails.Add(m.Email);
                    i++;

                    if (i == 49)
                    {
                        members.AddRange(GetMemberInfoFromEmailAndList(member.Key, emails.ToArray()));
                        i = 0;
                        emails.Clear();
                    }
                }
                members.AddRange(GetMemberInfoFromEmailAndList(member.Key, emails.ToArray()));
                i = 0;
                emails.Clear();
            }
            return members;
        }

        private static IEnumerable<MemberInfo> GetMemberInfoFromEmailAndList(string listId, string[] email)
        {
            return Transform(ConfigurationController.GetConfiguration().Api.listMemberInfo(ConfigurationController.GetConfiguration().ApiKey, listId, email), listId);
        }

        private static IEnumerable<MemberInfo> Transform(MCListMemberInfo listMemberInfo, string listId)
        {
            var returnValues = new List<MemberInfo>();
            var data = listMemberInfo.data;
            // Only the first entry's email is checked; if it is null the whole response is treated
            // as empty.
            if (data.Count() == 0)
                return returnValues;
            if (data[0].email == null)
                return returnValues;
            for (var j = 0; j < data.Count(); j++)
            {
                // The merges value is cast to Hashtable and only FNAME and GROUPINGS are read, so
                // a missing FNAME leaves an empty first name and a missing GROUPINGS leaves no
                // groups.
                var ienum = ((Hashtable)data[j].merges).GetEnumerator();
                var fname = string.Empty;
                var groups = new List<MemberGroup>();
                while (ienum.MoveNext())
                {
                    switch (ienum.Key.ToString())
                    {
                        case "FNAME":
                            fname = ienum.Value.ToString();
                            break;
                        case "GROUPINGS":
                            groups = GetGroups((Array)ienum.Value);
                            break;
                    }
                }
                // Each entry carries the list id it was requested for, not one taken from the
                // response.
                returnValues.Add(new MemberInfo(data[j].id, data[j].email, data[j].status, data[j].member_rating, listId, fname, groups));
            }
            return returnValues;
        }

        private static List<MemberGroup> GetGroups(IEnumerable groupArray)
        {
            var groups = new List<MemberGroup>();
            var enumerator = groupArray.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Null grouping entries are skipped; every other entry must be a Hashtable or the
                // cast throws.
                if (enumerator.Current == null) continue;
                var ienum = ((Hashtable)enumerator.Current).GetEnumerator();
                var id = 0;
                var name = string.Empty;
                var possibleValues = string.Empty;
                while (ienum.MoveNext())
                {
                    switch (ienum.Key.ToString())
                    {
                        case "name":
                            name = ienum.Value.ToString();
                            break;
                        case "id":
                            // The id is converted through its string form, so a non-numeric id
                            // throws FormatException.
                            id = Convert.ToInt32(ienum.Value.ToString());
                            break;
                        case "groups":
                            possibleValues = ienum.Value.ToString();
                            break;
                    }
                }
                // Group names are split on commas not preceded by a backslash, then escaped commas
                // are restored and names trimmed: "Red, Blue\, Green" gives "Red" and "Blue,
                // Green". A grouping without a groups key gives a list holding one empty string.
                groups.Add(new MemberGroup(id, name, Regex.Split(possibleValues, "(?<=[^\\\\]),").Select(r => r.Replace(@"\,", ",").Trim()).ToList()));
            }
            return groups;
        }
    }

    public static class MergeTagsMapperController
    {
        private const string MergeTagsTableName = "BOY_18_MERGETAGS";
        private const string FieldList = "BOY_18_LIST";
        private const string FieldField = "BOY_18_FIELD";
        private const string FieldMergeTag = "BOY_18_MERGETAG";
        private const string FieldTable = "BOY_18_TABLE";

        /// <summary>
        /// Null means not loaded; GetMergeTags fills it from the database and ResetCache sets it
        /// back to null.
        /// </summary>
        private static List<MergeTagMap> _cachedMergeTags;

        public static List<MergeTagMap> GetMergeTags()
        {
            return _cachedMergeTags ?? (_cachedMergeTags = GetFromDatabase());
        }

        public static List<MergeTagMap> GetMergeTagsByList(string list)
        {
            // List names are compared exactly.
            return GetMergeTags().Where(x => x.List == list).ToList();
        }

        public static Dictionary<string, object> GetMergeTagsForEmail(string list, int contactCode)
        {
            var mergeTags = GetMergeTagsByList(list);
            // With no mappings for the list, no query is run.
            if (mergeTags.Count == 0)
                return new Dictionary<string, object>();

            var query = new StringBuilder();
            query.AppendFormat("SELECT TOP 1 ");
            // Each mapping adds one column aliased with its table prefix (T0 partner, T1 contact,
            // T2 bill-to address, T3 ship-to address), and that alias is used later to read the
            // value back. Only the last column has no trailing comma: mappings (BusinessPartner,
            // F1) and (ContactPerson, F2) give "T0.F1 AS 'T0.F1', T1.F2 AS 'T1.F2'".
            for (int i = 0; i < mergeTags.Count; i++)
            {
                var mergeTag = mergeTags[i];
                if (i != mergeTags.Count - 1)
                {
                    switch (mergeTag.Table)
                    {
                        case MergeTagMap.TableType.BusinessPartner: query.AppendFormat(" T0.{0} AS 'T0.{0}', ", mergeTag.Field); break;
                        case MergeTagMap.TableType.ContactPerson: query.AppendFormat(" T1.{0} AS 'T1.{0}', ", mergeTag.Field); break;
                        case MergeTagMap.TableType.AddressBillTo: query.AppendFormat(" T2.{0} AS 'T2.{0}', ", mergeTag.Field); break;
                        case MergeTagMap.TableType.AddressShipTo: query.AppendFormat(" T3.{0} AS 'T3.{0}', ", mergeTag.Field); break;
                    }
                }
                else
                {
                    switch (mergeTag.Table)
                    {
                        case MergeTagMap.TableType.BusinessPartner: query.AppendFormat(" T0.{0} AS 'T0.{0}'", mergeTag.Field); break;
                        case MergeTagMap.TableType.ContactPerson: query.AppendFormat(" T1.{0} AS 'T1.{0}' ", mergeTag.Field); break;
                        case MergeTagMap.TableType.AddressBillTo: query.AppendFormat(" T2.{0} AS 'T2.{0}' ", mergeTag.Field); break;
                        case MergeTagMap.TableType.AddressShipTo: query.AppendFormat(" T3.{0} AS 'T3.{0}' ", mergeTag.Field); break;
                    }
                }
            }
            // The contact is inner-joined to its partner, so a contact code without a partner
            // yields no row. The address rows are left-joined on the partner's default bill-to and
            // ship-to addresses, so a missing address gives empty values instead of dropping the
            // row.
            query.AppendFormat(" FROM {0} T0", "OCRD");
            query.AppendFormat(" JOIN {0} T1 ON T0.CardCode = T1.CardCode", "OCPR");
            query.AppendFormat(" LEFT JOIN {0} T2 ON T0.CardCode = T2.CardCode AND T2.AdresType = 'B' AND T2.Address = T0.BillToDef", "CRD1");
            query.AppendFormat(" LEFT JOIN {0} T3 ON T0.CardCode = T3.CardCode AND T3.AdresType = 'S' AND T3.Address = T0.ShipToDef", "CRD1");
            query.AppendFormat(" WHERE");
            query.AppendFormat(" T1.CntctCode = @CntctCode");

            var result = new Dictionary<string, object>();

            var command = new SBO.DataAccess.DataLayerCommand(query.ToString());
            // The contact code goes in as a parameter; field names are built into the SQL text
            // from the stored mappings.
            command.AddParameter("@CntctCode", contactCode);
            using (var records = SBO.DataAccess.DataLayer.GetConfiguredReadOnlyInstance().GetRecords(command))
            {
                foreach (var record in records.Rows)
                {
                    // Values are keyed by merge tag. When two mappings of the list share a merge
                    // tag, the later one in the list wins. With no matching row the result is
                    // empty.
                    foreach (var mergeTag in mergeTags)
                    {
                        switch (mergeTag.Table)
                        {
                            case MergeTagMap.TableType.BusinessPartner:
                                var bpValue = record.GetValueAsString(string.Format("T0.{0}", mergeTag.Field));
                                if (!result.ContainsKey(mergeTag.MergeTag))
                                    result.Add(mergeTag.MergeTag, bpValue);
                                else
                                    result[mergeTag.MergeTag] = bpValue;
                                break;
                            case MergeTagMap.TableType.ContactPerson:
                                var cpValue = record.GetValueAsString(string.Format("T1.{0}", mergeTag.Field));
                                if (!result.ContainsKey(mergeTag.MergeTag))
                                    result.Add(mergeTag.MergeTag, cpValue);
                                else
                                    result[mergeTag.MergeTag] = cpValue;
                                break;
                            case MergeTagMap.TableType.AddressBillTo:
                                var atbValue = record.GetValueAsString(string.Format("T2.{0}", mergeTag.Field));
                                if (!result.ContainsKey(mergeTag.MergeTag))
                                    result.Add(mergeTag.MergeTag, atbValue);
                                else
                                    result[mergeTag.MergeTag] = atbValue;
                                break;
                            case MergeTagMap.TableType.AddressShipTo:
                                var atsValue = record.GetValueAsString(string.Format("T3.{0}", mergeTag.Field));
                                if (!result.ContainsKey(mergeTag.MergeTag))
                                    result.Add(mergeTag.MergeTag, atsValue);
                                else
                                    result[mergeTag.MergeTag] = atsValue;
                                break;
                        }
                    }
                }
            }

            return result;
        }

        public static void ResetCache()
        {
            _cachedMergeTags = null;
        }

        public static void UpdateMergeTags(List<MergeTagMap> mergeTags, string list)
        {
            // The delete and the inserts run in one transaction. Either the list's mappings are
            // replaced as a whole, or, on any exception, the work is rolled back and the exception
            // rethrown.
            SBO.DI.Transactions.Start();
            try
            {
                // Single quotes are doubled because the list is placed in the SQL text. A null
                // list formats as an empty string, so the delete targets rows whose list is ''.
                var escapedList = list == null ? null : list.Replace("'", "''");
                SBO.DataAccess.DataLayer.ExecuteCommand(string.Format("DELETE FROM [@{0}] WHERE U_{1} = '{2}'", MergeTagsTableName, FieldList, escapedList));
                GC.Collect();
                foreach (var mergeTag in mergeTags)
                    AddMergeTag(mergeTag);
                SBO.DI.Transactions.EndAndCommit();
                // The cache is cleared only after a commit, so a rollback leaves the earlier
                // cached mappings in place.
                ResetCache();
            }
            catch (Exception)
            {
                SBO.DI.Transactions.EndAndRollback();
                throw;
            }
        }

        private static void AddMergeTag(MergeTagMap mergeTag)
        {
            var record = new SBO.DI.B1UserTable(MergeTagsTableName);
            record[string.Format("U_{0}", FieldList)].ValueAsString = mergeTag.List;
            record[string.Format("U_{0}", FieldField)].ValueAsString = mergeTag.Field;
            record[string.Format("U_{0}", FieldMergeTag)].ValueAsString = mergeTag.MergeTag;
            // The table type is stored as its integer value in invariant culture, which
            // GetFromDatabase casts back to the enum.
            record[string.Format("U_{0}", FieldTable)].ValueAsString = ((int)mergeTag.Table).ToString(System.Globalization.CultureInfo.InvariantCulture);
            record.AddWithAutoCode(true);
            GC.Collect();
        }

        private static List<MergeTagMap> GetFromDatabase()
        {
            var mergeTags = new List<MergeTagMap>();
            var query = new StringBuilder();
            query.AppendFormat("SELECT ");
            query.AppendFormat("[U_{0}], ", FieldList);
            query.AppendFormat("[U_{0}], ", FieldField);
            query.AppendFormat("[U_{0}], ", FieldMergeTag);
            query.AppendFormat("[U_{0}]", FieldTable);
            query.AppendFormat("FROM [@{0}]", MergeTagsTableName);

            var records = SBO.DataAccess.DataLayer.GetConfiguredReadOnlyInstance().GetRecords(query.ToString());
            try
            {
                foreach (var record in records.Rows)
                {
                    // The constructor takes list, merge tag, table type and field, an order
                    // different from the selected columns.
                    mergeTags.Add(new MergeTagMap(record.GetValueAsString(string.Format("U_{0}", FieldList))
                                                    , record.GetValueAsString(string.Format("U_{0}", FieldMergeTag))
                                                    , (MergeTagMap.TableType)record.GetValueAsInteger(string.Format("U_{0}", FieldTable))
                                                    , record.GetValueAsString(string.Format("U_{0}", FieldField))));
                }
            }
            finally
            {
                // The record set is closed even if building a mapping throws.
                records.Close();
            }
            return mergeTags;
        }
    }
}
