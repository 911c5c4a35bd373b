using System;
using FunctionButtons.LRF;
using SAPbouiCOM;
using SBO;
using SBO.AddonLogic.LRF;
using SBO.DI;
using SBO.UI;
using SBO.UI.FormItems;

namespace FunctionButtons.View.FunctionExecution
{
    /// <summary>
    /// Function 038: runs one of the company's saved user queries (OUQR), named by its name or its
    /// number, and shows its result in a window.
    /// </summary>
    public static class UserQuery
    {
        /// <summary>Form type of the result window.</summary>
        public const string FormType = "BOY_BUTTON_UQ";

        private const string DataTableUid = "BOY_DT1";
        private const string GridUid = "BOY_G1";

        /// <summary>
        /// Finds the saved query and opens its result; a query that does not exist or fails is
        /// reported in the status bar.
        /// </summary>
        public static void Execute(string query)
        {
            query = (query ?? string.Empty).Trim();
            int number;
            B1RecordsetCommand command;
            if (int.TryParse(query, out number))
            {
                command = new B1RecordsetCommand("SELECT \"QName\", \"QString\" FROM \"OUQR\" WHERE \"IntrnalKey\" = @Key", QueryParsingOptions.NoConversion);
                command.AddParameter("@Key", number);
            }
            else
            {
                command = new B1RecordsetCommand("SELECT \"QName\", \"QString\" FROM \"OUQR\" WHERE \"QName\" = @Name", QueryParsingOptions.NoConversion);
                command.AddParameter("@Name", query);
            }
            B1Recordset recordset = command.Execute();
            if (recordset.EoF)
            {
                Notification.StatusbarError(Translation.UserQueryNotFound + ": " + query);
                return;
            }

            B1Form form = DesignForm();
            try
            {
                form.Title = recordset.GetValueAsString("QName");
                // Saved queries are written for the company's database, so they run unconverted.
                form.DataTables[DataTableUid].ExecuteQuery(recordset.GetValueAsString("QString"), QueryParsingOptions.NoConversion);
            }
            catch (Exception exception)
            {
                form.Close();
                Notification.StatusbarError(Translation.UserQueryFailed + ": " + exception.Message);
                return;
            }
            try
            {
                form.Freeze();
                B1Grid grid = form.Grids[GridUid];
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
            form = new B1Form(Translation.UserQuery, FormType, BoFormBorderStyle.fbs_Sizable, 700, 400);
            B1DataTable result = form.DataTables.Add(DataTableUid);
            B1Grid grid = form.Grids.Add(GridUid, result, 670, 310, BoMatrixSelect.ms_None);
            grid.Move(5, 5);
            // The client's close id "2" closes the window without a handler.
            form.Buttons.AddOk("2", SboTranslation.Ok);
            form.SaveToXML();
            return form;
        }
    }
}
