/*
 * Shared helper for the setters that puts a record key into SQL: text before the scalar query
 * runs.
 */
using System.Text.RegularExpressions;

namespace MasterDataManager.Shared.Control
{
    /// <summary>
    /// Performs SQL:, PROPERTY: replacements
    /// </summary>
    public class SetterKeywordReplacer
    {
        protected static string ReplaceDocKeyWithData(string key, string replace)
        {
            var gridDataRegEx = new Regex(@"Dockey@", RegexOptions.IgnoreCase);
            string escapedKey = key == null ? null : key.Replace("'", "''");
            // Each DocKey@, in any case, becomes the key with single quotes doubled, so ab'c
            // becomes ab''c; the evaluator keeps any $ in the key literal.
            return gridDataRegEx.Replace(replace, match => escapedKey);
        }
    }
}
