using SBO.DataAccess;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Address layouts of the client: a format is a text with placeholders ($1 street, $2 city,
    /// $3 zip code, $4 county, $5 state, $6 country, $7 block, $B building, $T street number, $N a
    /// new line; [P]/[U]/[O] proper, upper or lower case, [D] the name instead of the code).
    /// </summary>
    public static class AddressFunctions
    {
        /// <summary>
        /// Used when the partner's country has no format: street, then zip code and city.
        /// </summary>
        public const string DefaultFormat = "$1$N$3 $2";

        /// <summary>
        /// The address format of the partner's country (OCRY.AddrFormat in OADF), or the default.
        /// </summary>
        public static string GetFormatByBusinessPartner(string cardCode)
        {
            var command = new DataLayerCommand("SELECT T2.\"Format\" FROM \"OCRD\" T0 INNER JOIN \"OCRY\" T1 ON T1.\"Code\" = T0.\"Country\" INNER JOIN \"OADF\" T2 ON T2.\"Code\" = T1.\"AddrFormat\" WHERE T0.\"CardCode\" = @CardCode");
            command.AddParameter("@CardCode", cardCode);
            string format = DataLayer.GetValueAsString(command);
            return string.IsNullOrEmpty(format) ? DefaultFormat : format;
        }
    }
}
