/*
 * Translates a LINQ predicate expression into SQL WHERE text. The static GetSqlApiExpression
 * builds a fresh visitor per expression, walks the tree and returns the text gathered in its
 * StringBuilder. Member accesses become column names, taken from a B1PropertyIdentifier field
 * attribute when present, and booleans are stored as 'Y' or 'N'. On a HANA connection constants
 * are written inline as literals and columns are double-quoted; otherwise each constant becomes an
 * @P parameter added to the shared SqlQueryPartsAggregator and numbered by the shared
 * ParamaterCounter. String Contains, StartsWith and EndsWith become LIKE patterns, and anything
 * else goes to the base ThrowingExpressionVisitor, which reports it through
 * CreateUnhandledItemException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Remotion.Linq.Clauses;
using Remotion.Linq.Clauses.Expressions;
using Remotion.Linq.Clauses.ResultOperators;
using Remotion.Linq.Parsing;
using Elderix.TSQLToHANA;


namespace SBO.DataAccess.QueryProvider
{
    /// <summary>
    /// Express tree visitor class used to convert LINQ expressions into non-SAP SQL commands
    /// </summary>
    internal class SqlApiGeneratorExpressionTreeVisitor : ThrowingExpressionVisitor
    {
        /// <summary>
        /// Output for the one expression this visitor handles; GetSqlApiExpression reads it once
        /// the walk is done.
        /// </summary>
        private readonly StringBuilder _expression;
        /// <summary>
        /// Shared with the query model visitor and with the other expression visitors of the same
        /// query; only the non-HANA constant path writes to it, adding parameters.
        /// </summary>
        private readonly SqlQueryPartsAggregator _queryParts;
        private readonly bool _isHanaConnection;
        /// <summary>
        /// Shared counter so parameter names stay unique across every where clause of a query,
        /// since each clause gets its own visitor instance.
        /// </summary>
        private readonly ParamaterCounter _paramaterCounter;
        
        private SqlApiGeneratorExpressionTreeVisitor(SqlQueryPartsAggregator queryParts, bool isHanaConnection, ParamaterCounter paramaterCounter)
        {
            _expression = new StringBuilder();
            _queryParts = queryParts;
            _isHanaConnection = isHanaConnection;
            _paramaterCounter = paramaterCounter;
        }

        private string GetSqlApiExpression()
        {
            return _expression.ToString();
        }

        protected override Expression VisitQuerySourceReference(QuerySourceReferenceExpression expression)
        { 
            return expression;
        }

        protected override Expression VisitBinary(BinaryExpression expression)
        {
            // Every binary node is wrapped in parentheses so nested AND/OR keep their grouping;
            // e.g. x.Qty > 5 && x.Active on a non-HANA connection gives, spacing aside, ((Qty >
            // @P0) AND Active = 'Y').
            _expression.Append("(");

            // For = and != a member side is written as a bare column through
            // HandleFieldDeclaration, skipping the = 'Y' suffix VisitMember adds to booleans;
            // x.Active == false thus becomes (Active = 'N') on HANA instead of a doubled
            // comparison.
            if (expression.Left is MemberExpression && (expression.NodeType == ExpressionType.Equal || expression.NodeType == ExpressionType.NotEqual))
                HandleFieldDeclaration((MemberExpression)expression.Left);
            else
                Visit(expression.Left);

            switch (expression.NodeType)
            {
                case ExpressionType.And:
                case ExpressionType.AndAlso:
                    _expression.Append(" AND ");
                    break;

                case ExpressionType.Equal:
                    _expression.Append(" = ");
                    break;

                case ExpressionType.NotEqual:
                    _expression.Append(" != ");
                    break;

                case ExpressionType.GreaterThan:
                    _expression.Append(" > ");
                    break;

                case ExpressionType.GreaterThanOrEqual:
                    _expression.Append(" >= ");
                    break;

                case ExpressionType.LessThan:
                    _expression.Append(" < ");
                    break;

                case ExpressionType.LessThanOrEqual:
                    _expression.Append(" <= ");
                    break;

                case ExpressionType.Or:
                case ExpressionType.OrElse:
                    _expression.Append(" OR ");
                    break;

                // Operators not listed, such as arithmetic, are handed to the base
                // ThrowingExpressionVisitor, which rejects unhandled nodes using
                // CreateUnhandledItemException.
                default:
                    base.VisitBinary(expression);
                    break;
            }

            // Same rule for the right side, so a comparison is written the same way whether the
            // member comes first or second.
            if (expression.Right is MemberExpression && (expression.NodeType == ExpressionType.Equal || expression.NodeType == ExpressionType.NotEqual))
                HandleFieldDeclaration((MemberExpression)expression.Right);
            else
                Visit(expression.Right);
            _expression.Append(")");

            return expression;
        }

        /// <summary>
        /// Only unary nodes over a member are accepted, and the member goes through
        /// HandleFieldDeclaration so no = 'Y' is added. Not yields e.g. !x.Active as Active
        /// &lt;&gt; 'Y', which also matches rows holding 'N'; other unary kinds over a member, such
        /// as a Convert, emit just the column name.
        /// </summary>
        protected override Expression VisitUnary(UnaryExpression expression)
        {
            if (expression.Operand is MemberExpression)
            {
                MemberExpression memberExpression = expression.Operand as MemberExpression;
                HandleFieldDeclaration(memberExpression);

                switch (expression.NodeType)
                {
                    case ExpressionType.Not:
                        _expression.Append(" <> 'Y'");
                        break;
                }
            }
            else
            {
                // A unary node over anything but a member, e.g. a negated method call such as
                // !x.Name.Contains("a"), is rejected here.
                throw new ArgumentOutOfRangeException("Unknown UnaryExpression");
            }

            return expression;
        }

        /// <summary>
        /// Reached for members not consumed by = or !=, e.g. a bare boolean in a where clause or
        /// either side of &gt; or &lt;.
        /// </summary>
        protected override Expression VisitMember(MemberExpression expression)
        {
            var e = HandleFieldDeclaration(expression);

            if (expression.Type == typeof(bool))
            {
                // A boolean member on its own is compared against 'Y'
                _expression.AppendFormat(" = 'Y'");
            }
            return e;
        }

        private Expression HandleFieldDeclaration(MemberExpression expression)
        {
            // Visits the owning expression first; for the usual query source reference
            // VisitQuerySourceReference emits nothing, so only the column name is appended.
            Visit(expression.Expression);
            // The column is the Uid of the first B1PropertyIdentifier of type Field on the
            // property, inherited attributes included; without one the property name itself is
            // used.
            var attribue = expression.Member.GetCustomAttributes(typeof(B1PropertyIdentifier), true).Cast<B1PropertyIdentifier>().FirstOrDefault(x => x.Type == B1PropertyIdentifierType.Field);
            if (attribue != null)
            {
                if (_isHanaConnection)
                {
                    // HANA requires quoted column names
                    _expression.AppendFormat("\"{0}\"",attribue.Uid);
                }
                else
                {
                    _expression.AppendFormat("{0}",attribue.Uid);
                }
                
            }
            else
            {
                if (_isHanaConnection)
                {
                    // HANA requires quoted column names
                    _expression.AppendFormat("\"{0}\"", expression.Member.Name);
                }
                else
                {
                    _expression.AppendFormat("{0}", expression.Member.Name);
                }
            }

            return expression;
        }

        protected override Expression VisitConstant(ConstantExpression expression)
        {
            // Handle a base constant value i.e. integer, string, decamal etc (can not be a class at this point)
            if (_isHanaConnection)
            {
                // HANA path writes the constant inline. Invariant culture keeps the decimal point
                // a dot, e.g. 1234.5m is written as 1234.5 and not 1234,5 under a comma culture.
                if (expression.Type == typeof(int))
                {
                    _expression.AppendFormat(" " + ((int)expression.Value).ToString(CultureInfo.InvariantCulture));
                }
                else if (expression.Type == typeof(decimal))
                {
                    _expression.AppendFormat(" " + ((decimal)expression.Value).ToString(CultureInfo.InvariantCulture));
                }
                else if (expression.Type == typeof(double))
                {
                    _expression.AppendFormat(" " + ((double)expression.Value).ToString(CultureInfo.InvariantCulture));
                }
                else if (expression.Type == typeof(bool))
                {
                    _expression.AppendFormat(" " + (((bool)expression.Value) ? "'Y'" : "'N'"));
                }
                else if (expression.Type == typeof(DateTime))
                {
                    // Only the date part is written, in yyyy-MM-dd form; the time of day is
                    // dropped.
                    _expression.AppendFormat(" '" + ((DateTime)expression.Value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'");
                }
                else
                {
                    // Other types, strings included, become quoted text with embedded single
                    // quotes doubled, so it's is written as 'it''s'.
                    _expression.Append(" '" + expression.Value.ToString().Replace("'", "''") + "'");
                }
            }
            else
            {
           
                // Non-HANA path: each constant becomes a named parameter. The name is taken before
                // the increment below, so a query with three constants uses @P0, @P1 and @P2 when
                // the counter starts at zero.
                string parameterName = "@P" + _paramaterCounter.Counter;

                if (expression.Type == typeof(int))
                {
                    _queryParts.DataLayerParameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, Convert.ToInt32(expression.Value)));
                }
                else if (expression.Type == typeof(decimal))
                {
                    _queryParts.DataLayerParameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, Convert.ToDecimal(expression.Value)));
                }
                else if (expression.Type == typeof(double))
                {
                    _queryParts.DataLayerParameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, Convert.ToDouble(expression.Value)));
                }
                else if (expression.Type == typeof(bool))
                {
                    // Booleans are sent as the strings Y and N to match the 'Y' comparisons
                    // written for bare members.
                    _queryParts.DataLayerParameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, ((bool)expression.Value) ? "Y" : "N"));
                }
                else if (expression.Type == typeof(DateTime))
                {
                    // DateOnly keeps this path in line with the HANA branch, which also drops the
                    // time part.
                    _queryParts.DataLayerParameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, Convert.ToDateTime(expression.Value), DateTimeParameterOptions.DateOnly));
                }
                else
                {
                    // Everything else is passed as its ToString text in a string parameter.
                    _queryParts.DataLayerParameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, expression.Value.ToString()));
                }

                _paramaterCounter.Counter++;

                _expression.AppendFormat(" " + parameterName);
            }

            return expression;
        }

        /// <summary>
        /// Maps string matching methods to LIKE by method name alone. The pattern is always inlined
        /// as a quoted literal, even on non-HANA connections, so it adds no parameter; e.g.
        /// x.Name.StartsWith("Ab") gives Name LIKE 'Ab%'.
        /// </summary>
        protected override Expression VisitMethodCall(MethodCallExpression expression)
        {
            if (expression.Method.Name == "Contains")
            {
                // The argument must already be a constant; a non-constant argument, such as a
                // reference to another column, throws.
                var ce = expression.Arguments[0] as ConstantExpression;
                if (ce == null)
                {
                    throw new Exception("Only constants can be used in Contains");
                }
                _expression.Append(" ");
                Visit(expression.Object);
                _expression.Append(" LIKE '%");
                // Single quotes are doubled here, as in VisitConstant, so the literal stays
                // closed.
                _expression.Append(Convert.ToString(ce.Value).Replace("'", "''"));
                _expression.Append("%'");
                return expression;
            }
            else if (expression.Method.Name == "StartsWith")
            {
                var ce = expression.Arguments[0] as ConstantExpression;
                if (ce == null)
                {
                    throw new Exception("Only constants can be used in StartsWith");
                }
                _expression.Append(" ");
                Visit(expression.Object);
                _expression.Append(" LIKE '");
                _expression.Append(Convert.ToString(ce.Value).Replace("'", "''"));
                _expression.Append("%'");
                return expression;
            }
            else if (expression.Method.Name == "EndsWith")
            {
                var ce = expression.Arguments[0] as ConstantExpression;
                if (ce == null)
                {
                    throw new Exception("Only constants can be used in EndsWith");
                }
                _expression.Append(" ");
                Visit(expression.Object);
                _expression.Append(" LIKE '%");
                _expression.Append(Convert.ToString(ce.Value).Replace("'", "''"));
                _expression.Append("'");
                return expression;
            }

            // Any other method goes to the base visitor, which rejects it.
            return base.VisitMethodCall(expression);
        }

        /// <summary>
        /// Builds the exception the base visitor throws for unsupported nodes: a
        /// NotSupportedException naming the item text and its static type.
        /// </summary>
        protected override Exception CreateUnhandledItemException<T>(T unhandledItem, string visitMethod)
        {
            string itemText = FormatUnhandledItem(unhandledItem);
            var message = String.Format("The expression '{0}' (type: {1}) is not supported by the ObjectGenerator LINQ provider.", itemText, typeof(T));
            return new NotSupportedException(message);
        }

        private static string FormatUnhandledItem<T>(T unhandledItem)
        {
            // Expressions use their own ToString, which renders readable expression text; other
            // items fall back to their plain ToString.
            var itemAsExpression = unhandledItem as Expression;
            return itemAsExpression != null ? itemAsExpression.ToString() : unhandledItem.ToString();
        }

        /// <summary>
        /// Entry point: one visitor per call, so the StringBuilder starts empty, while queryParts
        /// and the counter carry across calls for the same query.
        /// </summary>
        public static string GetSqlApiExpression(Expression linqExpression, SqlQueryPartsAggregator queryParts, bool isHanaConnection, ParamaterCounter paramaterCounter)
        {
                var visitor = new SqlApiGeneratorExpressionTreeVisitor(queryParts, isHanaConnection, paramaterCounter);
            visitor.Visit(linqExpression);
            return visitor.GetSqlApiExpression();
        }
    }
}
