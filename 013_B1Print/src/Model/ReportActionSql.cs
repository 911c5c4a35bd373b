/*
 * Holds the SQL text of an SQL report action, fixed at construction.
 */
namespace B1Print.Model
{
    public class ReportActionSql
    {
        public string Sql { get; private set; }

        public ReportActionSql(string sql)
        {
            Sql = sql;
        }
    }
}
