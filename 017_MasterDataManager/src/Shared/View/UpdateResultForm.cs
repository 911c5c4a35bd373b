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

        private struct DataTable
        {
            public const string Uid = "BOY_UR_DT1";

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
                var dataTable = form.DataTables.Add(DataTable.Uid);
                dataTable.Columns.Add(DataTable.Columns.Success, BoFieldsType.ft_AlphaNumeric, 1);
                dataTable.Columns.Add(DataTable.Columns.Key, BoFieldsType.ft_AlphaNumeric, 50);
                dataTable.Columns.Add(DataTable.Columns.Name, BoFieldsType.ft_AlphaNumeric, 254);
                dataTable.Columns.Add(DataTable.Columns.Note, BoFieldsType.ft_Text, 254);

                dataTable.Rows.Add(results.Count);
                for (var i = 0; i < results.Count; i++)
                {
                    dataTable.SetValue(DataTable.Columns.Success, i, results[i].Success ? "Y" : "N");
                    dataTable.SetValue(DataTable.Columns.Key, i, results[i].Ref1 ?? string.Empty);
                    dataTable.SetValue(DataTable.Columns.Name, i, results[i].Ref2 ?? string.Empty);
                    dataTable.SetValue(DataTable.Columns.Note, i, results[i].Note ?? string.Empty);
                }

                var grid = form.Grids.Add("BOY_UR_G1", dataTable, 680, 340, BoMatrixSelect.ms_None);
                grid.Move(5, 5);
                grid.CheckBoxColumns[DataTable.Columns.Success].TitleObject.Caption = Translation.Success;
                grid.CheckBoxColumns[DataTable.Columns.Success].Editable = false;
                var key = grid.EditTextColumns[DataTable.Columns.Key];
                key.TitleObject.Caption = Translation.Key;
                key.LinkedObjectType = objectType;
                key.Editable = false;
                grid.EditTextColumns[DataTable.Columns.Name].TitleObject.Caption = SboTranslation.Name;
                grid.EditTextColumns[DataTable.Columns.Name].Editable = false;
                grid.EditTextColumns[DataTable.Columns.Note].TitleObject.Caption = Translation.Note;
                grid.EditTextColumns[DataTable.Columns.Note].Editable = false;
                grid.AutoResizeColumns();

                form.Buttons.AddOk("1", SboTranslation.Ok);
            }
        }
    }
}
