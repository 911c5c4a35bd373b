/*
 * Shows search results in a grid. OpenForm builds a sizable form with an empty data table and a
 * grid bound to it, and returns that form. CreateAndFillSearchResultGrid later fills the table, so
 * it must get a form that OpenForm created.
 */
using System.Collections.Generic;
using QuickCreate.LRF;
using QuickCreate.Model;
using SAPbouiCOM;
using SBO.UI;

namespace QuickCreate.View
{
    /// <summary>
    /// The companies a search found, in a grid (form type BOY_23_SRF).
    /// </summary>
    public static class SearchResultForm
    {
        public const string FormType = "BOY_23_SRF";

        /// <summary>Opens the (empty) result form of a search started from the partner form.</summary>
        public static B1Form OpenForm(string parentUid, string providerCode)
        {
            var f = new B1Form(Translation.SearchResult, FormType, BoFormBorderStyle.fbs_Sizable, 600, 300, true);
            var table = f.DataTables.Add("BOY_DT1");
            f.Grids.Add("BOY_G1", table, 580, 250).Move(5, 5);
            return f;
        }

        /// <summary>Fills the grid with the results.</summary>
        public static void CreateAndFillSearchResultGrid(B1Form f, List<SearchResult> results, string providerCode)
        {
            // The table is found by the id BOY_DT1 that OpenForm gave it, so both places must keep
            // that id in step; SetValue below uses the six column names added here.
            var table = f.DataTables["BOY_DT1"].InnerDataTable;
            table.Clear();
            foreach (var column in new[] { "ProviderUid", "BpName", "Street", "ZipCode", "City", "FederalTaxId" })
            {
                table.Columns.Add(column, BoFieldsType.ft_AlphaNumeric, 254);
            }

            // All rows are added in one call and then filled by zero-based index i, one result per
            // row.
            table.Rows.Add(results.Count);
            for (var i = 0; i < results.Count; i++)
            {
                table.SetValue("ProviderUid", i, results[i].ProviderUid);
                table.SetValue("BpName", i, results[i].BpName);
                table.SetValue("Street", i, results[i].Street);
                table.SetValue("ZipCode", i, results[i].ZipCode);
                table.SetValue("City", i, results[i].City);
                table.SetValue("FederalTaxId", i, results[i].FederalTaxId);
            }
        }
    }
}
