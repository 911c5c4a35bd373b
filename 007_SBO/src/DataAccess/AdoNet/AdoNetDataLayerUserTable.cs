/*
 * Maps objects to rows of user tables. Each public method takes the table name from the object's
 * type and turns the object into a column-to-SqlValue dictionary via the base-class helpers, then
 * builds INSERT, UPDATE or DELETE text and runs it through the parent provider. Rows are
 * identified by the Code column, passed as the @Code parameter, while insert and update place the
 * other values in the SQL text in their formatted form. Adding a row needs Code and Name present
 * and non-null; update and delete need only Code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SBO.DataAccess.AdoNet
{
    /// <summary>
    /// User table layer for UserTables with the ADO.NET Provider 
    /// </summary>
    public class AdoNetDataLayerUserTable : DataLayerUserTable
    {
        /// <summary>
        /// Provider that runs every statement and the existence query built here.
        /// </summary>
        private readonly AdoNetDataLayerProvider _parent;

        public AdoNetDataLayerUserTable(AdoNetDataLayerProvider parent)
        {
            this._parent = parent;
        }

        /// <summary>
        /// Adds a row in the user table using the B1 object names
        /// </summary>
        /// <param name="object"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public override string AddRecord(IB1Object @object, UserTableAddOption option = UserTableAddOption.ManualCodeAndName)
        {
            string tableName = GetTableName(@object.GetType());
            var fieldsAndValues = TurnObjectIntoFieldsAndValues(@object, option);

            // Throws when either key is missing or either value is null. The key checks come
            // first, so the indexers never see a missing key.
            if (!(fieldsAndValues.ContainsKey("Code")
                && fieldsAndValues.ContainsKey("Name"))
                || fieldsAndValues["Code"].Value == null
                || fieldsAndValues["Name"].Value == null)
            {
                throw new Exception("Could not add record: Code or name was not defined");
            }

            _parent.ExecuteCommand(CreateInsertSql(tableName, fieldsAndValues));

            return fieldsAndValues["Code"].Value.ToString();
        }

        /// <summary>
        /// Adds the record if it does not exist, or updates the existing record
        /// </summary>
        /// <param name="object"></param>
        public override void AddRecordIfItDoesNotExist(IB1Object @object)
        {
            string tableName = GetTableName(@object.GetType());
            var fieldsAndValues = TurnObjectIntoFieldsAndValues(@object, UserTableAddOption.ManualCodeAndName);

            if (!(fieldsAndValues.ContainsKey("Code")
                && fieldsAndValues.ContainsKey("Name"))
                || fieldsAndValues["Code"].Value == null
                || fieldsAndValues["Name"].Value == null)
            {
                throw new Exception("Could not add record: Code or name was not defined");
            }

            // Existence check by Code: a true result from the parent is taken to mean the row
            // exists, and it is updated instead of inserted.
            IDataLayerCommand command = new DataLayerCommand(string.Format("SELECT 'Y' FROM [@{0}] WHERE Code = @Code", tableName));
            command.AddParameter("@Code", fieldsAndValues["Code"].Value.ToString());
            if (_parent.GetValueAsBoolean(command))
            {
                UpdateRecord(tableName, fieldsAndValues);
            }
            else
            {
                _parent.ExecuteCommand(CreateInsertSql(tableName, fieldsAndValues));
            }
        }

        private void UpdateRecord(string tableName, Dictionary<string, DataLayerUserTable.SqlValue> fieldsAndValues)
        {
            // Only Code is required here because the UPDATE matches on it; Name may be absent.
            if (!fieldsAndValues.ContainsKey("Code")
                || fieldsAndValues["Code"].Value == null)
            {
                throw new Exception("Code was not defined");
            }

            IDataLayerCommand command = new DataLayerCommand(CreateUpdateSql(tableName, fieldsAndValues));
            command.AddParameter("@Code", fieldsAndValues["Code"].Value.ToString());
            _parent.ExecuteCommand(command);
        }

        /// <summary>
        /// Updates a record in the database, using its B1 object name
        /// </summary>
        /// <param name="object"></param>
        public override void UpdateRecord(IB1Object @object)
        {
            string tableName = GetTableName(@object.GetType());
            var fieldsAndValues = TurnObjectIntoFieldsAndValues(@object, UserTableAddOption.ManualCodeAndName);

            UpdateRecord(tableName, fieldsAndValues);
        }

        /// <summary>
        /// Removes a record in the database, using its B1 object name
        /// </summary>
        /// <param name="object"></param>
        public override void RemoveRecord(IB1Object @object)
        {
            string tableName = GetTableName(@object.GetType());
            var fieldsAndValues = TurnObjectIntoFieldsAndValues(@object, UserTableAddOption.ManualCodeAndName);

            if (!fieldsAndValues.ContainsKey("Code")
                || fieldsAndValues["Code"].Value == null)
            {
                throw new Exception("Code was not defined");
            }

            IDataLayerCommand command = new DataLayerCommand(CreateDeleteSql(tableName));
            command.AddParameter("@Code", fieldsAndValues["Code"].Value.ToString());
            _parent.ExecuteCommand(command);
        }

        private string CreateInsertSql(string tableName, Dictionary<string, SqlValue> partsOfInsertStatement)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.AppendFormat("INSERT INTO [@{0}]", tableName);
            sqlString.Append(" (");
            // Keys and Values of one Dictionary enumerate in the same order, so each column lines
            // up with its value. Example: {Code, Name} for table TBL gives INSERT INTO [@TBL]
            // (Code, Name) VALUES (formatted Code, formatted Name).
            sqlString.Append(string.Join(", ", partsOfInsertStatement.Keys.ToArray()));
            sqlString.Append(")");
            sqlString.Append(" VALUES ");
            sqlString.Append(" (");
            sqlString.Append(string.Join(", ", partsOfInsertStatement.Values.Select(x => x.FormattedForSqlString).ToArray()));
            sqlString.Append(")");

            return sqlString.ToString();
        }

        private string CreateUpdateSql(string tableName, Dictionary<string, SqlValue> partsOfInsertStatement)
        {
            StringBuilder sqlString = new StringBuilder();
            sqlString.AppendFormat("UPDATE [@{0}] SET ", tableName);
            // Every entry, Code included, goes into the SET list, so Code is set to its own value
            // while WHERE matches the @Code parameter. Example: UPDATE [@TBL] SET Code = ..., Name
            // = ... WHERE Code = @Code.
            sqlString.Append(string.Join(", ", partsOfInsertStatement.Select(x => string.Format("{0} = {1}", x.Key, x.Value.FormattedForSqlString)).ToArray()));
            sqlString.Append(" WHERE Code = @Code");

            return sqlString.ToString();
        }

        private string CreateDeleteSql(string tableName)
        {
            StringBuilder sqlString = new StringBuilder();
            // Only @Code selects the row; the other fields built from the object play no part in
            // the delete.
            sqlString.AppendFormat("DELETE [@{0}] WHERE Code = @Code", tableName);

            return sqlString.ToString();
        }
    }
}
