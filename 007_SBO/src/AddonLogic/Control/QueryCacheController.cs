using System;
using System.Collections.Generic;
using SBO.AddonLogic.Model;
using SBO.DI;
using SBO.Logging;

namespace SBO.AddonLogic.Control
{
    /// <summary>
    /// Converts the add-on's T-SQL to HANA SQL once per statement and keeps the result, in memory
    /// and in @BOY_SBO_QUERYCACHE, so a statement already converted by this converter version is
    /// not converted again.
    /// </summary>
    public static class QueryCacheController
    {
        /// <summary>
        /// Raised when the converter changes, so translations stored by an older one are redone.
        /// </summary>
        private const int ConverterVersion = 1;

        private static Dictionary<string, string> _cache;
        private static HashSet<string> _converted;

        /// <summary>
        /// The HANA form of a T-SQL statement. A statement that is itself a cached translation is
        /// returned as it is. When the cache table cannot be read or written (before the framework
        /// tables exist), the statement is still converted.
        /// </summary>
        public static string GetHanaFromTsql(string tsql)
        {
            LoadCache();

            string hana;
            if (_cache.TryGetValue(tsql, out hana))
            {
                return hana;
            }
            if (_converted.Contains(tsql))
            {
                return tsql;
            }

            hana = Elderix.TSQLToHANA.Converter.ConvertToHANA(tsql, true);
            _cache[tsql] = hana;
            _converted.Add(hana);

            try
            {
                B1UserTable.AddRecordWithGuidAsCode(new QueryCache(tsql, hana, ConverterVersion), true);
            }
            catch (Exception e)
            {
                Log.WriteDefaultLogEntry("Could not store the HANA translation in the query cache: " + e.Message, LogEntryType.Warning);
            }
            return hana;
        }

        private static void LoadCache()
        {
            if (_cache != null)
            {
                return;
            }
            _cache = new Dictionary<string, string>();
            _converted = new HashSet<string>();
            try
            {
                var cmd = new B1RecordsetCommand("SELECT \"U_BOY_TSQL\", \"U_BOY_HANA\" FROM \"@BOY_SBO_QUERYCACHE\" WHERE \"U_BOY_VERSION\" = @Version", QueryParsingOptions.NoConversion);
                cmd.AddParameter("@Version", ConverterVersion);
                foreach (B1RecordsetRow row in cmd.Execute().Rows)
                {
                    _cache[row.GetValueAsString("U_BOY_TSQL")] = row.GetValueAsString("U_BOY_HANA");
                    _converted.Add(row.GetValueAsString("U_BOY_HANA"));
                }
            }
            catch (Exception e)
            {
                Log.WriteDefaultLogEntry("Could not read the query cache: " + e.Message, LogEntryType.Warning);
            }
        }
    }
}
