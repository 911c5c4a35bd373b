using System.Collections.Generic;
using SBO.Businesslogic;
using SBO.DataAccess;

namespace Shared.Control
{
    /// <summary>
    /// The configuration categories (UDO BOY_SOLVABEX_CONFIGCATE on table BOY_SOLVABEX_CATE).
    /// </summary>
    public static class ConfigurationCategoriesController
    {
        /// <summary>
        /// Every category: its description by its code.
        /// </summary>
        public static Dictionary<string, string> GetCategories()
        {
            var categories = new Dictionary<string, string>();
            using (var reader = DataLayer.GetRecords("SELECT \"Code\", \"Name\" FROM \"@BOY_SOLVABEX_CATE\" ORDER BY \"Code\"", SBO.QueryParsingOptions.NoConversion))
            {
                foreach (var row in reader.Rows)
                {
                    categories[row.GetValueAsString("Code")] = row.GetValueAsString("Name");
                }
            }

            return categories;
        }

        /// <summary>
        /// The categories as combo valid values, with an empty entry in front for "no category".
        /// </summary>
        public static Dictionary<string, string> GetCategoriesAsValidValues()
        {
            var categories = GetCategories();
            ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(string.Empty, string.Empty), ref categories);
            return categories;
        }
    }

    /// <summary>
    /// The .NET snippets (UDO BOY_SOLVABEX_DOTNETCODE).
    /// </summary>
    public static class DotNetCodeController
    {
        /// <summary>
        /// Every snippet's code text by its code.
        /// </summary>
        public static Dictionary<string, string> GetDotNotCode()
        {
            var snippets = new Dictionary<string, string>();
            using (var reader = DataLayer.GetRecords("SELECT \"Code\", \"U_BOY_DOTDYCO\" FROM \"@BOY_SOLVABEX_DOTNETCODE\"", SBO.QueryParsingOptions.NoConversion))
            {
                foreach (var row in reader.Rows)
                {
                    snippets[row.GetValueAsString("Code")] = row.GetValueAsString("U_BOY_DOTDYCO");
                }
            }

            return snippets;
        }
    }
}
