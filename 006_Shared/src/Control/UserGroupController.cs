/*
 * Keeps a cache of all user groups for the whole process, each group keyed by its Code. The cache
 * is built from two reads: the header table first, then the line table of users. Save writes a
 * group through the UDO's master-data object, replacing every line, and then clears the cache so
 * the next GetUserGroups reads the tables again. ResetCache does the same for callers that change
 * groups in other ways.
 */
using System.Collections.Generic;
using System.Linq;
using SBO.DataAccess;
using SBO.DI;
using Shared.Model;

namespace Shared.Control
{
    /// <summary>
    /// Reads and writes the user groups (UDO BOY_SOLVABEX_USERGROUP with its line table of users).
    /// The groups are cached after the first read; every write clears the cache.
    /// </summary>
    public static class UserGroupController
    {
        public const string Udo = "BOY_SOLVABEX_USERGROUP";
        public const string LineTable = "BOY_SOLVABEX_USERGROUPL";

        /// <summary>
        /// Null means not read yet; the same dictionary instance goes to every caller until a
        /// reset, so a change one caller makes to it shows up for all.
        /// </summary>
        private static Dictionary<string, UserGroup> _cache;

        public static bool IsCached
        {
            get { return _cache != null; }
        }

        public static void ResetCache()
        {
            _cache = null;
        }

        /// <summary>
        /// Every user group by its code, with its users.
        /// </summary>
        public static Dictionary<string, UserGroup> GetUserGroups()
        {
            if (_cache != null)
            {
                return _cache;
            }

            var groups = new Dictionary<string, UserGroup>();
            using (var reader = DataLayer.GetRecords("SELECT \"Code\", \"Name\" FROM \"@BOY_SOLVABEX_USERGROUP\" ORDER BY \"Code\"", SBO.QueryParsingOptions.NoConversion))
            {
                foreach (var row in reader.Rows)
                {
                    groups[row.GetValueAsString("Code")] = new UserGroup(row.GetValueAsString("Code"), row.GetValueAsString("Name"));
                }
            }

            // Lines are read after the headers and ordered by LineId, so each group's users keep
            // the order they were entered in.
            using (var reader = DataLayer.GetRecords("SELECT \"Code\", \"U_BOY_USER\" FROM \"@BOY_SOLVABEX_USERGROUPL\" ORDER BY \"Code\", \"LineId\"", SBO.QueryParsingOptions.NoConversion))
            {
                foreach (var row in reader.Rows)
                {
                    UserGroup group;
                    // Lines whose Code has no header row are skipped, and so are lines with an
                    // empty user.
                    if (groups.TryGetValue(row.GetValueAsString("Code"), out group) && !string.IsNullOrEmpty(row.GetValueAsString("U_BOY_USER")))
                    {
                        group.Lines.Add(new UserGroupLine(row.GetValueAsString("U_BOY_USER")));
                    }
                }
            }

            _cache = groups;
            return groups;
        }

        /// <summary>
        /// Adds the group, or replaces name and users of the group with its code.
        /// </summary>
        public static void Save(UserGroup userGroup)
        {
            var udo = new B1UserObjectMasterData(Udo);
            // Exists asks the table directly rather than the cache, so a group added since the
            // last read still counts.
            bool exists = Exists(userGroup.Code);
            if (exists)
            {
                udo.GetByKey(userGroup.Code);
            }

            udo["Code"].Value = userGroup.Code;
            udo["Name"].Value = userGroup.Name;
            var lines = udo.Childs[LineTable].Lines;
            // Removing from the last index down keeps the lower indices valid while lines are
            // taken out; every old line goes, so the saved users are exactly those of userGroup.
            for (int i = lines.Count - 1; i >= 0; i--)
            {
                lines.Remove(i);
            }

            // Blank user codes are dropped and the rest trimmed, so a saved code can differ by its
            // spaces from the one in userGroup.
            foreach (var line in userGroup.Lines.Where(l => !string.IsNullOrWhiteSpace(l.UserCode)))
            {
                lines.Add()["U_BOY_USER"].Value = line.UserCode.Trim();
            }

            if (exists)
            {
                udo.Update();
            }
            else
            {
                udo.Add();
            }

            // Cleared after every save so the next GetUserGroups shows the written group.
            ResetCache();
        }

        public static bool Exists(string code)
        {
            var command = new B1RecordsetCommand("SELECT COUNT(*) AS \"N\" FROM \"@BOY_SOLVABEX_USERGROUP\" WHERE \"Code\" = @Code", SBO.QueryParsingOptions.NoConversion);
            command.AddParameter("@Code", code);
            return command.ExecuteAndGetIntegerValue() > 0;
        }

        /// <summary>
        /// The first code "UG&lt;n&gt;" that no group has yet.
        /// </summary>
        public static string GetNextCode()
        {
            var groups = GetUserGroups();
            // Counting starts after the number of groups: with UG1 and UG3 stored, the count is 2,
            // so UG3 is tried first, found taken, and UG4 is returned; UG2 is never tried.
            int number = groups.Count + 1;
            while (groups.ContainsKey("UG" + number))
            {
                number++;
            }

            return "UG" + number;
        }
    }
}
