using SBO;

namespace UniversalFunctions.Functions.SqlReport.Model
{
    /// <summary>
    /// One [%n] variable as the SQL variables wizard shows it: a row of its grid (data table
    /// BOY_DT1), and an entry "%n[source|caption];" of U_BOY_SQLVAREX.
    /// </summary>
    [B1Data("BOY_DT1")]
    public class SqlVariableEntry : IB1Object
    {
        /// <summary>The variable's number ("3" for [%3]); a grid row holds it as "%3".</summary>
        [B1DataColumn("BOY_DT1e")]
        public string Variable { get; set; }

        /// <summary>What the value is: INTEGER, NUMBER, DATE, a table such as OCRD, SQL, …</summary>
        [B1DataColumn("BOY_DT1b")]
        public string Source { get; set; }

        /// <summary>The query giving the drop-down's values when the source is SQL.</summary>
        [B1DataColumn("BOY_DT1c")]
        public string Sql { get; set; }

        /// <summary>The prompt shown before the field.</summary>
        [B1DataColumn("BOY_DT1d")]
        public string Caption { get; set; }

        /// <summary>
        /// The entry as stored in U_BOY_SQLVAREX, e.g. "%3[DATE|From];" or
        /// "%4[SQL:SELECT …|Group];".
        /// </summary>
        public override string ToString()
        {
            var source = Source.ToUpperInvariant() == "SQL" ? "SQL:" + Sql : Source;
            return string.Format("%{0}[{1}|{2}];", Variable.TrimStart('%'), source, Caption);
        }
    }
}
