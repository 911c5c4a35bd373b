/*
 * Reads contact-person rows (OCPR) and their business partners (OCRD) through the configured
 * read-only data layer. The small lookups pass card code and email as command parameters.
 * GetSapContacts builds either a quoted HANA statement or a plain one, appends a caller-supplied
 * condition verbatim, and maps each row to a SapContact, treating flag columns as true only when
 * they hold 'Y'. If a custom condition makes the query fail, the SQL is shown in an error form and
 * an empty list is returned; other failures propagate.
 */
using B1MailChimp.Model;
using B1MailChimp.LRF;
using SBO;
using SBO.AddonLogic;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.View;
using SBO.DataAccess;
using System.Collections.Generic;
using System.Text;

namespace B1MailChimp.Control
{
    public class ContactsController
    {
        /// <summary>
        /// Returns one email per contact row of the partner, keeping duplicates and empty values.
        /// In SQL a NULL exclude value does not satisfy != 'Y', so contacts whose flag was never
        /// set are not returned.
        /// </summary>
        public static List<string> GetEmailsFromBusinessPartner(string cardCode)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(" SELECT ");
            sqlBuilder.AppendFormat(" T0.E_MailL ");
            sqlBuilder.AppendFormat(" FROM {0} T0 ", "OCPR");
            sqlBuilder.AppendFormat(" WHERE T0.CardCode = @CardCode");
            sqlBuilder.AppendFormat(" AND T0.U_{0} != '{1}'", "BOY_18_Exclude", "Y");
            
            DataLayerCommand command = new DataLayerCommand(sqlBuilder.ToString());
            command.AddParameter("CardCode", cardCode);

            List<string> emails = new List<string>();
            using (IDataLayerReader dlr = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(command))
            {
                foreach (IDataLayerReaderRow dlrr in dlr.Rows)
                {
                    string email = dlrr.GetValueAsString("E_MailL");
                    emails.Add(email);
                }
            }

            return emails;
        }

        /// <summary>
        /// Check if a given contact person is excluded from the mailchimp export.
        /// </summary>
        /// <param name="email"></param>
        /// <param name="cardCode"></param>
        /// <returns></returns>
        public static bool IsMemberExcluded(string email, string cardCode)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(" SELECT ");
            sqlBuilder.AppendFormat(" T0.U_{0} ", "BOY_18_Exclude");
            sqlBuilder.AppendFormat(" FROM {0} T0 ", "OCPR");
            sqlBuilder.AppendFormat(" WHERE T0.CardCode = @CardCode");
            sqlBuilder.AppendFormat(" AND T0.E_MailL = @Email");

            DataLayerCommand cmd = new DataLayerCommand(sqlBuilder.ToString());
            cmd.AddParameter("CardCode", cardCode);
            cmd.AddParameter("Email", email);

            // Only the exclude column is selected, and the data layer converts that single value
            // to the returned boolean.
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsBoolean(cmd);
        }

        /// <summary>
        /// Get the conact person internal id from email address
        /// </summary>
        /// <param name="email"></param>
        /// <param name="cardCode"></param>
        /// <returns></returns>
        public static int GetContactCode(string email, string cardCode)
        {
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.AppendFormat(" SELECT ");
            sqlBuilder.AppendFormat(" T0.CntctCode ");
            sqlBuilder.AppendFormat(" FROM {0} T0 ", "OCPR");
            sqlBuilder.AppendFormat(" WHERE T0.CardCode = @CardCode");
            sqlBuilder.AppendFormat(" AND T0.E_MailL = @Email");

            DataLayerCommand cmd = new DataLayerCommand(sqlBuilder.ToString());
            cmd.AddParameter("CardCode", cardCode);
            cmd.AddParameter("Email", email);

            // CntctCode is the contact's internal numeric key, returned as an int.
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(cmd);
        }

        /// <summary>
        /// Get a list of all sap contacts.
        /// </summary>
        /// <remarks>
        /// The where condition filtering must be joined on "T1" and "T0". If null or empty, all contacts of business partners that are not frozen are returned.
        /// </remarks>
        public static IEnumerable<SapContact> GetSapContacts(bool includeEmptyEmail, string whereCondition)
        {
            List<SapContact> entires = new List<SapContact>();
            StringBuilder sqlBuilder = new StringBuilder();
            var options = QueryParsingOptions.Default;
            
            // Under HANA, table and column names are double-quoted and the statement is passed
            // with QueryParsingOptions.NoConversion. Otherwise the unquoted form runs with the
            // Default options.
            if (Addon.IsHanaConnection)
            {
                options = QueryParsingOptions.NoConversion;
                sqlBuilder.AppendFormat("SELECT ");
                sqlBuilder.AppendFormat("DISTINCT ");
                sqlBuilder.AppendFormat("T1.\"CardName\", ");
                sqlBuilder.AppendFormat("T0.\"Name\", ");
                sqlBuilder.AppendFormat("T0.\"CntctCode\", ");
                sqlBuilder.AppendFormat("T0.\"E_MailL\", ");
                sqlBuilder.AppendFormat("T1.\"CardType\", ");
                sqlBuilder.AppendFormat("T1.\"GroupCode\", ");
                sqlBuilder.AppendFormat("T0.\"U_BOY_18_Exclude\", ");
                sqlBuilder.AppendFormat("T0.\"U_BOY_18_BOUNCE\",");
                sqlBuilder.AppendFormat("T0.\"U_BOY_18_UNSUB\", ");
                sqlBuilder.AppendFormat("T1.\"CardCode\" ");
                sqlBuilder.AppendFormat("FROM \"OCPR\" T0 ");
                sqlBuilder.AppendFormat("INNER JOIN \"OCRD\" T1 ON T0.\"CardCode\" = T1.\"CardCode\"");
                if (string.IsNullOrEmpty(whereCondition))
                {
                    // With no condition, the frozen filter is appended right after the join's ON
                    // clause, so it becomes part of the join condition: only partners with
                    // frozenFor 'N' match. Rows are then sorted by card name.
                    sqlBuilder.AppendFormat(" AND \"frozenFor\" = 'N' ORDER BY T1.\"CardName\"");
                }
                else
                {
                    // The condition is appended verbatim directly after the join. Because the HANA
                    // join text has no trailing space, the condition must start with a space and
                    // its own keyword (such as WHERE or AND), and it may refer to the T0 and T1
                    // aliases.
                    sqlBuilder.AppendFormat(whereCondition);
                }
            }
            else
            {
                sqlBuilder.AppendFormat("SELECT ");
                sqlBuilder.AppendFormat("DISTINCT ");
                sqlBuilder.AppendFormat("T1.CardName, ");
                sqlBuilder.AppendFormat("T0.Name, ");
                sqlBuilder.AppendFormat("T0.CntctCode, ");
                sqlBuilder.AppendFormat("T0.E_MailL, ");
                sqlBuilder.AppendFormat("T1.CardType, ");
                sqlBuilder.AppendFormat("T1.GroupCode, ");
                sqlBuilder.AppendFormat("T0.U_{0}, ", "BOY_18_Exclude");
                sqlBuilder.AppendFormat("T0.U_{0}, ", "BOY_18_BOUNCE");
                sqlBuilder.AppendFormat("T0.U_{0}, ", "BOY_18_UNSUB");
                sqlBuilder.AppendFormat("T1.CardCode ");
                sqlBuilder.AppendFormat("FROM {0} T0 JOIN {1} T1 ON T0.CardCode = T1.CardCode ", "OCPR", "OCRD");
                if (string.IsNullOrEmpty(whereCondition))
                {
                    sqlBuilder.AppendFormat(" AND frozenFor = 'N' ORDER BY T1.CardName");
                }
                else
                {
                    sqlBuilder.AppendFormat(whereCondition);
                }
            }

            try
            {
                using (IDataLayerReader dlr = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sqlBuilder.ToString(), options))
                {
                    foreach (IDataLayerReaderRow dlrr in dlr.Rows)
                    {
                        string cardName = dlrr.GetValueAsString("CardName");
                        string cardCode = dlrr.GetValueAsString("CardCode");
                        int contactCode = dlrr.GetValueAsInteger("CntctCode");
                        string name = dlrr.GetValueAsString("Name");
                        string email = dlrr.GetValueAsString("E_MailL");
                        string bpType = dlrr.GetValueAsString("CardType");
                        string groupCode = dlrr.GetValueAsString("GroupCode");
                        // Any value other than exactly "Y", including empty, counts as false for
                        // the three flags.
                        bool memberExcluded = dlrr.GetValueAsString("U_BOY_18_Exclude") == "Y"; 
                        bool contactBounced = dlrr.GetValueAsString(string.Format("U_{0}", "BOY_18_BOUNCE")) == "Y";
                        bool contactUnsubscribe = dlrr.GetValueAsString(string.Format("U_{0}", "BOY_18_UNSUB")) == "Y";

                        // Contacts without an email are skipped unless includeEmptyEmail is set.
                        // Both branches build the same SapContact.
                        if (!string.IsNullOrEmpty(email))
                        {
                            entires.Add(new SapContact(contactCode, name, email, contactBounced, cardName, cardCode, contactUnsubscribe, bpType, groupCode, memberExcluded));
                        }
                        else if (includeEmptyEmail)
                        {
                            entires.Add(new SapContact(contactCode, name, email, contactBounced, cardName, cardCode, contactUnsubscribe, bpType, groupCode, memberExcluded));
                        }
                    }
                }
                return entires;
            }
            catch(System.Exception e)
            {
                // Only failures under a caller-supplied condition go to SqlErrorForm, with the SQL
                // text, and get an empty list. Failures of the default query are rethrown.
                if (!string.IsNullOrEmpty(whereCondition))
                {
                    SqlErrorForm.OpenForm(new SqlErrorException(Translation.CouldNotExecuteSQL, sqlBuilder.ToString(), e));
                    return new List<SapContact>();
                }
                throw;
            }
        }

        /// <summary>
        /// Returns every contact's email paired with its partner's name, with no filter on
        /// exclusion, frozen partners or empty emails.
        /// </summary>
        public static List<BPContacts> GetBusinessPartnersAndEmails()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(" SELECT ");
            stringBuilder.AppendFormat(" T1.CardName, T0.E_MailL ");
            stringBuilder.AppendFormat(" FROM {0} T0 JOIN {1} T1 ON T0.CardCode = T1.CardCode ", "OCPR", "OCRD");
            
            IDataLayerCommand cmd = new DataLayerCommand(stringBuilder.ToString());

            List<BPContacts> bpnContacts = new List<BPContacts>();
            using (IDataLayerReader dlr = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(cmd))
            {
                foreach (IDataLayerReaderRow idlrr in dlr.Rows)
                {
                    string email = idlrr.GetValueAsString("E_MailL");
                    string cardName = idlrr.GetValueAsString("CardName");
                    BPContacts bpContact = new BPContacts(email, cardName);

                    bpnContacts.Add(bpContact);
                }
            }

            return bpnContacts;
        }
    }
}
