using System.Linq;
using System.Linq.Expressions;
using Remotion.Linq;

namespace SBO.DataAccess.QueryProvider
{
    /// <summary>
    /// The SqlQueryable class is the generic IQueryable<T> implementation for Sql queries
    /// </summary>
    /// <typeparam name="T">The return type of the query</typeparam>
    internal class SqlQueryable<T> : QueryableBase<T>
    {
        /// <summary>
        /// Builds the re-linq executor that turns queries into SQL through SqlQueryExecutor.
        /// </summary>
        private static IQueryExecutor CreateExecutor(QueryProviderParams providerParams)
        {
            return new SqlQueryExecutor(providerParams);
        }

        /// <summary>
        /// Create a new sqlqueryable object
        /// </summary>
        /// <param name="provider">
        /// The L2E IQueryProvider object. Please read the documentation on IQueryable and IQueryProvider for more information on these constructs
        /// </param>
        /// <param name="expression">A base L2E expression which forms the basis of all queryparts in this query</param>
        public SqlQueryable(QueryProviderParams providerParams)
            : base(Remotion.Linq.Parsing.Structure.QueryParser.CreateDefault(), CreateExecutor(providerParams))
        { }

        public SqlQueryable(IQueryProvider provider, Expression expression)
            : base(provider, expression)
        { }
    }
}
