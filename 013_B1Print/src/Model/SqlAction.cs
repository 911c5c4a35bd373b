/*
 * Pairs an SQL text with the report action it came from and the GUID of the run that produced it.
 */
namespace B1Print.Model
{
    public class SqlAction
    {
        public string Sql { get; private set; }
        public ReportAction ReportAction { get; private set; }
        public string RunGuid { get; private set; }

        public SqlAction(string sql, ReportAction reportAction, string runGuid)
        {
            Sql = sql;
            ReportAction = reportAction;
            RunGuid = runGuid;
        }
    }
}
