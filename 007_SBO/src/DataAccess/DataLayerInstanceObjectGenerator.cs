/*
 * Reads rows of the entity type T through a data-layer provider, adding query, filtered and
 * key-lookup reads on top of the SQL repository base. Every method runs DataLayer.ProviderGuard on
 * the stored provider first and then delegates the read to it.
 */
using SBO.DataAccess.QueryProvider;
using System.Collections.Generic;
using System.Linq;

namespace SBO.DataAccess
{
    public class DataLayerInstanceObjectGenerator<T> : SqlRepository<T>
        where T : class, IB1Object, new()
    {
        private readonly IDataLayerProvider _provider;

        public DataLayerInstanceObjectGenerator(IDataLayerProvider provider)
            : base(provider)
        {
            _provider = provider;
        }

        public List<T> GetRecordsFromQuery(string commandText)
        {
            DataLayer.ProviderGuard(_provider);
            return _provider.ObjectGeneratorGetRecordsFromQuery<T>(commandText);
        }

        public List<T> GetRecords()
        {
            DataLayer.ProviderGuard(_provider);
            return _provider.ObjectGeneratorGetRecords<T>();
        }

        public List<T> GetRecords(string whereCondition)
        {
            DataLayer.ProviderGuard(_provider);
            return _provider.ObjectGeneratorGetRecords<T>(whereCondition);
        }

        public List<T> GetRecords(string whereCondition, List<IDataLayerCommandParameter> parameters)
        {
            DataLayer.ProviderGuard(_provider);
            return _provider.ObjectGeneratorGetRecords<T>(whereCondition, parameters);
        }

        public T GetRecordByKey(string primaryKeyAlias, string primaryKeyValue)
        {
            DataLayer.ProviderGuard(_provider);

            string whereCondition = " WHERE " + primaryKeyAlias + " = @Key ";
            List<IDataLayerCommandParameter> parameters = new List<IDataLayerCommandParameter>() { DataLayerCommandParameter.CreateParameter("@Key", primaryKeyValue) };
            return _provider.ObjectGeneratorGetRecords<T>(whereCondition, parameters).FirstOrDefault();
        }

        /// <summary>
        /// Same lookup for integer keys; only the parameter value's type differs.
        /// </summary>
        public T GetRecordByKey(string primaryKeyAlias, int primaryKeyValue)
        {
            DataLayer.ProviderGuard(_provider);

            string whereCondition = " WHERE " + primaryKeyAlias + " = @Key ";
            List<IDataLayerCommandParameter> parameters = new List<IDataLayerCommandParameter>() { DataLayerCommandParameter.CreateParameter("@Key", primaryKeyValue) };
            return _provider.ObjectGeneratorGetRecords<T>(whereCondition, parameters).FirstOrDefault();
        }
    }
}
