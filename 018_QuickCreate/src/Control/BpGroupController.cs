/*
 * Reads the price list and discount relation of one business partner group from OCRG by its group
 * code. The result always carries the code it was asked for. When no row matches, PriceList stays
 * at the int default of zero and EffectiveDiscount is an empty string.
 */
using System.Linq;
using QuickCreate.Model;
using SBO.DataAccess;

namespace QuickCreate.Control
{
    /// <summary>
    /// Business partner groups (OCRG).
    /// </summary>
    public static class BpGroupController
    {
        /// <summary>The group with its price list and discount relation (empty values when unknown).</summary>
        public static BpGroup GetBpGroupByGroupCode(int groupCode)
        {
            var command = new DataLayerCommand("SELECT \"PriceList\", \"DiscRel\" FROM \"OCRG\" WHERE \"GroupCode\" = @GroupCode");
            command.AddParameter("@GroupCode", groupCode);
            // EffectiveDiscount is preset so that a missing group yields an empty string rather
            // than null.
            var group = new BpGroup { GroupCode = groupCode, EffectiveDiscount = string.Empty };
            using (var reader = DataLayer.GetRecords(command))
            {
                // Only the first returned row is read.
                var row = reader.Rows.FirstOrDefault();
                if (row != null)
                {
                    group.PriceList = row.GetValueAsInteger("PriceList");
                    group.EffectiveDiscount = row.GetValueAsString("DiscRel");
                }
            }

            return group;
        }
    }
}
