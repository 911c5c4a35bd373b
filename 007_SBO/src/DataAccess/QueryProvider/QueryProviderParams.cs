namespace SBO.DataAccess.QueryProvider
{
    /// <summary>
    /// A set of properties that allow the query provider to execute atomic commands against the database or the current SAP DI session
    /// </summary>
    internal class QueryProviderParams
    {
        /// <summary>
        /// A non-SAP based database to execute the query against i.e. the TestDB.dbo.contacts database
        /// </summary>
        internal IDataLayerProvider DataLayerProvider { get; set; }
        /// <summary>
        /// The table the generated query is run against, passed along with the provider to the
        /// query generator.
        /// </summary>
        internal string              TableName { get; set; }

        /// <summary>
        /// A set of properties that allow the query provider to execute atomic commands against the database or the current SAP DI session
        /// </summary>
        /// <param name="dataLayerProvider">
        /// A non-SAP based database to execute the query against i.e. the TestDB.dbo.contacts database
        /// </param>
        public QueryProviderParams(IDataLayerProvider dataLayerProvider, string tableName )
        {
            // Both values are stored as given, with no null check.
            DataLayerProvider = dataLayerProvider;
            TableName = tableName;
        }
    }
}
