/*
 * Finds the postable accounts under a given account in the OACT parent-child tree, or under every
 * root when none is given, and returns them as grid rows with a segment-formatted number.
 * SearchGlAccountsByLevel walks the tree in SQL with a recursive CTE.
 * SearchGlAccountsByLevelForHana loads accounts through GetAccountsForHana and walks the tree in
 * memory with Find. Both paths join segments with a placeholder token in SQL and swap it for the
 * company separator in C#.
 */
using System.Collections.Generic;
using System.Linq;
using Elderix.Utilities;
using MasterDataManager.GlAccountDataManager.Model;
using SBO;
using SBO.DataAccess;

namespace MasterDataManager.GlAccountDataManager.Control
{
    public static class GlAccountSearchController
    {
        public static List<GlAccountGridObject> SearchGlAccountsByLevel(string targetLevel, string condition)
        {
            // The caller's condition is appended raw after FROM OACT and followed by a line
            // starting with AND, so it must begin with WHERE; an empty one becomes an always-true
            // WHERE.
            if (string.IsNullOrEmpty(condition))
            {
                condition = "WHERE 1=1";
            }

            var sqlBuilder = new SqlBuilder();
            sqlBuilder.AppendFormat("WITH AccountCte AS");
            sqlBuilder.AppendFormat("(");
            sqlBuilder.AppendFormat("SELECT");
            sqlBuilder.AppendFormat("T0.AcctCode,");
            sqlBuilder.AppendFormat("T0.AcctName,");
            sqlBuilder.AppendFormat("T0.Postable,");
            sqlBuilder.AppendFormat("1 AS LevelFromToFind");
            sqlBuilder.AppendFormat("FROM OACT T0");
            sqlBuilder.AppendFormat("LEFT OUTER JOIN OACT T1 ON T0.FatherNum=T1.AcctCode");
            // Anchor row: the account with code @LevelAccount, or every root account (no
            // FatherNum) when @LevelAccount is NULL.
            sqlBuilder.AppendFormat("WHERE (T0.AcctCode=@LevelAccount OR (@LevelAccount IS NULL AND T0.FatherNum IS NULL))");
            sqlBuilder.AppendFormat("UNION ALL");
            sqlBuilder.AppendFormat("SELECT");
            sqlBuilder.AppendFormat("TS1.AcctCode, ");
            sqlBuilder.AppendFormat("TS1.AcctName,");
            sqlBuilder.AppendFormat("TS1.Postable, ");
            // Each recursive step adds the children of rows already in the CTE, counting depth
            // from 1 at the anchor.
            sqlBuilder.AppendFormat("TS0.LevelFromToFind+1");
            sqlBuilder.AppendFormat("FROM AccountCte TS0");
            sqlBuilder.AppendFormat("INNER JOIN OACT TS1 ON TS0.AcctCode=TS1.FatherNum");
            sqlBuilder.AppendFormat("WHERE (TS1.FatherNum=@LevelAccount OR @LevelAccount IS NULL OR TS0.LevelFromToFind>1)");
            sqlBuilder.AppendFormat(")");
            sqlBuilder.AppendFormat("SELECT");
            sqlBuilder.AppendFormat("OACT.AcctCode,");
            sqlBuilder.AppendFormat("(SELECT TOP 1 ActSep FROM OADM) AS ActSep,");
            // Segments are joined with a literal token that the row loop later replaces with
            // ActSep; NULL segments become empty strings so the concatenation never turns NULL.
            sqlBuilder.AppendFormat("ISNULL(Segment_0,'')+'{0}'+", "_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_");
            sqlBuilder.AppendFormat("ISNULL(Segment_1,'')+'{0}'+", "_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_");
            sqlBuilder.AppendFormat("ISNULL(Segment_2,'')+'{0}'+", "_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_");
            sqlBuilder.AppendFormat("ISNULL(Segment_3,'')+'{0}'+", "_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_");
            sqlBuilder.AppendFormat("ISNULL(Segment_4,'')+'{0}'+", "_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_");
            sqlBuilder.AppendFormat("ISNULL(Segment_5,'')+'{0}'+", "_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_");
            sqlBuilder.AppendFormat("ISNULL(Segment_6,'')+'{0}'+", "_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_");
            sqlBuilder.AppendFormat("ISNULL(Segment_7,'')+'{0}'+", "_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_");
            sqlBuilder.AppendFormat("ISNULL(Segment_8,'')+'{0}'+", "_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_");
            sqlBuilder.AppendFormat("ISNULL(Segment_9,'') AS AccountSegmented,");
            sqlBuilder.AppendFormat("OACT.AcctName");
            sqlBuilder.AppendFormat("FROM OACT");
            sqlBuilder.AppendFormat(condition);
            // Only postable accounts found by the CTE are returned; the anchor account itself is
            // included when postable.
            sqlBuilder.AppendFormat("AND OACT.AcctCode IN (SELECT AcctCode FROM AccountCte WHERE Postable = 'Y')");

            var command = new DataLayerCommand(sqlBuilder.ToString());
            command.AddParameter("@LevelAccount", targetLevel);

            var results = new List<GlAccountGridObject>();
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(command, QueryParsingOptions.None))
            {
                foreach (var row in reader.Rows)
                {
                    var accountNumber = row.GetValueAsString("AcctCode");
                    var accountSeperator = row.GetValueAsString("ActSep");
                    // Example: segments '1000' and '01' with the rest empty and ActSep '-' give
                    // '1000-01--------', and TrimEnd strips the trailing '-' characters to
                    // '1000-01'. TrimEnd removes any character contained in ActSep, not the whole
                    // separator string.
                    var accountSegmented = row.GetValueAsString("AccountSegmented").Replace("_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_", accountSeperator).TrimEnd(accountSeperator.ToCharArray());

                    // When every segment is empty only separators remain, the trim leaves an empty
                    // string, and the raw AcctCode is shown instead.
                    if (string.IsNullOrEmpty(accountSegmented))
                    {
                        accountSegmented = accountNumber;
                    }

                    results.Add(new GlAccountGridObject(accountNumber, accountSegmented, row.GetValueAsString("AcctName")));
                }
            }

            return results;
        }

        //Alternative to Recursive CTE
        public static List<GlAccountGridObject> SearchGlAccountsByLevelForHana(string targetLevel, string condition)
        {
            // Non-postable accounts are loaded unfiltered and postable ones through the caller's
            // condition, so the condition narrows the returned accounts without cutting the parent
            // links Find follows.
            var accounts = new List<Account>();
            accounts.AddRange(GetAccountsForHana(false, null));
            accounts.AddRange(GetAccountsForHana(true, condition));

            // When targetLevel matches no loaded code, topA stays null and the result is empty.
            var topA = accounts.FirstOrDefault(x => x.Code == targetLevel);
            var result = new List<Account>();
            if (targetLevel == null)
            {
                // With no target, every account with empty Father is a root and its subtree is
                // collected into the one shared result list.
                foreach (var root in accounts.Where(x => string.IsNullOrEmpty(x.Father)).ToList())
                {
                    Find(root, accounts, result);
                }
            }
            else if (topA != null)
            {
                Find(topA, accounts, result);
            }

            // Non-postable inner nodes were needed only for the walk and are dropped here.
            result = result.Where(x => x.Postable).ToList();

            return result.Select(x => new GlAccountGridObject(x.Code, x.CodeFormatted, x.Name)).ToList();
        }

        /// <summary>
        /// Builds the same segment-formatted number as the SQL Server path using HANA quoting and
        /// || concatenation, and tags each Account with the postable flag it was queried with.
        /// </summary>
        private static List<Account> GetAccountsForHana(bool postable, string condition)
        {
            var sqlBuilder = new SqlBuilder();
            sqlBuilder.AppendFormat(" SELECT");
            sqlBuilder.AppendFormat("\"OACT\".\"AcctCode\",");
            sqlBuilder.AppendFormat("(SELECT TOP 1 \"ActSep\" FROM \"OADM\") AS ActSep,");
            sqlBuilder.AppendFormat("IFNULL(\"Segment_0\",'') || '_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_' ||");
            sqlBuilder.AppendFormat("IFNULL(\"Segment_1\",'')|| '_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_' ||");
            sqlBuilder.AppendFormat("IFNULL(\"Segment_2\",'') || '_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_' ||");
            sqlBuilder.AppendFormat("IFNULL(\"Segment_3\",'') || '_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_' ||");
            sqlBuilder.AppendFormat("IFNULL(\"Segment_4\",'') || '_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_' ||");
            sqlBuilder.AppendFormat("IFNULL(\"Segment_5\",'') || '_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_' ||");
            sqlBuilder.AppendFormat("IFNULL(\"Segment_6\",'') || '_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_' ||");
            sqlBuilder.AppendFormat("IFNULL(\"Segment_7\",'') || '_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_' ||");
            sqlBuilder.AppendFormat("IFNULL(\"Segment_8\",'') || '_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_' ||");
            sqlBuilder.AppendFormat("IFNULL(\"Segment_9\",'') AS AccountSegmented,");
            sqlBuilder.AppendFormat("\"OACT\".\"AcctName\",");
            sqlBuilder.AppendFormat("\"OACT\".\"FatherNum\",");
            sqlBuilder.AppendFormat("\"OACT\".\"Levels\"");
            sqlBuilder.AppendFormat("FROM \"OACT\"");
            // As in the SQL Server path, the condition must start with WHERE because the postable
            // filter follows as AND.
            if (string.IsNullOrEmpty(condition))
            {
                condition = "WHERE 1=1";
            }
            sqlBuilder.AppendFormat(condition);
            sqlBuilder.AppendFormat("AND \"OACT\".\"Postable\" = '{0}'", postable ? "Y" : "N");

            var results = new List<Account>();
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sqlBuilder.ToString(), QueryParsingOptions.ConvertIsNullToIFNull))
            {
                foreach (var row in reader.Rows)
                {
                    var accountNumber = row.GetValueAsString("AcctCode");
                    var accountSegmented = row.GetValueAsString("AccountSegmented");
                    var name = row.GetValueAsString("AcctName");
                    var seperator = row.GetValueAsString("ActSep");
                    // Same token replacement, trim and AcctCode fallback as in
                    // SearchGlAccountsByLevel.
                    var accountSegTrim = accountSegmented.Replace("_ELDERIX_ACCOUNT_SEPERATOR_KEYWORD_", seperator).TrimEnd(seperator.ToCharArray());
                    var father = row.GetValueAsString("FatherNum");
                    var level = row.GetValueAsInteger("Levels");

                    if (string.IsNullOrEmpty(accountSegTrim))
                    {
                        accountSegTrim = accountNumber;
                    }

                    results.Add(new Account(accountNumber, accountSegTrim, name, father, level, postable));
                }
            }

            return results;
        }

        /// <summary>
        /// In-memory tree node for the HANA walk; Father holds the parent code that Find uses to
        /// link children.
        /// </summary>
        internal class Account
        {
            public string Code { get; private set; }
            public string CodeFormatted { get; private set; }
            public string Name { get; private set; }
            public string Father { get; private set; }
            public int Level { get; set; }
            public bool Postable { get; set; }

            public Account(string code, string codeFormatted, string name, string father, int level, bool postable)
            {
                Code = code;
                CodeFormatted = codeFormatted;
                Name = name;
                Father = father;
                Level = level;
                Postable = postable;
            }

            public override string ToString()
            {
                return string.Format("Account: {0} - Name: {1} - Father: {2}", Code, Name, Father);
            }
        }

        /// <summary>
        /// Depth-first walk that appends top, then all its direct children as one batch, then
        /// recurses into each child, whose own check finds it already present. Example: root A with
        /// children B and C, and D under B, gives A, B, C, D. Returns the list it was given.
        /// </summary>
        internal static List<Account> Find(Account top, List<Account> all, List<Account> result)
        {
            if (result.All(x => x.Code != top.Code))
            {
                result.Add(top);
            }

            var found = all.Where(x => x.Father == top.Code).ToList();

            result.AddRange(found);

            foreach (var a in found)
            {
                Find(a, all, result);
            }

            return result;
        }
    }
}
