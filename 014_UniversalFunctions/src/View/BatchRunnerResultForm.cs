using System.Collections.Generic;
using System.Linq;
using Elderix.Utilities.FileHandler.Model;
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
            // A matrix on user data sources, as a batch's runner thread opens the form and data
            // tables may only be used on the UI thread.
            B1Form form = DesignForm();
            try
            {
                form.Freeze();
                B1Matrix lines = form.Matrixes[Matrix.Result];
                foreach (UniversalFunctionGenerationStatus status in result)
                {
                    form.UserDatasources[Matrix.Columns.Key].ValueAsString = status.Key ?? string.Empty;
                    form.UserDatasources[Matrix.Columns.Success].ValueAsString = status.Success ? "Y" : "N";
                    form.UserDatasources[Matrix.Columns.Message].ValueAsString = status.Message ?? string.Empty;
                    lines.AddRow();
                }

                lines.AutoResizeColumns();
            }
            finally
            {
                form.UnFreeze();
            }
        }

        /// <summary>
        /// Opens a new result form with a line a file-handler entry; only a success counts as
        /// one.
        /// </summary>
        public static void OpenForm(IEnumerable<FileHandlerResultEntry> entries)
        {
            OpenForm(entries
                .Select(x => new UniversalFunctionGenerationStatus(x.TargetKey, x.FileHandlerResultStatus == FileHandlerResultStatus.Success, x.ToString()))
                .ToList());
        }

        private static B1Form DesignForm()
        {
            B1Form form = B1Form.GetFromXml(FormType);
            if (form != null)
            {
                return form;
            }

            form = new B1Form(Translation.Result, FormType, BoFormBorderStyle.fbs_Sizable, 700, 400);
            form.UserDatasources.Add(Matrix.Columns.Key, BoDataType.dt_SHORT_TEXT, 254);
            form.UserDatasources.Add(Matrix.Columns.Success, BoDataType.dt_SHORT_TEXT, 1);
            form.UserDatasources.Add(Matrix.Columns.Message, BoDataType.dt_LONG_TEXT);
            B1Matrix lines = form.Matrixes.Add(Matrix.Result, 670, 310, BoMatrixSelect.ms_None);
            lines.Columns.AddEditText(Matrix.Columns.Key, SboTranslation.Code, 120, false, true, null, Matrix.Columns.Key);
            lines.Columns.AddCheckBox(Matrix.Columns.Success, Translation.Result, 60, false, true, null, Matrix.Columns.Success);
            lines.Columns.AddEditText(Matrix.Columns.Message, SboTranslation.Description, 470, false, true, null, Matrix.Columns.Message);
            lines.Move(5, 5);
            // The only button has the client's close id "2", so pressing it closes the form.
            form.Buttons.AddOk("2", SboTranslation.Ok);
            form.AddSupportForHebrewLanguage();
            form.SaveToXML();
            return form;
        }

        private struct Matrix
        {
            public const string Result = "BOY_M1";

            /// <summary>
            /// Each also the user data source of its column.
            /// </summary>
            public struct Columns
            {
                public const string Key = "BOY_U1";
                public const string Success = "BOY_U2";
                public const string Message = "BOY_U3";
            }
        }
    }
}
