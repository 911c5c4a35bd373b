using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace SBO.DataAccess.QueryProvider
{
    /// <summary>
    /// LINQ access to the records of a mapped class, run as SQL by the data layer provider.
    /// </summary>
    public interface ISqlRepository<T> : IEnumerable<T> where T : class
    {
        IQueryable<T> AsQueryable();
        IQueryable<T> OverrideObjectTable(string tableName);
        T Single(Expression<Func<T, bool>> predicate);
        T SingleOrDefault(Expression<Func<T, bool>> predicate);
        T First(Expression<Func<T, bool>> predicate);
        T FirstOrDefault(Expression<Func<T, bool>> predicate);
        IEnumerable<T> Where(Expression<Func<T, bool>> predicate);
    }
}
