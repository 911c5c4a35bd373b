using System.Linq;
using SBO.DataAccess;
using SBO.ID;

namespace UniversalFunctions
{
    public partial class Function
    {
        /// <summary>
        /// Tables whose rows a report names by document number (DocNum) while the golden arrow
        /// opens them by their key (DocEntry).
        /// </summary>
        private static readonly string[] DocumentTables =
        {
            "OQUT", "ORDR", "ODLN", "ORDN", "OINV", "ORIN", "ODPI", "OPRQ", "OPQT", "OPOR", "OPDN", "ORPD", "OPCH",
            "ORPC", "ODPO", "ORCT", "OVPM", "OIGN", "OIGE", "OWTR", "OWTQ", "OWOR", "OIPF"
        };

        /// <summary>
        /// The key and object type that a golden arrow opens for a value a SQL report shows, given
        /// the table named in the column's format: a document number of a document table gives
        /// its DocEntry, a journal entry number (OJDT) its TransId, and a contact person (OCPR)
        /// code itself. Empty when the table is none of these or no row has that number.
        /// </summary>
        public static string GetLinkedButtonEntry(string value, string table, out string objectType)
        {
            switch (table)
            {
                case "OJDT":
                    objectType = ObjectType.JournalEntry;
                    return GetKeyByNumber("SELECT \"TransId\" FROM \"OJDT\" WHERE \"Number\" = @Number", value);
                case "OCPR":
                    objectType = "11";
                    return value;
                case "OWTQ":
                    objectType = ObjectType.StockTransferRequest;
                    break;
                case "OIPF":
                    objectType = "69";
                    break;
                default:
                    objectType = ObjectType.GetFromTable(table) ?? string.Empty;
                    break;
            }

            if (!DocumentTables.Contains(table))
            {
                return string.Empty;
            }

            return GetKeyByNumber(string.Format("SELECT \"DocEntry\" FROM \"{0}\" WHERE \"DocNum\" = @Number", table), value);
        }

        private static string GetKeyByNumber(string sql, string number)
        {
            var command = new DataLayerCommand(sql);
            command.AddParameter("@Number", number);
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(command);
        }
    }
}
