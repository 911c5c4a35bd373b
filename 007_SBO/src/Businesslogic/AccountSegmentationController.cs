/*
 * Builds one display string for an account. A query joins the account's ten segment columns with a
 * marker text between them and also reads the separator from the first OADM row; the marker is
 * then swapped for that separator or removed, and trailing separator characters are trimmed. It
 * returns the formatted value, or the given code when formatting yields nothing, or an empty
 * string when no account row matches.
 */
using System;
using System.Text;

using SBO.DataAccess;

namespace SBO.Businesslogic
{
    public static class AccountSegmentationController
    {
        /// <summary>
        /// Marker placed between segments in SQL so they can be told apart after reading. It must
        /// not occur inside a segment value, or that text would be replaced as well.
        /// </summary>
        private const string AccountSeperator = "_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_";

        public static string GetAccountSegmentsByCode(string accountCode, bool addSeperator)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" SELECT ", new object[0]);
            sb.AppendFormat(" (SELECT TOP 1 ActSep FROM OADM) AS ActSep,", new object[0]);
            // ISNULL turns a missing segment into '' so the whole concatenation never becomes
            // NULL. Unused trailing segments leave only markers behind.
            sb.AppendFormat(" ISNULL(Segment_0,'')+'{0}'+", AccountSeperator);
            sb.AppendFormat(" ISNULL(Segment_1,'')+'{0}'+", AccountSeperator);
            sb.AppendFormat(" ISNULL(Segment_2,'')+'{0}'+", AccountSeperator);
            sb.AppendFormat(" ISNULL(Segment_3,'')+'{0}'+", AccountSeperator);
            sb.AppendFormat(" ISNULL(Segment_4,'')+'{0}'+", AccountSeperator);
            sb.AppendFormat(" ISNULL(Segment_5,'')+'{0}'+", AccountSeperator);
            sb.AppendFormat(" ISNULL(Segment_6,'')+'{0}'+", AccountSeperator);
            sb.AppendFormat(" ISNULL(Segment_7,'')+'{0}'+", AccountSeperator);
            sb.AppendFormat(" ISNULL(Segment_8,'')+'{0}'+", AccountSeperator);
            sb.AppendFormat(" ISNULL(Segment_9,'') AS Account", new object[0]);
            sb.AppendFormat(" FROM OACT ", new object[0]);
            sb.AppendFormat(" WHERE AcctCode = @Code", new object[0]);

            var dataLayer = DataLayer.GetConfiguredReadOnlyInstance();

            var sqlCommand = new DataLayerCommand(sb.ToString());
            sqlCommand.AddParameter("@Code", accountCode);

            using (var reader = dataLayer.GetRecord(sqlCommand))
            {
                if (reader.HasRow)
                {
                    string seperator = reader.GetValueAsString("ActSep");
                    string account = reader.GetValueAsString("Account");
                    string formattedAccount;

                    if (addSeperator)
                    {
                        // Example: segments 100, 200 and eight NULLs with separator "-" give
                        // "100-200--------", and TrimEnd('-') leaves "100-200". An empty separator
                        // gives an empty trim set, which makes TrimEnd strip whitespace instead.
                        formattedAccount = account.Replace(AccountSeperator, seperator).TrimEnd(seperator.ToCharArray());
                    }
                    else
                    {
                        formattedAccount = account.Replace(AccountSeperator, string.Empty).TrimEnd(seperator.ToCharArray());
                    }

                    if (!string.IsNullOrEmpty(formattedAccount))
                    {
                        return formattedAccount;
                    }
                    // Reached when every segment was empty, so the caller gets back the code it
                    // passed in.
                    return accountCode;
                }
            }
            return string.Empty;
        }
    }
}
