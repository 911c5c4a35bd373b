using System;
using SAPbouiCOM;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.FormItems;
using UniversalFunctions.LRF;
using BoFormBorderStyle = SAPbouiCOM.BoFormBorderStyle;

namespace UniversalFunctions.View
{
    /// <summary>
    /// Shows what the SQL of a batch gives now, read-only: the records a scheduled run would take.
    /// </summary>
    public static class ScheduleFormPreview
    {
        /// <summary>
        /// Form type id.
        /// </summary>
        public const string FormType = "BOY_41_SCHPREV";

        /// <summary>
        /// Runs the SQL and opens a new preview form with its result.
        /// </summary>
        public static void OpenForm(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                Notification.StatusbarError(SboTranslation.NoSqlProvided);
                return;
            }

            B1Form form = DesignForm();
            try
            {
                form.DataTables[DataTable.Uid].ExecuteQuery(sql);
            }
            catch (Exception exception)
            {
                Notification.MessageBox(Translation.ErrorSelectingData + ": " + exception.Message);
                form.Close();
                return;
            }

            try
            {
                form.Freeze();
                B1Grid grid = form.Grids[Grid.Result];
                foreach (B1GridColumn column in grid.Columns)
                {
                    column.Editable = false;
                }

                grid.AutoResizeColumns();
            }
            finally
            {
                form.UnFreeze();
            }
        }

        private static B1Form DesignForm()
        {
            B1Form form = B1Form.GetFromXml(FormType);
            if (form != null)
            {
                return form;
            }

            form = new B1Form(Translation.Preview, FormType, BoFormBorderStyle.fbs_Sizable, 700, 400);
            B1DataTable result = form.DataTables.Add(DataTable.Uid);
            B1Grid grid = form.Grids.Add(Grid.Result, result, 670, 310, BoMatrixSelect.ms_None);
            grid.Move(5, 5);
            // The only button has the client's close id "2", so pressing it closes the form.
            form.Buttons.AddOk("2", SboTranslation.Ok);
            form.AddSupportForHebrewLanguage();
            form.SaveToXML();
            return form;
        }

        private struct DataTable
        {
            public const string Uid = "BOY_DT1";
        }

        private struct Grid
        {
            public const string Result = "BOY_G1";
        }
    }
}
