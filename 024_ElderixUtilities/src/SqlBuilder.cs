using System.Text;

namespace Elderix.Utilities
{
    /// <summary>
    /// Builds an SQL statement from fragments. Each fragment goes on a line of its own, so two
    /// fragments never run together (for example "AS Owner" followed by "FROM OCLG").
    /// </summary>
    public class SqlBuilder
    {
        private readonly StringBuilder _sql = new StringBuilder();

        /// <summary>
        /// Appends a fragment. With arguments it is formatted as string.Format does; without
        /// them it is taken as it is, so braces in a plain fragment stay as they are.
        /// </summary>
        public SqlBuilder AppendFormat(string format, params object[] args)
        {
            _sql.AppendLine(args == null || args.Length == 0 ? format : string.Format(format, args));
            return this;
        }

        public override string ToString()
        {
            return _sql.ToString();
        }
    }
}
