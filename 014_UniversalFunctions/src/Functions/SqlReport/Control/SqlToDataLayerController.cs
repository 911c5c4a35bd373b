/*
 * Runs a report's SQL through the configured read-only data layer and copies the result into a
 * System.Data table. Columns are first added as text, then retyped from the first row's column
 * types, then filled row by row with values read as those types. The report's format string is
 * applied last; it sets captions and removes hidden columns, so its column numbers follow the
 * query's column order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using SBO.DataAccess;
using UniversalFunctions.Model;

namespace UniversalFunctions.Functions.SqlReport.Control
{
    /// <summary>
    /// Runs the SQL of a report shown as a chart and hands its rows over as a data table.
    /// </summary>
    public class SqlToDataLayerController
    {
        private const string CaptionPrefix = "CAP:";
        private const string HideKeyword = "HIDE";

        /// <summary>
        /// One column per column of the result, typed after the first row (text when there are
        /// no rows). As in the grid, a "CAP:" format part of the report becomes the column's
        /// caption and a column formatted "HIDE" is left out.
        /// </summary>
        public DataTable CreateDataTable(string sql, ConfigurationSqlReport config)
        {
            var table = new DataTable();
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql))
            {
                for (var i = 0; i < reader.ColumnCount; i++)
                {
                    table.Columns.Add(reader.GetColumnName(i), typeof(string));
                }

                var firstRow = true;
                foreach (var row in reader.Rows)
                {
                    if (firstRow)
                    {
                        // Retyping happens here, before the first Rows.Add, because a DataColumn's
                        // DataType cannot be changed once the table holds rows; with an empty
                        // result every column stays string.
                        for (var i = 0; i < reader.ColumnCount; i++)
                        {
                            table.Columns[i].DataType = GetType(row.GetColumnType(i));
                        }

                        firstRow = false;
                    }

                    // Each row gets a new array because Rows.Add takes the values as one item
                    // array, in column order.
                    var values = new object[reader.ColumnCount];
                    for (var i = 0; i < reader.ColumnCount; i++)
                    {
                        // Every row is read by the type fixed from the first row, not by that
                        // row's own column types.
                        values[i] = GetValue(row, i, table.Columns[i].DataType);
                    }

                    table.Rows.Add(values);
                }
            }

            ApplyFormat(table, config.Format);
            return table;
        }

        private static Type GetType(DataLayerColumnType columnType)
        {
            switch (columnType)
            {
                case DataLayerColumnType.Integer:
                    return typeof(int);
                case DataLayerColumnType.Double:
                    return typeof(double);
                case DataLayerColumnType.DateTime:
                    return typeof(DateTime);
                default:
                    // Any data layer type other than Integer, Double and DateTime is shown as
                    // text.
                    return typeof(string);
            }
        }

        private static object GetValue(IDataLayerReaderRow row, int index, Type type)
        {
            if (type == typeof(int))
            {
                return row.GetValueAsInteger(index);
            }

            if (type == typeof(double))
            {
                return row.GetValueAsDouble(index);
            }

            if (type == typeof(DateTime))
            {
                return row.GetValueAsDateTime(index);
            }

            return row.GetValueAsString(index);
        }

        /// <summary>
        /// Reads the entries "N[part|part]" of the format (N counts columns from 1).
        /// </summary>
        private static void ApplyFormat(DataTable table, string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return;
            }

            var hidden = new List<DataColumn>();
            foreach (var entry in format.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var bracket = entry.IndexOf("[", StringComparison.Ordinal);
                // For the entry "3[HIDE|CAP:Total]", bracket is 1 and the number before it gives
                // index 2, the third column.
                var columnIndex = Convert.ToInt32(entry.Substring(0, bracket), CultureInfo.InvariantCulture) - 1;
                // Column numbers below 1 or past the last column are ignored rather than raising
                // an error.
                if (columnIndex < 0 || columnIndex >= table.Columns.Count)
                {
                    continue;
                }

                var column = table.Columns[columnIndex];
                // Drops the opening bracket and the entry's last character. For
                // "3[HIDE|CAP:Total]" (length 17) this is Substring(2, 14), giving
                // "HIDE|CAP:Total".
                foreach (var part in entry.Substring(bracket + 1, entry.Length - bracket - 2).Split('|'))
                {
                    if (part.ToUpperInvariant() == HideKeyword)
                    {
                        hidden.Add(column);
                    }
                    else if (part.ToUpperInvariant().StartsWith(CaptionPrefix))
                    {
                        // The prefix is matched in any case, but the caption keeps its own case:
                        // "cap:Total" gives "Total".
                        column.Caption = part.Substring(CaptionPrefix.Length);
                    }
                }
            }

            // Removal waits until every entry is read, because removing a column shifts the
            // indexes that later entries count by.
            foreach (var column in hidden)
            {
                table.Columns.Remove(column);
            }
        }
    }
}
