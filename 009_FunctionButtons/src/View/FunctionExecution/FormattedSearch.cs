using FunctionButtons.LRF;
using SBO;
using SBO.Businesslogic;
using SBO.DI;
using SBO.UI;
using SBO.UI.FormItems;

namespace FunctionButtons.View.FunctionExecution
{
    /// <summary>
    /// Function 000: runs the formatted search the user defined in the client on the button's
    /// hidden field (CSHS: form type, item, query of OUQR) and writes its first value into the
    /// target item or matrix cell.
    /// </summary>
    public static class FormattedSearch
    {
        /// <summary>
        /// Runs the query of the formatted search on formattedSearchField, its dynamic keywords
        /// filled from the form, and writes the value into target (the hidden field itself when no
        /// target is set); with a target column, into that column's row named by targetIdentifier
        /// (FIRST, LAST, LAST-1, FOCUSED or a row number; else the focused row, else the last).
        /// </summary>
        public static void Execute(string target, string formattedSearchField, string targetColumn, string targetIdentifier, B1Form form)
        {
            var command = new B1RecordsetCommand("SELECT T1.\"QString\" FROM \"CSHS\" T0 JOIN \"OUQR\" T1 ON T1.\"IntrnalKey\" = T0.\"QueryId\" WHERE T0.\"FormID\" = @Form AND T0.\"ItemID\" = @Item AND T0.\"ActionT\" = 2", QueryParsingOptions.NoConversion);
            command.AddParameter("@Form", form.TypeEx);
            command.AddParameter("@Item", formattedSearchField);
            string sql = command.ExecuteAndGetStringValue();
            if (sql.Length == 0)
            {
                Notification.StatusbarError(Translation.NoFormattedSearchOnButton);
                return;
            }

            sql = UniversalFunctions.Module.ReplaceSpecialKeywords(DynamicItemData.ReplaceDynamicKeywordsWithData(0, form, sql, string.Empty), true);
            B1Recordset result = B1Recordset.DoQuery(sql, QueryParsingOptions.NoConversion);
            string value = result.EoF ? string.Empty : result[0].Value.ToString();

            if (string.IsNullOrEmpty(target))
            {
                target = formattedSearchField;
            }
            if (string.IsNullOrEmpty(targetColumn) || targetColumn == "0" || targetColumn == "-1")
            {
                form.Items[target].ItemValue = value;
                return;
            }
            B1Matrix matrix = form.Matrixes[target];
            matrix.Columns[targetColumn].SetValue(GetRow(matrix, (targetIdentifier ?? string.Empty).Trim().ToUpperInvariant()), value);
        }

        private static int GetRow(B1Matrix matrix, string identifier)
        {
            int row;
            switch (identifier)
            {
                case "FIRST":
                    return 1;
                case "LAST":
                    return matrix.VisualRowCount;
                case "LAST-1":
                    return matrix.VisualRowCount - 1;
                default:
                    if (int.TryParse(identifier, out row))
                    {
                        return row;
                    }
                    B1MatrixRow focused = matrix.GetCellFocus();
                    return focused != null ? focused.Row : matrix.VisualRowCount;
            }
        }
    }
}
