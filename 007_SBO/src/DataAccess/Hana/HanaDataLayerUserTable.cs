/*
 * Writes IB1Object instances into the user table named after their type by building INSERT, UPDATE
 * and DELETE statements and running them through the parent HanaDataLayerProvider. Each public
 * method first turns the object into a column-to-SqlValue dictionary with
 * TurnObjectIntoFieldsAndValues. It then checks that the key columns it needs are present and
 * non-null, and builds its SQL from that dictionary. Column values are written into the statement
 * text through FormattedForSqlString, while the Code used in UPDATE, DELETE and the existence
 * check is passed as the @Code parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SBO.DataAccess.Hana
{
    public class HanaDataLayerUserTable : DataLayerUserTable
    {
        private readonly HanaDataLayerProvider _parent;

        public HanaDataLayerUserTable(HanaDataLayerProvider parent)
        {
            _parent = parent;
        }

        public override string AddRecord(IB1Object @object, UserTableAddOption option = UserTableAddOption.ManualCodeAndName)
        {
            var tableName = GetTableName(@object.GetType());
            var partsOfInsertStatement = TurnObjectIntoFieldsAndValues(@object, option);

            // An insert needs both Code and Name; a missing key or a null value throws before any
            // SQL is run.
            if 
            (
                !partsOfInsertStatement.ContainsKey("Code") ||
                !partsOfInsertStatement.ContainsKey("Name") ||
                partsOfInsertStatement["Code"].Value == null ||
                partsOfInsertStatement["Name"].Value == null
            )
            {
                throw new Exception("Code or name was not defined");
            }

            _parent.ExecuteCommand(CreateInsertSql(tableName, partsOfInsertStatement), QueryParsingOptions.Default);

            // Whatever code TurnObjectIntoFieldsAndValues put in for the chosen option is what the
            // caller gets back.
            return partsOfInsertStatement["Code"].Value.ToString();
        }
        
        public override void AddRecordIfItDoesNotExist(IB1Object @object)
        {
            var tableName = GetTableName(@object.GetType());
            // This always uses ManualCodeAndName, so the object's own Code decides whether a row
            // already exists.
            var partsOfInsertStatement = TurnObjectIntoFieldsAndValues(@object, UserTableAddOption.ManualCodeAndName);

            if
            (
                !partsOfInsertStatement.ContainsKey("Code") ||
                !partsOfInsertStatement.ContainsKey("Name") ||
                partsOfInsertStatement["Code"].Value == null ||
                partsOfInsertStatement["Name"].Value == null
            )
            {
                throw new Exception("Code or name was not defined");
            }

            var foundDataCommand = new DataLayerCommand($@"SELECT 'Y' FROM ""@{tableName}"" WHERE ""Code"" = @Code");
            foundDataCommand.AddParameter("@Code", partsOfInsertStatement["Code"].Value.ToString());
            var found = _parent.GetValueAsBoolean(foundDataCommand, QueryParsingOptions.Default);

            // If a row is found, it is overwritten with the object's values through UpdateRecord;
            // otherwise a new row is inserted.
            if(found)
            {
                UpdateRecord(tableName, partsOfInsertStatement);
                return;
            }

            _parent.ExecuteCommand(CreateInsertSql(tableName, partsOfInsertStatement), QueryParsingOptions.Default);
        }

        private void UpdateRecord(string tableName,Dictionary<string, SqlValue> partsOfInsertStatement)
        {
            // Update and remove need only Code, so Name may be absent.
            if (
                !partsOfInsertStatement.ContainsKey("Code") ||
                partsOfInsertStatement["Code"].Value == null
            )
            {
                throw new Exception("Code was not defined");
            }

            var dataCommand = new DataLayerCommand(CreateUpdateSql(tableName, partsOfInsertStatement));
            dataCommand.AddParameter("@Code", partsOfInsertStatement["Code"].Value.ToString());
            _parent.ExecuteCommand(dataCommand, QueryParsingOptions.Default);
        }

        public override void UpdateRecord(IB1Object @object)
        {
            var tableName = GetTableName(@object.GetType());
            // The object's Code picks the row to change, and every other column in the dictionary
            // is overwritten.
            var partsOfInsertStatement = TurnObjectIntoFieldsAndValues(@object, UserTableAddOption.ManualCodeAndName);

            UpdateRecord(tableName, partsOfInsertStatement);
        }

        public override void RemoveRecord(IB1Object @object)
        {
            var tableName = GetTableName(@object.GetType());
            var partsOfInsertStatement = TurnObjectIntoFieldsAndValues(@object, UserTableAddOption.ManualCodeAndName);

            if (
                !partsOfInsertStatement.ContainsKey("Code") ||
                partsOfInsertStatement["Code"].Value == null
            )
            {
                throw new Exception("Code was not defined");
            }

            var dataCommand = new DataLayerCommand(CreateDeleteSql(tableName));
            dataCommand.AddParameter("@Code", partsOfInsertStatement["Code"].Value.ToString());
            _parent.ExecuteCommand(dataCommand, QueryParsingOptions.Default);
        }

        private string CreateInsertSql(string tableName, Dictionary<string, SqlValue> partsOfInsertStatement)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendFormat(@"INSERT INTO ""@{0}""", tableName);
            stringBuilder.Append(" (");
            // Dictionary Keys and Values enumerate in the same order, so the column list and the
            // value list stay aligned; for keys Code, Name and U_Qty the list reads ("Code",
            // "Name", "U_Qty").
            stringBuilder.Append(string.Join(", ", partsOfInsertStatement.Keys.Select(x => $"\"{x}\"").ToArray()));
            stringBuilder.Append(")");
            stringBuilder.Append(" VALUES ");
            stringBuilder.Append(" (");
            stringBuilder.Append(string.Join(", ", partsOfInsertStatement.Values.Select(x => x.FormattedForSqlString).ToArray()));
            stringBuilder.Append(")");

            return stringBuilder.ToString();
        }

        private string CreateUpdateSql(string tableName, Dictionary<string, SqlValue> partsOfInsertStatement)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendFormat(@"UPDATE ""@{0}"" SET ", tableName);
            // Every entry is set, Code included, so the SET list rewrites Code with its own value
            // while the WHERE clause matches it through @Code.
            stringBuilder.Append(string.Join(", ", partsOfInsertStatement.Select(x => $@"""{x.Key}"" = {x.Value.FormattedForSqlString}").ToArray()));
            stringBuilder.Append(@" WHERE ""Code"" = @Code");

            return stringBuilder.ToString();
        }

        private string CreateDeleteSql(string tableName)
        {
            var stringBuilder = new StringBuilder();

            // Only the @Code parameter filters the rows; the statement text holds no values.
            stringBuilder.AppendFormat(@"DELETE ""@{0}"" WHERE ""Code"" = @Code", tableName);

            return stringBuilder.ToString();
        }
    } //EoC
}
