/*
 * Loads every row of a caller-named table as Property values, reading column 0 as an integer and
 * column 1 as a string. AddRange consumes the Select fully before the finally block closes the
 * reader, and the reader is closed even when a conversion throws.
 */
namespace MasterDataManager.Shared.Control
{
    using System.Collections.Generic;
    using System.Linq;

    using MasterDataManager.Shared.Model;
    using SBO.DataAccess;

    public static class PropertyController
    {
        public static List<Property> GetProperties(string table)
        {
            var list = new List<Property>();
            var sql = "SELECT * FROM " + table;
            var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                list.AddRange(reader.Rows.Select(row => new Property(row.GetValueAsInteger(0), row.GetValueAsString(1))));
            }
            finally
            {
                reader.Close();
            }
            return list;
        }
    }
}
