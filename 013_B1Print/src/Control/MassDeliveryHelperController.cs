using System.Collections.Generic;
using System.Linq;

namespace B1Print.Control
{
    /// <summary>
    /// What a standard mass delivery selects: its configuration type is the object type of the
    /// records (13: A/R invoices, 66: bills of materials, 2: the partners' account balances …),
    /// which gives their table, the form type the preview shows them as, and whether they have a
    /// business partner (CardCode and CardName columns of the query).
    /// </summary>
    public static class MassDeliveryHelperController
    {
        /// <summary>
        /// Form type and table of the object types the client's object map does not hold, and of
        /// the partners' account balance.
        /// </summary>
        private static readonly Dictionary<string, string[]> Types = new Dictionary<string, string[]>
        {
            { "2", new[] { "BOY_85_ACCTBAL", "OCRD" } },
            { "97", new[] { "320", "OOPR" } },
            { "156", new[] { "85", "OPKL" } },
            { "189", new[] { "60120", "OSLT" } },
            { "190", new[] { "60126", "OCTR" } }
        };

        /// <summary>
        /// Form types whose records have no business partner.
        /// </summary>
        private static readonly string[] WithoutBusinessPartner = { "60120", "672", "65211", "85" };

        public static TableAndField GetTableAndFieldFromDocumentType(string configurationType)
        {
            string[] type;
            string table = Types.TryGetValue(configurationType, out type) ? type[1] : SBO.ID.Table.GetFromObjectType(configurationType);
            bool withBusinessPartner = !WithoutBusinessPartner.Contains(GetFormTypeFromConfigurationType(configurationType));
            return new TableAndField(table, withBusinessPartner ? "CardCode" : string.Empty, withBusinessPartner ? "CardName" : string.Empty);
        }

        public static string GetFormTypeFromConfigurationType(string configurationType)
        {
            string[] type;
            return Types.TryGetValue(configurationType, out type) ? type[0] : SBO.ID.FormType.GetFromTable(SBO.ID.Table.GetFromObjectType(configurationType));
        }

        public static bool IsIncommingOrOutgoingPayments(string formType)
        {
            return formType == "170" || formType == "426";
        }

        /// <summary>
        /// The table of a mass delivery's records and its partner's code and name fields (empty:
        /// none).
        /// </summary>
        public class TableAndField
        {
            public TableAndField(string table, string cardCode, string cardName)
            {
                Table = table;
                CardCode = cardCode;
                CardName = cardName;
            }

            public string Table { get; private set; }
            public string CardCode { get; private set; }
            public string CardName { get; private set; }
        }
    }
}
