using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using SAPbouiCOM;
using SBO.AddonLogic.LRF;
using SBO.UI;

namespace MasterDataManager.Shared.View
{
    /// <summary>
    /// Result of a manager's run: one row a record with its outcome, key (a link to the record
    /// of the object type), name and note, and the counts of successes and errors in the title.
    /// </summary>
    public static class UpdateResultForm
    {
        public const string FormType = "BOY_81_UR";

        /// <summary>
        /// A matrix on user data sources, as the managers open the form from their background
        /// task and data tables may only be used on the UI thread. Each column's data source has
        /// the column's uid.
        /// </summary>
        private struct Matrix
        {
            public const string Uid = "BOY_UR_M1";

            public struct Columns
            {
                public const string Success = "BOY_UR_A";
                public const string Key = "BOY_UR_B";
                public const string Name = "BOY_UR_C";
                public const string Note = "BOY_UR_D";
            }
        }

        public static void OpenForm(ResultEntryCollection results, string objectType)
        {
            var form = new B1Form(string.Format(Translation.ResultXSuccessfulYFailed, results.Count - results.CountError, results.CountError), FormType, BoFormBorderStyle.fbs_Sizable, 700, 400);
            using (form.Freeze())
            {
                form.UserDatasources.Add(Matrix.Columns.Success, BoDataType.dt_SHORT_TEXT, 1);
                form.UserDatasources.Add(Matrix.Columns.Key, BoDataType.dt_SHORT_TEXT, 50);
                form.UserDatasources.Add(Matrix.Columns.Name, BoDataType.dt_SHORT_TEXT, 254);
                form.UserDatasources.Add(Matrix.Columns.Note, BoDataType.dt_LONG_TEXT);
                var matrix = form.Matrixes.Add(Matrix.Uid, 680, 340, BoMatrixSelect.ms_None);
                matrix.Move(5, 5);
                matrix.Columns.AddCheckBox(Matrix.Columns.Success, Translation.Success, 50, false, true, null, Matrix.Columns.Success);
                var key = matrix.Columns.Add(Matrix.Columns.Key, BoFormItemTypes.it_LINKED_BUTTON, Translation.Key, 100, false);
                key.DataBind.SetBound(true, string.Empty, Matrix.Columns.Key);
                key.LinkedObjectType = objectType;
                matrix.Columns.AddEditText(Matrix.Columns.Name, SboTranslation.Name, 200, false, true, null, Matrix.Columns.Name);
                matrix.Columns.AddEditText(Matrix.Columns.Note, Translation.Note, 300, false, true, null, Matrix.Columns.Note);

                foreach (var result in results)
                {
                    form.UserDatasources[Matrix.Columns.Success].ValueAsString = result.Success ? "Y" : "N";
                    form.UserDatasources[Matrix.Columns.Key].ValueAsString = result.Ref1 ?? string.Empty;
                    form.UserDatasources[Matrix.Columns.Name].ValueAsString = result.Ref2 ?? string.Empty;
                    form.UserDatasources[Matrix.Columns.Note].ValueAsString = result.Note ?? string.Empty;
                    matrix.AddRow();
                }
                matrix.AutoResizeColumns();

                form.Buttons.AddOk("1", SboTranslation.Ok);
            }
        }
    }
}
