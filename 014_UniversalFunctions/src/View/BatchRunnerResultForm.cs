using System.Collections.Generic;
using SAPbouiCOM;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.FormItems;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;
using BoFormBorderStyle = SAPbouiCOM.BoFormBorderStyle;

namespace UniversalFunctions.View
{
    /// <summary>
    /// Shows the outcome of a batch run, one line a record: its key, whether it went well and the
    /// message.
    /// </summary>
    public static class BatchRunnerResultForm
    {
        /// <summary>
        /// Form type id.
        /// </summary>
        public const string FormType = "BOY_41_BATCHRSERFROM";

        /// <summary>
        /// Opens a new result form with the lines.
        /// </summary>
        public static void OpenForm(List<UniversalFunctionGenerationStatus> result)
        {
            B1Form form = DesignForm();
            try
            {
                form.Freeze();
                B1DataTable lines = form.DataTables[DataTable.Uid];
                lines.Rows.Add(result.Count);
                for (int row = 0; row < result.Count; row++)
                {
                    lines.SetValue(DataTable.Columns.Key, row, result[row].Key ?? string.Empty);
                    lines.SetValue(DataTable.Columns.Success, row, result[row].Success ? "Y" : "N");
                    lines.SetValue(DataTable.Columns.Message, row, result[row].Message ?? string.Empty);
                }

                B1Grid grid = form.Grids[Grid.Result];
                B1GridColumn key = grid.Columns[DataTable.Columns.Key];
                key.TitleObject.Caption = SboTranslation.Code;
                key.Editable = false;
                B1GridColumnCheckBox success = grid.CheckBoxColumns[DataTable.Columns.Success];
                success.TitleObject.Caption = Translation.Result;
                success.Editable = false;
                B1GridColumn message = grid.Columns[DataTable.Columns.Message];
                message.TitleObject.Caption = SboTranslation.Description;
                message.Editable = false;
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

            form = new B1Form(Translation.Result, FormType, BoFormBorderStyle.fbs_Sizable, 700, 400);
            B1DataTable lines = form.DataTables.Add(DataTable.Uid);
            lines.Columns.Add(DataTable.Columns.Key, BoFieldsType.ft_AlphaNumeric, 254);
            lines.Columns.Add(DataTable.Columns.Success, BoFieldsType.ft_AlphaNumeric, 1);
            lines.Columns.Add(DataTable.Columns.Message, BoFieldsType.ft_Text);
            B1Grid grid = form.Grids.Add(Grid.Result, lines, 670, 310, BoMatrixSelect.ms_None);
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

            public struct Columns
            {
                public const string Key = "BOY_DT1a";
                public const string Success = "BOY_DT1b";
                public const string Message = "BOY_DT1c";
            }
        }

        private struct Grid
        {
            public const string Result = "BOY_G1";
        }
    }
}
