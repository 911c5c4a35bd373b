using System.Data.SqlClient;

namespace SBO.DataAccess.QueryProvider
{
    /// <summary>
    /// A class to store all sql parts of a xquery command for non-SAP queries
    /// </summary>
    internal class SqlCommandData
    {
        /// <summary>
        /// Create a new sql command data object
        /// </summary>
        /// <param name="queryParts">The collected parts and parameters of the sql query</param>
        public SqlCommandData(SqlQueryPartsAggregator queryParts)
        {
            // The aggregator is kept by reference, so the generator built from it sees the same
            // parts and parameter list.
            QueryParts = queryParts;
        }
        /// <summary>
        /// The collected parts and parameters of the sql query
        /// </summary>
        public SqlQueryPartsAggregator QueryParts { get; set; }

        /// <summary>
        /// Create a new sql query generator object for the given command data
        /// </summary>
        /// <param name="providerParams">The provider and table the query is executed against</param>
        public SqlQueryGenerator CreateQuery(QueryProviderParams providerParams)
        {
            return new SqlQueryGenerator(providerParams, QueryParts);
        }
    }
}
