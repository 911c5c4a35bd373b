/*
 * Shows one row per import entry in a new form, with the counts of created and failed entries in
 * the title. The entries are listed once, counted for the title, and then written row by row into
 * a matrix. Each matrix column is bound to a user data source of the same uid. For each entry the
 * loop sets the four data sources and then adds a row that takes their values. An entry that is
 * neither Ok nor Error counts toward neither title number and shows as already existing.
 */
using System.Collections.Generic;
using System.Linq;
using MasterDataManager.LRF;
using MasterDataManager.MetaDataManager.Model;
using SAPbouiCOM;
using SBO.AddonLogic.LRF;
using SBO.UI;

namespace MasterDataManager.MetaDataManager.View
{
    /// <summary>
    /// Result of a metadata import: one row an item with its type, name, outcome and error, and
    /// the counts of created and failed items in the title.
    /// </summary>
    public static class MetadataManagerImportResultForm
    {
        /// <summary>
        /// Each call creates a new form of this type; nothing is loaded from stored XML.
        /// </summary>
        public const string FormType = "BOY_81_MDMFIR";

        /// <summary>
        /// A matrix on user data sources, each column's data source having the column's uid.
        /// </summary>
        private struct Matrix
        {
            public const string Uid = "BOY_M1";

            public struct Columns
            {
                /// <summary>
                /// Column uids double as the uids of their user data sources, which the column
                /// binding relies on.
                /// </summary>
                public const string Type = "BOY_M1A";
                public const string Name = "BOY_M1B";
                public const string Result = "BOY_M1C";
                public const string Note = "BOY_M1D";
            }
        }

        public static void ShowResult(IEnumerable<ImportResultEntry> results)
        {
            // Listing the results once makes the counts and the loop use the same entries, even if
            // the sequence can only be read once.
            var entries = results.ToList();
            // With 3 Ok, 1 Error and 2 other entries, the title gets 3 and 1, and all 6 rows are
            // still listed.
            var form = new B1Form(string.Format(Translation.ResultXSuccessfulYFailed, entries.Count(x => x.ImportResult == ImportResult.Ok),
                entries.Count(x => x.ImportResult == ImportResult.Error)), FormType, BoFormBorderStyle.fbs_Sizable, 700, 400);
            using (form.Freeze())
            {
                form.UserDatasources.Add(Matrix.Columns.Type, BoDataType.dt_SHORT_TEXT, 50);
                form.UserDatasources.Add(Matrix.Columns.Name, BoDataType.dt_SHORT_TEXT, 254);
                form.UserDatasources.Add(Matrix.Columns.Result, BoDataType.dt_SHORT_TEXT, 50);
                // The note uses long text, so an error message is not cut at a fixed size.
                form.UserDatasources.Add(Matrix.Columns.Note, BoDataType.dt_LONG_TEXT);
                // ms_None allows no row selection.
                var matrix = form.Matrixes.Add(Matrix.Uid, 680, 340, BoMatrixSelect.ms_None);
                matrix.Move(5, 5);
                matrix.Columns.AddEditText(Matrix.Columns.Type, Translation.Type, 120, false, true, null, Matrix.Columns.Type);
                matrix.Columns.AddEditText(Matrix.Columns.Name, SboTranslation.Name, 200, false, true, null, Matrix.Columns.Name);
                matrix.Columns.AddEditText(Matrix.Columns.Result, Translation.Result, 80, false, true, null, Matrix.Columns.Result);
                matrix.Columns.AddEditText(Matrix.Columns.Note, Translation.Note, 260, false, true, null, Matrix.Columns.Note);

                // Rows follow the order of the results.
                foreach (var entry in entries)
                {
                    form.UserDatasources[Matrix.Columns.Type].ValueAsString = entry.Type;
                    form.UserDatasources[Matrix.Columns.Name].ValueAsString = entry.Name;
                    // Ok shows as created, Error as failed, and any other outcome as already
                    // existing.
                    form.UserDatasources[Matrix.Columns.Result].ValueAsString = entry.ImportResult == ImportResult.Ok ? Translation.Created
                        : entry.ImportResult == ImportResult.Error ? Translation.Failed : Translation.AlreadyExists;
                    form.UserDatasources[Matrix.Columns.Note].ValueAsString = entry.Message;
                    // The new row takes the data source values set just above, so they must be
                    // written before AddRow.
                    matrix.AddRow();
                }
                matrix.AutoResizeColumns();

                // Uid "1" is the form's standard OK button.
                form.Buttons.AddOk("1", SboTranslation.Ok);
            }
        }
    }
}
