/*
 * Gives LINQ-style access to entities of type T over a data layer provider. Each call builds a
 * fresh SqlQueryable whose QueryProviderParams carry the provider and an optional table name; an
 * empty name means the table comes from T's class attribute. The predicate methods reject null and
 * then delegate to the standard Queryable operators on that base query. Enumerating the repository
 * itself runs the base query with no predicate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace SBO.DataAccess.QueryProvider
{
    public class SqlRepository<T> : ISqlRepository<T> where T : class
    {
        private readonly IDataLayerProvider _dataLayerProvider;

        /// <summary>
        /// The constructor is internal, so code outside this assembly cannot construct a repository
        /// directly.
        /// </summary>
        internal SqlRepository(IDataLayerProvider dataLayerProvider)
        {
            _dataLayerProvider = dataLayerProvider;
        }

       

        [Obsolete("DEV: PROTOTYPE - do not use for production code as there might be breaking changes!")]
        public IQueryable<T> AsQueryable()
        {
            return BaseQuery();
        }

        [Obsolete("DEV: PROTOTYPE - do not use for production code as there might be breaking changes!")]
        public IQueryable<T> OverrideObjectTable(string tableName)
        {
            return BaseQuery(tableName);
        }


        /// <summary>
        /// The default "" counts as no override, because the generator treats an empty TableName as
        /// "use the class attribute".
        /// </summary>
        private IQueryable<T> BaseQuery(string tableName = "")
        {
            return new SqlQueryable<T>(new QueryProviderParams(_dataLayerProvider, tableName));
        }

        [Obsolete("DEV: PROTOTYPE - do not use for production code as there might be breaking changes!")]
        public T Single(Expression<Func<T, bool>> predicate)
        {
            // The null check runs before any query is built, so a null predicate fails with a
            // clear parameter name.
            if (predicate == null) throw new ArgumentNullException("predicate");

            return BaseQuery().Single(predicate);
        }

        [Obsolete("DEV: PROTOTYPE - do not use for production code as there might be breaking changes!")]
        public T SingleOrDefault(Expression<Func<T, bool>> predicate)
        {
            if (predicate == null) throw new ArgumentNullException("predicate");

            return BaseQuery().SingleOrDefault(predicate);
        }

        [Obsolete("DEV: PROTOTYPE - do not use for production code as there might be breaking changes!")]
        public T First(Expression<Func<T, bool>> predicate)
        {
            if (predicate == null) throw new ArgumentNullException("predicate");

            return BaseQuery().First(predicate);
        }

        [Obsolete("DEV: PROTOTYPE - do not use for production code as there might be breaking changes!")]
        public T FirstOrDefault(Expression<Func<T, bool>> predicate)
        {
            if (predicate == null) throw new ArgumentNullException("predicate");

            return BaseQuery().FirstOrDefault(predicate);
        }

        [Obsolete("DEV: PROTOTYPE - do not use for production code as there might be breaking changes!")]
        public IEnumerable<T> Where(Expression<Func<T, bool>> predicate)
        {
            if (predicate == null) throw new ArgumentNullException("predicate");

            // Queryable.Where only composes the query; nothing runs until the returned sequence is
            // enumerated, and each enumeration runs it again.
            return BaseQuery().Where(predicate);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Each enumeration builds a new base query with no predicate.
            return BaseQuery().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
