/*
 * Shows a read-only grid that compares the user data sources of two forms. The constructor creates
 * an 800 by 500 sizable form and fills a four-column data table with one row per compare object.
 * It then binds a grid to that table and gives the two value columns the names of the two forms as
 * captions.
 */
using System.Collections.Generic;
using SAPbouiCOM;
using SBO.UI;

namespace SBO.AddonLogic.View
{
    /// <summary>
    /// The form spy's comparison of the user data sources of two forms: one row a data source,
    /// with its value on each form ("&lt;null&gt;" where a form lacks it).
    /// </summary>
    public class FormSpyUserdatasourceComparerForm : B1Form
    {
        public const string FormType = "BOY_SBO_FORMSPYCMP";

        public FormSpyUserdatasourceComparerForm(string form1, string form2, List<FormSpyForm.UserDatasoureCompareObject> compareObjects)
            : base("Compare Userdatasources", FormType, BoFormBorderStyle.fbs_Sizable, 800, 500)
        {
            // All data table and grid setup runs inside the scope of Freeze(), which is disposed
            // once the grid is sized.
            using (Freeze())
            {
                var dataTable = DataTables.Add("BOY_DT1");
                dataTable.Columns.Add("BOY_DT1A", BoFieldsType.ft_AlphaNumeric, 254);
                dataTable.Columns.Add("BOY_DT1B", BoFieldsType.ft_AlphaNumeric, 254);
                dataTable.Columns.Add("BOY_DT1C", BoFieldsType.ft_Text, 254);
                dataTable.Columns.Add("BOY_DT1D", BoFieldsType.ft_Text, 254);
                // The rows are added in one call, so row indexes 0 to Count-1 exist before the
                // loop writes into them.
                dataTable.Rows.Add(compareObjects.Count);
                for (var row = 0; row < compareObjects.Count; row++)
                {
                    dataTable.SetValue("BOY_DT1A", row, compareObjects[row].Uid);
                    dataTable.SetValue("BOY_DT1B", row, compareObjects[row].Type);
                    dataTable.SetValue("BOY_DT1C", row, compareObjects[row].Form1Value);
                    dataTable.SetValue("BOY_DT1D", row, compareObjects[row].Form2Value);
                }

                var grid = Grids.Add("BOY_G1", dataTable, 770, 440, BoMatrixSelect.ms_None);
                grid.Move(5, 5);
                // A disabled grid lets the user read the values but not edit them.
                grid.Enabled = false;
                grid.Columns["BOY_DT1A"].TitleObject.Caption = "Uid";
                grid.Columns["BOY_DT1B"].TitleObject.Caption = "Type";
                grid.Columns["BOY_DT1C"].TitleObject.Caption = form1;
                grid.Columns["BOY_DT1D"].TitleObject.Caption = form2;
                grid.AutoResizeColumns();
            }
        }
    }
}
