/*
 * Fills the keywords of an action text in a fixed order: report keys, then company keywords, then
 * data source fields, then form items. Each step replaces every occurrence as plain text. A value
 * inserted by an early step that contains later syntax is therefore replaced again by the later
 * steps.
 */
using System.Globalization;
using B1Print.Model;
using SBO.Businesslogic;
using SBO.UI;

namespace B1Print.Control.UI
{
    /// <summary>
    /// Fills the keywords of an action's text from the form: the report keywords DocKey@ and
    /// ObjectId@, the company keywords ($[USER], …), $[TABLE.Field] from the form's data sources
    /// and $[$item.column] from its items, each with its plain value.
    /// </summary>
    public static class UiKeywordMapper
    {
        public static string ReplaceKeywords(B1Form eventForm, string text, string formDataObjectKey, int? lang, EventParameters eventParameters)
        {
            // Null text becomes an empty string, and empty text is returned without reading the
            // form.
            if (string.IsNullOrEmpty(text))
            {
                return text ?? string.Empty;
            }

            // A key passed by the caller wins over the key read from the form.
            string docKey = formDataObjectKey ?? string.Format(CultureInfo.InvariantCulture, "{0}", B1CrystalReportKeywords.GetCrystalReportDocKey(eventForm));
            text = text.Replace(B1CrystalReportKeywords.DocKey, docKey);
            text = text.Replace(B1CrystalReportKeywords.ObjectId, string.Format(CultureInfo.InvariantCulture, "{0}", B1CrystalReportKeywords.GetCrystalReportObjectId(eventForm.TypeEx)));
            text = B1DynamicSyntax.SpecialKeywords.ReplaceUser(text);
            text = B1DynamicSyntax.SpecialKeywords.ReplaceUserName(text);
            text = B1DynamicSyntax.SpecialKeywords.ReplaceDatabaseName(text);
            text = B1DynamicSyntax.SpecialKeywords.ReplaceCompanyName(text);
            text = B1DynamicSyntax.SpecialKeywords.ReplaceServerDate(text);

            foreach (DatasourceMatch match in B1DynamicSyntax.GetDatasourceMatches(text))
            {
                // A data source missing from the form gives an empty value instead of an error,
                // and found values are trimmed.
                string value = eventForm.DBDatasources.Contains(match.TableUid) ? eventForm.DBDatasources[match.TableUid].GetValueAsString(match.FieldUid).Trim() : string.Empty;
                text = text.Replace(match.OriginalPattern, value);
            }

            foreach (ItemMatch match in B1DynamicSyntax.GetItemPatternMatches(text))
            {
                string value = DynamicItemData.ReplaceDynamicKeywordsWithData(0, eventForm, "'" + match.OriginalPattern + "'", string.Empty);
                // The pattern is quoted before filling, and the result's first and last characters
                // are cut, e.g. a 5-character result 'ABC' becomes ABC. Results shorter than two
                // characters are kept whole.
                text = text.Replace(match.OriginalPattern, value.Length >= 2 ? value.Substring(1, value.Length - 2) : value);
            }

            return text;
        }
    }
}
