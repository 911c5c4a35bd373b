using SBO;
using SBO.DI;

namespace B1Print.Control
{
    /// <summary>
    /// Languages of business partners and the client's translations of the module's texts (OMLT
    /// and MLT1: a translation of a field of a record, per language).
    /// </summary>
    public static class LanguageController
    {
        /// <summary>
        /// The partner's language, or null when it has none.
        /// </summary>
        public static int? GetLanguageFromBpCode(string bpCode)
        {
            var cmd = new B1RecordsetCommand("SELECT \"LangCode\" FROM \"OCRD\" WHERE \"CardCode\" = @CardCode", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@CardCode", bpCode);
            var rs = cmd.Execute();
            string lang = rs.EoF ? string.Empty : rs.GetValueAsString("LangCode");
            int value;
            return int.TryParse(lang, out value) && value > 0 ? value : (int?)null;
        }

        /// <summary>
        /// The language of a document (its table and DocEntry), or null when it has none.
        /// </summary>
        public static int? GetLanguageFromDocument(string table, int docEntry)
        {
            var cmd = new B1RecordsetCommand("SELECT \"LangCode\" FROM \"" + table + "\" WHERE \"DocEntry\" = @DocEntry", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@DocEntry", docEntry);
            var rs = cmd.Execute();
            int value = rs.EoF ? 0 : rs.GetValueAsInteger("LangCode");
            return value > 0 ? value : (int?)null;
        }

        /// <summary>
        /// The translation of a field of a record into a language, or null when there is none.
        /// </summary>
        public static string GetTranslation(string fieldAlias, string code, int lang)
        {
            var cmd = new B1RecordsetCommand("SELECT T1.\"Trans\" FROM \"OMLT\" T0 INNER JOIN \"MLT1\" T1 ON T0.\"TranEntry\" = T1.\"TranEntry\" " +
                                             "WHERE T0.\"FieldAlias\" = @Field AND T0.\"PK\" = @Code AND T1.\"LangCode\" = @Lang", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Field", fieldAlias);
            cmd.AddParameter("@Code", code);
            cmd.AddParameter("@Lang", lang);
            var rs = cmd.Execute();
            return rs.EoF ? null : rs.GetValueAsString("Trans");
        }
    }
}
