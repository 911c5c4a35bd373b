/*
 * Builds a read-only grid of configurations from up to two user-defined tables, filtered by one
 * category code. OpenForm defines a three-column data table first. For each source whose table
 * exists, it runs a parameterised query and appends one row per record. A single running row index
 * spans both sources, so rows of the second table follow those of the first. The grid and the OK
 * button are added only after the table is filled, and the form is unfrozen last.
 */
using Config.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.DataAccess;
using SBO.DI.Metadata;
using SBO.UI;

namespace Config.View
{
    /// <summary>
    /// The overview of one configuration category (BOY_SOLVABEX_CONFIGOVER): the item placement
    /// and validation configurations that carry the category's code.
    /// </summary>
    public class ConfigOverviewForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_SOLVABEX_CONFIGOVER";
        private const string Table = "BOY_DT1";

        public ConfigOverviewForm(AddonData addonData)
            : base(addonData)
        {
        }

        public static void OpenForm(string categoryCode, B1Form parentForm)
        {
            var form = new B1Form(Translation.CategoryOverview + ": " + categoryCode, FormType, BoFormBorderStyle.fbs_Sizable, 500, 350);
            var table = form.DataTables.Add(Table);
            table.Columns.Add("Module", BoFieldsType.ft_AlphaNumeric, 50);
            table.Columns.Add("Code", BoFieldsType.ft_AlphaNumeric, 50);
            table.Columns.Add("Name", BoFieldsType.ft_AlphaNumeric, 100);

            // The tables of modules never switched on do not exist.
            var row = 0;
            // Module, table, category field, key and name (the validation configurations are documents).
            foreach (var source in new[] { new[] { "Item Placement Tool", "BOY_IPT", "U_BOY_CATEGORY", "Code", "U_BOY_DESC" }, new[] { "B1 Validation System", "BOY_40_CONFIG", "U_BOY_CATE", "DocEntry", "U_BOY_NAME" } })
            {
                // A module whose table is absent adds no rows, because a query against a missing
                // table would fail.
                if (!UserDefinedTables.ExistTable(source[1]))
                {
                    continue;
                }
                // Only the category is a parameter. Column and table names come from the fixed
                // source array and are spliced in quoted. For the first source this gives SELECT
                // "Code" AS "Code", "U_BOY_DESC" AS "Name" FROM "@BOY_IPT" WHERE "U_BOY_CATEGORY"
                // = @Category.
                var command = new DataLayerCommand("SELECT \"" + source[3] + "\" AS \"Code\", \"" + source[4] + "\" AS \"Name\" FROM \"@" + source[1] + "\" WHERE \"" + source[2] + "\" = @Category");
                command.AddParameter("@Category", categoryCode);
                using (var reader = DataLayer.GetRecords(command))
                {
                    foreach (var record in reader.Rows)
                    {
                        // Rows.Add appends an empty row, so row must equal the number of rows
                        // already added. For that reason it is not reset between sources.
                        table.Rows.Add();
                        table.SetValue("Module", row, source[0]);
                        table.SetValue("Code", row, record.GetValueAsString("Code"));
                        table.SetValue("Name", row, record.GetValueAsString("Name"));
                        row++;
                    }
                }
            }

            form.Grids.Add("BOY_G1", table, 480, 290, BoMatrixSelect.ms_NotSupported).Move(5, 5);
            form.Buttons.AddOk("2", SboTranslation.Ok);
            form.UnFreeze();
        }
    }
}
