/*
 * Keeps the fields of the quick-create partner form in @BOY_23_QCCBF. It seeds the table from a
 * built-in list, reads the table into a static cache, and writes back the positions and
 * user-defined field aliases. GetBpFields fills the cache on its first call and hands out copies
 * of it. UpdateBpFields and CreateDefaultData drop the cache, so the next read comes from the
 * table again. GetUdfByAlias looks up user-defined fields of OCRD through UdfHelper.
 */
using System.Collections.Generic;
using System.Linq;
using QuickCreate.Model;
using SBO.Businesslogic;
using SBO.DataAccess;

namespace QuickCreate.Control
{
    /// <summary>
    /// The fields of the quick-create partner form and their positions (@BOY_23_QCCBF).
    /// </summary>
    public static class BusinessPartnerFieldsController
    {
        /// <summary>The form's own items offered by default (item, label, position; 999 = hidden).</summary>
        private static readonly object[][] DefaultFields =
        {
            new object[] { "BOY_23_11", "Group", 1 },
            new object[] { "BOY_23_19", "Federal Tax ID", 2 },
            new object[] { "BOY_23_16", "Address", 3 },
            new object[] { "BOY_23_77", "Street", 4 },
            new object[] { "BOY_23_17", "Zip Code", 5 },
            new object[] { "BOY_23_18", "City", 6 },
            new object[] { "BOY_23_12", "Country", 7 },
            new object[] { "BOY_23_62", "State", 8 },
            new object[] { "BOY_23_34", "Telephone", 9 },
            new object[] { "BOY_23_66", "Mobile Phone", 10 },
            new object[] { "BOY_23_68", "E-Mail", 11 },
            new object[] { "BOY_23_74", "Contact Person", 12 },
            new object[] { "BOY_23_75", "Contact Telephone", 13 },
            new object[] { "BOY_23_76", "Contact E-Mail", 14 },
            new object[] { "BOY_23_13", "Payment Terms", 15 },
            new object[] { "BOY_23_65", "Telephone 2", 999 },
            new object[] { "BOY_23_67", "Fax", 999 },
            new object[] { "BOY_23_69", "Web Site", 999 },
            new object[] { "BOY_23_85", "Contact Telephone 2", 999 },
            new object[] { "BOY_23_87", "Contact Mobile Phone", 999 },
            new object[] { "BOY_23_86", "Contact Fax", 999 },
            new object[] { "BOY_23_88", "Contact Title", 999 },
            new object[] { "BOY_23_89", "Contact Position", 999 },
            new object[] { "BOY_23_79", "Total Discount %", 999 },
            new object[] { "BOY_23_80", "Credit Limit", 999 },
            new object[] { "BOY_23_64", "Currency", 999 },
            new object[] { "BOY_23_70", "Shipping Type", 999 },
            new object[] { "BOY_23_71", "Project", 999 },
            new object[] { "BOY_23_72", "Sales Employee", 999 },
            new object[] { "BOY_23_73", "Language", 999 },
            new object[] { "BOY_23_78", "Price List", 999 }
        };

        /// <summary>
        /// The rows last read from the table, shared by all callers in the process. Null means the
        /// table was not read yet, or was written since.
        /// </summary>
        private static List<BusinessPartnerField> _fields;

        /// <summary>Whether the fields have been read since the last change.</summary>
        public static bool IsCached
        {
            get { return _fields != null; }
        }

        /// <summary>The fields (a new list on each call, so callers may sort it).</summary>
        public static List<BusinessPartnerField> GetBpFields()
        {
            // The table is read once and then served from the cache until a write clears it.
            if (_fields == null)
            {
                var fields = new List<BusinessPartnerField>();
                using (var reader = DataLayer.GetRecords("SELECT \"Code\", \"Name\", \"U_BOY_ITEMUID\", \"U_BOY_POSITION\", \"U_BOY_UDF\" FROM \"@BOY_23_QCCBF\""))
                {
                    foreach (var row in reader.Rows)
                    {
                        fields.Add(new BusinessPartnerField
                        {
                            Code = row.GetValueAsString("Code"),
                            Name = row.GetValueAsString("Name"),
                            ItemUid = row.GetValueAsString("U_BOY_ITEMUID"),
                            Position = row.GetValueAsInteger("U_BOY_POSITION"),
                            Udf = row.GetValueAsString("U_BOY_UDF")
                        });
                    }
                }

                // The cache is set only after every row is read, so an exception during the read
                // leaves it null.
                _fields = fields;
            }

            // ToList gives a new list, so callers can sort or add to it without touching the
            // cache. The BusinessPartnerField objects themselves are shared, so changing a
            // returned field's Position also changes the cached one.
            return _fields.ToList();
        }

        /// <summary>Saves the positions of the fields and their user-defined fields.</summary>
        public static void UpdateBpFields(IEnumerable<BusinessPartnerField> fields)
        {
            // One UPDATE per field, keyed by Code. A field whose Code matches no row changes
            // nothing. Name and ItemUid are never written here.
            foreach (var field in fields)
            {
                var command = new DataLayerCommand("UPDATE \"@BOY_23_QCCBF\" SET \"U_BOY_POSITION\" = @Position, \"U_BOY_UDF\" = @Udf WHERE \"Code\" = @Code");
                command.AddParameter("@Position", field.Position);
                // A null Udf is stored as an empty string.
                command.AddParameter("@Udf", field.Udf ?? string.Empty);
                command.AddParameter("@Code", field.Code);
                DataLayer.ExecuteCommand(command);
            }

            // Drops the cache so the next GetBpFields call sees the new positions.
            _fields = null;
        }

        /// <summary>A user-defined field of the business partners (OCRD) by its alias.</summary>
        public static UdfHelper.Udf GetUdfByAlias(string alias)
        {
            // Returns the first OCRD user-defined field whose Alias equals the one given, or the
            // type's default when none matches.
            return UdfHelper.GetUdfsFromTable("OCRD").FirstOrDefault(udf => udf.Alias == alias);
        }

        /// <summary>Adds the form's own fields when the table is empty.</summary>
        public static void CreateDefaultData()
        {
            // Seeding runs only on an empty table. A single existing row skips all of it, so
            // entries added to DefaultFields later never reach a filled table.
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"@BOY_23_QCCBF\"") > 0)
            {
                return;
            }

            // Each entry of DefaultFields holds the item uid at index 0, the label at index 1 and
            // the position at index 2; the casts below rely on that shape.
            for (var index = 0; index < DefaultFields.Length; index++)
            {
                var command = new DataLayerCommand("INSERT INTO \"@BOY_23_QCCBF\" (\"Code\", \"Name\", \"U_BOY_ITEMUID\", \"U_BOY_POSITION\", \"U_BOY_UDF\") VALUES (@Code, @Name, @ItemUid, @Position, '')");
                // Codes are the 1-based index as text: "1" is Group and "31" is Price List.
                command.AddParameter("@Code", (index + 1).ToString());
                command.AddParameter("@Name", (string)DefaultFields[index][1]);
                command.AddParameter("@ItemUid", (string)DefaultFields[index][0]);
                command.AddParameter("@Position", (int)DefaultFields[index][2]);
                DataLayer.ExecuteCommand(command);
            }

            // Drops any cached list read before the seeding.
            _fields = null;
        }
    }
}
