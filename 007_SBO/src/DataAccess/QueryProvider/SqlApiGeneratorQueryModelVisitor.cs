/*
 * Turns a re-linq QueryModel into SqlCommandData for non-SAP queries. GenerateSqlQuery builds one
 * visitor with a new SqlQueryPartsAggregator, visits the select clause, main from clause, body
 * clauses and result operators in that order, and wraps the collected parts. Each where clause is
 * translated by the expression visitor into its own entry in WhereParts, with parameters added to
 * the same aggregator, while joins and extra from clauses throw NotSupportedException.
 */
using System;
using System.Data.SqlClient;
using System.Linq.Expressions;
using Remotion.Linq;
using Remotion.Linq.Clauses;


namespace SBO.DataAccess.QueryProvider
{
    /// <summary>
    /// Query model visitor class used to convert LINQ expressions into non-SAP SQL commands
    /// </summary>
    internal class SqlApiGeneratorQueryModelVisitor : QueryModelVisitorBase
    {
        private readonly bool _isHanaConnection;
        private readonly ParamaterCounter _paramaterCounter;
        private readonly SqlQueryPartsAggregator _queryParts;
        
        private SqlApiGeneratorQueryModelVisitor(bool isHanaConnection, ParamaterCounter paramaterCounter)
        {
            // A fresh aggregator per query model, so where parts and parameters of different
            // queries are kept apart.
            _queryParts = new SqlQueryPartsAggregator();
            _isHanaConnection = isHanaConnection;
            _paramaterCounter = paramaterCounter;
        }

        public SqlCommandData GetSqlApiCommand()
        {
            return new SqlCommandData(_queryParts);
        }

        public override void VisitQueryModel(QueryModel queryModel)
        {
            queryModel.SelectClause.Accept(this, queryModel);
            queryModel.MainFromClause.Accept(this, queryModel);
            VisitBodyClauses(queryModel.BodyClauses, queryModel);
            VisitResultOperators(queryModel.ResultOperators, queryModel);
        }

        public override void VisitWhereClause(WhereClause whereClause, QueryModel queryModel, int index)
        {
            // Each Where call in the query adds a separate entry; e.g. .Where(a).Where(b) yields
            // two where parts.
            _queryParts.WhereParts.Add(GetSqlApiExpression(whereClause.Predicate));
            base.VisitWhereClause(whereClause, queryModel, index);
        }

       public override void VisitJoinClause(JoinClause joinClause, QueryModel queryModel, int index)
        {
           // Only single-source queries are translated; joins, additional from clauses and group
           // joins all throw.
           throw new NotSupportedException();
        }

        public override void VisitAdditionalFromClause(AdditionalFromClause fromClause, QueryModel queryModel, int index)
        {
            throw new NotSupportedException();
        }

        public override void VisitGroupJoinClause(GroupJoinClause groupJoinClause, QueryModel queryModel, int index)
        {
            throw new NotSupportedException();
        }

        private string GetSqlApiExpression(Expression expression)
        {
            return SqlApiGeneratorExpressionTreeVisitor.GetSqlApiExpression(expression, _queryParts, _isHanaConnection, _paramaterCounter);
        }

        /// <summary>
        /// The counter comes from the executor, so parameter names keep increasing across queries
        /// run through the same executor.
        /// </summary>
        public static SqlCommandData GenerateSqlQuery(QueryModel queryModel, bool isHanaConnection, ParamaterCounter paramaterCounter)
        {
            var visitor = new SqlApiGeneratorQueryModelVisitor(isHanaConnection, paramaterCounter);
            visitor.VisitQueryModel(queryModel);
            return visitor.GetSqlApiCommand();
        }
    }
}
