/*
 * Contract each data-access provider fulfils: scalar reads, commands, readers, single records,
 * typed lists, transactions and loading of mapped objects. Every scalar, command, reader, record
 * and list method comes in two forms, one taking raw SQL text and one taking an IDataLayerCommand,
 * and each takes QueryParsingOptions with Default as its default. Callers that need another
 * handling pass it explicitly, as SboVersion does with NoConversion. Readers and records are
 * IDisposable and are the caller's to close. Writes to user tables go through the UserTable
 * member, not through these methods.
 */
using System;
using System.Collections.Generic;

namespace SBO.DataAccess
{
    /// <summary>
    /// One way of reaching the company database (DI recordsets, ADO.NET or HANA): queries, lists,
    /// records, commands, transactions, user-table writes and object generation.
    /// </summary>
    public interface IDataLayerProvider
    {
        /// <summary>
        /// Settable on each provider instance; this contract fixes neither its unit nor its
        /// default.
        /// </summary>
        int CommandTimeout { get; set; }
        /// <summary>
        /// Tells which of the three DataLayerProviderType kinds backs this instance; HANA is also
        /// reported separately by IsHanaConnection.
        /// </summary>
        DataLayerProviderType Type { get; }
        bool InTransaction { get; }
        bool IsHanaConnection { get; }
        IDataLayerUserTable UserTable { get; }

        /// <summary>
        /// Scalar reads come in pairs for each result type; the command form lets values travel as
        /// typed parameters instead of being built into the SQL string.
        /// </summary>
        int GetValueAsInteger(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        int GetValueAsInteger(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);
        double GetValueAsDouble(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        double GetValueAsDouble(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);
        string GetValueAsString(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        string GetValueAsString(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);
        DateTime GetValueAsDateTime(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        DateTime GetValueAsDateTime(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);
        bool GetValueAsBoolean(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        bool GetValueAsBoolean(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);

        void ExecuteCommand(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        void ExecuteCommand(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);

        /// <summary>
        /// Returns a reader over the result rows, which the caller must dispose, as SapCultureInfo
        /// does with a using block; GetRecord gives only the first row.
        /// </summary>
        IDataLayerReader GetRecords(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        IDataLayerReader GetRecords(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);
        IDataLayerRecord GetRecord(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        IDataLayerRecord GetRecord(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);

        /// <summary>
        /// The sets of types differ: scalar reads have no decimal form, and lists have no DateTime
        /// or Boolean form.
        /// </summary>
        List<int> GetListOfIntegers(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);
        List<int> GetListOfIntegers(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        List<double> GetListOfDoubles(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);
        List<double> GetListOfDoubles(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        List<decimal> GetListOfDecimals(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);
        List<decimal> GetListOfDecimals(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);
        List<string> GetListOfStrings(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default);
        List<string> GetListOfStrings(string commandText, QueryParsingOptions options = QueryParsingOptions.Default);

        /// <summary>
        /// Call BeginTransaction before the work, then one of CommitTransaction or
        /// RollbackTransaction; InTransaction shows whether one is open.
        /// </summary>
        void BeginTransaction();
        void CommitTransaction();
        void RollbackTransaction();

        /// <summary>
        /// Takes a table name, not a query.
        /// </summary>
        bool HasRows(string table);
        DatabaseVersionInformation GetDatabaseVersionInformation();

        /// <summary>
        /// Loads objects of a mapped IB1Object type, which needs a parameterless constructor
        /// because of the new() constraint; the overloads add a where condition and then its
        /// parameters, and the FromQuery form takes a full query text.
        /// </summary>
        List<T> ObjectGeneratorGetRecords<T>() where T : IB1Object, new();
        List<T> ObjectGeneratorGetRecords<T>(string whereCondition) where T : IB1Object, new();
        List<T> ObjectGeneratorGetRecords<T>(string whereCondition, List<IDataLayerCommandParameter> parameters) where T : IB1Object, new();
        List<T> ObjectGeneratorGetRecordsFromQuery<T>(string commandText) where T : IB1Object, new();
    }
}
