/*
 * Builds the SQL that finds production orders in OWOR for a manager's grid. The constructor takes
 * the grid's column names, and GetSql uses them as the aliases of the result set. Every row gets
 * 'Y' in the include column, so each order found starts included. The where text is appended
 * exactly as given, with its WHERE keyword, and an empty one returns all orders.
 */
using Elderix.Utilities;
using MasterDataManager.Shared.Control;

namespace MasterDataManager.ProductionDataManager.Control
{
    /// <summary>
    /// Builds the production-order search query over OWOR; the supplied column names become the
    /// aliases of the result set. whereCondition is appended as it is, WHERE keyword included.
    /// </summary>
    internal class ProductionFinder : IFinder
    {
        /// <summary>
        /// Alias of the constant 'Y' column.
        /// </summary>
        private readonly string _colInclude;
        private readonly string _colDocEntry;
        private readonly string _colNumber;
        private readonly string _colItemCode;
        private readonly string _colItemName;
        private readonly string _colStatus;

        public ProductionFinder(string colInclude, string colDocEntry, string colNumber, string colItemCode, string colItemName, string colStatus)
        {
            _colInclude = colInclude;
            _colDocEntry = colDocEntry;
            _colNumber = colNumber;
            _colItemCode = colItemCode;
            _colItemName = colItemName;
            _colStatus = colStatus;
        }

        public string GetSql(string whereCondition)
        {
            var sql = new SqlBuilder();
            // DISTINCT drops duplicate rows that the added where text could bring in.
            sql.AppendFormat("SELECT DISTINCT ");
            sql.AppendFormat("'Y' AS \"{0}\", ", _colInclude);
            sql.AppendFormat("\"OWOR\".\"DocEntry\" AS \"{0}\", ", _colDocEntry);
            sql.AppendFormat("\"OWOR\".\"DocNum\" AS \"{0}\", ", _colNumber);
            sql.AppendFormat("\"OWOR\".\"ItemCode\" AS \"{0}\", ", _colItemCode);
            sql.AppendFormat("\"OWOR\".\"ProdName\" AS \"{0}\", ", _colItemName);
            // There is no comma after the last column, and the trailing space keeps FROM separate.
            sql.AppendFormat("\"OWOR\".\"Status\" AS \"{0}\" ", _colStatus);
            // The trailing space lets the where text follow directly.
            sql.AppendFormat("FROM \"OWOR\" ");
            // The where text is used as given, so it must bring its own WHERE keyword.
            sql.AppendFormat(whereCondition);
            return sql.ToString();
        }
    }
}
