using System;
using SAPbouiCOM;
using SBO.AddonLogic.LRF;
using SBO.UI;
using UniversalFunctions.Model;
using DataColumn = System.Data.DataColumn;
using DataTable = System.Data.DataTable;

namespace UniversalFunctions.Functions.SqlReport.View
{
    /// <summary>
    /// A SQL report set up to show as a chart. The client's forms have no chart item, so the
    /// form shows the chart's data: one row per category, one column per series.
    /// </summary>
    public static class SqlReportChartForm
    {
        public const string FormType = "BOY_41_SQLCHART";

        private struct Datatables
        {
            public const string Data = "BOY_DT1";
        }

        private struct Grids
        {
            public const string Data = "BOY_G1";
        }

        /// <summary>
        /// Opens a new form in the report's size with the rows of the report's SQL.
        /// </summary>
        /// <param name="data">The rows, as SqlToDataLayerController.CreateDataTable gives them.</param>
        /// <param name="chartLayout">The chart's layout; not used, as nothing is drawn.</param>
        /// <param name="universalFunctionCode">The report's universal function; not used.</param>
        /// <param name="title">The form's title.</param>
        /// <param name="sqlReport">The report's settings (the form's size).</param>
        public static void OpenForm(DataTable data, string chartLayout, string universalFunctionCode, string title,
                                    ConfigurationSqlReport sqlReport)
        {
            var form = new B1Form(title, FormType, BoFormBorderStyle.fbs_Sizable, sqlReport.FormWidth, sqlReport.FormHeight);
            var dataTable = form.DataTables.Add(Datatables.Data);
            foreach (DataColumn column in data.Columns)
            {
                dataTable.Columns.Add(column.ColumnName, GetFieldType(column.DataType), column.DataType == typeof(string) ? 254 : 0);
            }

            dataTable.Rows.Add(data.Rows.Count);
            for (var row = 0; row < data.Rows.Count; row++)
            {
                for (var column = 0; column < data.Columns.Count; column++)
                {
                    dataTable.SetValue(column, row, data.Rows[row][column]);
                }
            }

            // As in the grid report, 25 units of width and 70 of height are left for the margins
            // and the button row.
            var grid = form.Grids.Add(Grids.Data, dataTable, sqlReport.FormWidth - 25, sqlReport.FormHeight - 70, BoMatrixSelect.ms_None);
            grid.Move(5, 5);
            grid.Enabled = false;
            foreach (DataColumn column in data.Columns)
            {
                grid.Columns[column.ColumnName].TitleObject.Caption = column.Caption;
            }

            grid.AutoResizeColumns();
            form.Buttons.AddCancel("2", SboTranslation.Close);
            form.UnFreeze();
        }

        private static BoFieldsType GetFieldType(Type type)
        {
            if (type == typeof(int))
            {
                return BoFieldsType.ft_Integer;
            }

            if (type == typeof(double))
            {
                return BoFieldsType.ft_Float;
            }

            if (type == typeof(DateTime))
            {
                return BoFieldsType.ft_Date;
            }

            return BoFieldsType.ft_AlphaNumeric;
        }
    }
}
