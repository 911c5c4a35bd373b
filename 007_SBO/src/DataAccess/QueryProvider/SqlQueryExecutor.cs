using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Remotion.Linq;
using Remotion.Linq.Clauses.Expressions;
using Remotion.Linq.Clauses.StreamedData;
using Remotion.Linq.Parsing.ExpressionVisitors;
using Remotion.Linq.Clauses.ResultOperators;
using Remotion.Linq.Parsing.Structure;

namespace SBO.DataAccess.QueryProvider
{
    /// <summary>
    /// The SqlQueryExecutor. Executes a sql query against non-SAP database via the L2E IQueryExecutor interface
    /// </summary>
    internal class SqlQueryExecutor : IQueryExecutor
    {
        private readonly QueryProviderParams _providerParams;
        private readonly ParamaterCounter _counter;

        /// <summary>
        /// Construct a new SqlQueryExecutor based on the given QueryProviderParams object
        /// </summary>
        /// <param name="providerParams">Contains the data layer provider and table that sql queries will be executed against</param>
        public SqlQueryExecutor(QueryProviderParams providerParams)
        {
            _providerParams = providerParams;
            // A single counter lives for the life of the executor, so parameter numbers keep
            // rising across queries run on it and never reset.
            _counter = new ParamaterCounter();
        }
        
        /// <summary>
        /// Execute a scalar function a c# query i.e. count, sum, mean etc
        /// </summary>
        /// <typeparam name="T">The scalar type i.e. int for count</typeparam>
        /// <param name="queryModel">The L2E query</param>
        /// <returns>The value of the scalar</returns>
        public T ExecuteScalar<T>(QueryModel queryModel)
        {
            // The rows are read as objects of the queried type, projected by the select clause and
            // handed to the result operators (count, sum etc), which run in memory.
            var itemType = queryModel.MainFromClause.ItemType;
            var rows = Queryable.AsQueryable((IEnumerable)GetType().GetMethod("ExecuteCollection").MakeGenericMethod(itemType).Invoke(this, new object[] { queryModel }));
            var row = Expression.Parameter(itemType);
            var selector = Expression.Lambda(ReplacingExpressionVisitor.Replace(new QuerySourceReferenceExpression(queryModel.MainFromClause), row, queryModel.SelectClause.Selector), row);
            var projected = rows.Provider.CreateQuery(Expression.Call(typeof(Queryable), "Select", new[] { itemType, selector.ReturnType }, rows.Expression, Expression.Quote(selector)));
            IStreamedData data = new StreamedSequence(projected, queryModel.SelectClause.GetOutputDataInfo());
            foreach (var resultOperator in queryModel.ResultOperators)
                data = resultOperator.ExecuteInMemory(data);
            return (T)data.Value;
        }

        /// <summary>
        /// Execute a query where a single row is expected (T is a class and not a collection)
        /// </summary>
        /// <typeparam name="T">The object type to bind to</typeparam>
        /// <param name="queryModel">The L2E query which contains all required expressions, criteria etc</param>
        /// <param name="returnDefaultWhenEmpty">
        /// Even tho the method is singular (does not return a sequence of T), if the resulting query produces no matches just return a default(T)
        /// </param>
        /// <returns>A sinlge type T instance or a default if no rows are returned</returns>
        public T ExecuteSingle<T>(QueryModel queryModel, bool returnDefaultWhenEmpty)
        {
            // With returnDefaultWhenEmpty set, zero rows give default(T). For First the first row is
            // returned; otherwise more than one row still throws either way.
            if (queryModel.ResultOperators.LastOrDefault() is FirstResultOperator)
                return returnDefaultWhenEmpty
                    ? ExecuteCollection<T>(queryModel).FirstOrDefault()
                    : ExecuteCollection<T>(queryModel).First();

            if (returnDefaultWhenEmpty)
                return ExecuteCollection<T>(queryModel).SingleOrDefault();

            return ExecuteCollection<T>(queryModel).Single();
        }

        /// <summary>
        /// Execute a query that executes expecting 0-Many rows to be returned
        /// </summary>
        /// <typeparam name="T">The object type to bind to</typeparam>
        /// <param name="queryModel">The L2E query which contains all required expressions, criteria etc</param>
        /// <returns>An enumerator of type T which can contain 0-Many rows</returns>
        public IEnumerable<T> ExecuteCollection<T>(QueryModel queryModel)
        {
            // The SQL dialect is chosen per call from the provider's IsHanaConnection flag.
            var sqlQueryData = SqlApiGeneratorQueryModelVisitor.GenerateSqlQuery(queryModel, _providerParams.DataLayerProvider.IsHanaConnection, _counter);
            var sqlQuery = sqlQueryData.CreateQuery(_providerParams);

            // The query runs inside the SqlQueryGenerator that Enumerable returns.
            return sqlQuery.Enumerable<T>();
        }
    }
}
