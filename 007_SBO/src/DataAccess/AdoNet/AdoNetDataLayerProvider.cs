/*
 * Runs SQL against a SQL Server database through ADO.NET and turns the results into scalars,
 * lists, readers, single records or populated object graphs. Every query method first checks
 * whether a transaction is open. If one is, it runs on that transaction's connection and leaves
 * the connection open. If not, it opens a fresh connection and closes it once the work or the
 * returned reader is done. The object generator methods read a header query into a dictionary
 * keyed by a header value, then run one line query per sub-table and attach each line to its
 * parent through that key. The header pass must therefore always run before the line pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using SBO.Businesslogic;
using SBO.DI;

namespace SBO.DataAccess.AdoNet
{
	/// <summary>
	/// Keeps at most one open transaction at a time in _transaction and routes every command
	/// through it while it exists. Because of that shared mutable state, one instance should not be
	/// used from several threads at once.
	/// </summary>
	public class AdoNetDataLayerProvider : IDataLayerProvider
	{
		private readonly string _connectionString;
		
		/// <summary>
		/// Non-null between BeginTransaction and CommitTransaction or RollbackTransaction. While it
		/// is set, its Connection is the only connection used, and the command methods leave it
		/// open.
		/// </summary>
		private SqlTransaction _transaction;
		/// <summary>
		/// Copied onto every SqlCommand this class creates. It starts at 0, which SqlCommand treats
		/// as no time limit, until CommandTimeout is assigned.
		/// </summary>
		private int _commandTimeout;

		/// <summary>
		/// The user-table helper gets this provider, so its work follows the same transaction and
		/// timeout state.
		/// </summary>
		public AdoNetDataLayerProvider(string connectionString)
		{
			_connectionString = connectionString;
			this.UserTable = new AdoNetDataLayerUserTable(this);
		}

		public DataLayerProviderType Type
		{
			get { return DataLayerProviderType.AdoNet; }
		}

		/// <summary>
		/// True from BeginTransaction until a commit or rollback clears _transaction, including
		/// when that commit or rollback throws.
		/// </summary>
		public bool InTransaction
		{
			get { return _transaction != null; }
		}

		/// <summary>
		/// Shared by every string-based GetValueAs method. Returns the first column of the first
		/// row, or null when the query yields no rows.
		/// </summary>
		private object GetValueAsObject(string commandText)
		{
			object returnValue;
			if (_transaction != null)
			{
				// The command must be bound to the transaction as well as its connection.
				// SqlClient rejects a command that runs on a connection with a pending transaction
				// but has no Transaction set.
				returnValue = new SqlCommand(commandText, _transaction.Connection, _transaction) { CommandTimeout = _commandTimeout }.ExecuteScalar();
			}
			else
			{
				// Without a transaction the connection lives only for this one scalar call. The
				// using block closes it even if ExecuteScalar throws.
				using (var connection = new SqlConnection(_connectionString))
				{
					var command = new SqlCommand(commandText, connection) { CommandTimeout = _commandTimeout };
					connection.Open();

					returnValue = command.ExecuteScalar();
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Does the same job as the string overload, but builds a parameterised SqlCommand from the
		/// IDataLayerCommand first.
		/// </summary>
		private object GetValueAsObject(IDataLayerCommand command)
		{
			object returnValue;
			if (_transaction != null)
			{
				// The converted command only gets the connection, so the transaction has to be
				// attached explicitly before executing.
				SqlCommand commandToUse = ConvertDataLayerCommandToSqlCommand(command, _transaction.Connection);
				commandToUse.Transaction = _transaction;
				commandToUse.CommandTimeout = _commandTimeout;

				returnValue = commandToUse.ExecuteScalar();
			}
			else
			{
				using (var connection = new SqlConnection(_connectionString))
				{
					var sqlCommand = ConvertDataLayerCommandToSqlCommand(command, connection);
					sqlCommand.CommandTimeout = _commandTimeout;
					connection.Open();

					returnValue = sqlCommand.ExecuteScalar();
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Returns 0 both for a real 0 and for a missing value: no row, DBNull, or an empty or
		/// whitespace string. Callers cannot tell these cases apart.
		/// </summary>
		public int GetValueAsInteger(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			object val = this.GetValueAsObject(commandText);
			// DBNull.ToString() is empty, so a NULL column drops through to the default here just
			// like a missing row does.
			if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
			{
				// Non-integer numeric values are rounded, not truncated. For example, 3.7 becomes
				// 4 and 2.5 becomes 2. A string such as " 42 " parses to 42.
				return Convert.ToInt32(val, CultureInfo.InvariantCulture);
			}

			return 0;
		}

		public int GetValueAsInteger(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			object val = this.GetValueAsObject(command);
			if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
			{
				return Convert.ToInt32(val, CultureInfo.InvariantCulture);
			}

			return 0;
		}

		/// <summary>
		/// Falls back to 0 under the same rules as the integer version. The invariant culture means
		/// a string result must use '.' as its decimal separator.
		/// </summary>
		public double GetValueAsDouble(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			object val = this.GetValueAsObject(commandText);
			if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
			{
				return Convert.ToDouble(val, CultureInfo.InvariantCulture);
			}

			return 0;
		}
		

		/// <summary>
		/// The value is converted straight to decimal. Null, DBNull, empty or whitespace results
		/// return 0.
		/// </summary>
		public decimal GetValueAsDecimal(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			object val = this.GetValueAsObject(commandText);
			if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
			{
				return Convert.ToDecimal(val, CultureInfo.InvariantCulture);
			}

			return 0;
		}

		public double GetValueAsDouble(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			object val = this.GetValueAsObject(command);
			if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
			{
				return Convert.ToDouble(val, CultureInfo.InvariantCulture);
			}

			return 0;
		}

		public decimal GetValueAsDecimal(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			object val = this.GetValueAsObject(command);
			if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
			{
				return Convert.ToDecimal(val, CultureInfo.InvariantCulture);
			}

			return 0;
		}

		/// <summary>
		/// Trims the result, so " abc " comes back as "abc". NULL, no row or an all-blank value all
		/// give string.Empty rather than null.
		/// </summary>
		public string GetValueAsString(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			object val = this.GetValueAsObject(commandText);
			if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
			{
				return val.ToString().Trim();
			}

			return string.Empty;
		}

		public string GetValueAsString(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			object val = this.GetValueAsObject(command);
			if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
			{
				return val.ToString().Trim();
			}

			return string.Empty;
		}

		/// <summary>
		/// Never returns null. Missing, NULL and blank results all come back as DateTime.MinValue.
		/// </summary>
		public DateTime GetValueAsDateTime(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			object val = this.GetValueAsObject(commandText);
			if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
			{
				// Only an exact match at midnight is mapped below. A value of 1899-12-30 08:00
				// would pass through unchanged.
				var returnValue = Convert.ToDateTime(val, CultureInfo.InvariantCulture);

				//SAP Business One stores "blank" dates with the value "1899-12-30 00:00:00". The below converts it to MinValue to preserve sanity
				if (returnValue == new DateTime(1899, 12, 30))
				{
					returnValue = DateTime.MinValue;
				}

				return returnValue;
			}

			return DateTime.MinValue;
		}
		
		public DateTime GetValueAsDateTime(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			object val = this.GetValueAsObject(command);
			if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
			{
				var returnValue = Convert.ToDateTime(val, CultureInfo.InvariantCulture);

				//SAP Business One stores "blank" dates with the value "1899-12-30 00:00:00". The below converts it to MinValue to preserve sanity
				if (returnValue == new DateTime(1899, 12, 30))
				{
					returnValue = DateTime.MinValue;
				}

				return returnValue;
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Only a single "Y", case-insensitive and after trimming, gives true. "y" and " Y " are
		/// true, while "N", "1", "true", NULL and no row are all false.
		/// </summary>
		public bool GetValueAsBoolean(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var val = this.GetValueAsObject(commandText);
			return val != null && !string.IsNullOrEmpty(val.ToString().Trim()) && val.ToString().Trim().ToUpperInvariant() == "Y";
		}

		public bool GetValueAsBoolean(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var val = this.GetValueAsObject(command);
			return val != null && !string.IsNullOrEmpty(val.ToString().Trim()) && val.ToString().Trim().ToUpperInvariant() == "Y";
		}

		/// <summary>
		/// Returns nothing, so affected-row counts from ExecuteNonQuery are discarded.
		/// </summary>
		public void ExecuteCommand(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			if (_transaction != null)
			{
				new SqlCommand(commandText, _transaction.Connection, _transaction) { CommandTimeout = _commandTimeout }.ExecuteNonQuery();
			}
			else
			{
				using (var connection = new SqlConnection(_connectionString))
				{
					var command = new SqlCommand(commandText, connection) { CommandTimeout = _commandTimeout };
					connection.Open();

					command.ExecuteNonQuery();
				}
			}
		}

		public void ExecuteCommand(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			if (_transaction != null)
			{
				SqlCommand commandToUse = ConvertDataLayerCommandToSqlCommand(command, _transaction.Connection);
				commandToUse.Transaction = _transaction;
				commandToUse.CommandTimeout = _commandTimeout;

				commandToUse.ExecuteNonQuery();
			}
			else
			{
				using (var connection = new SqlConnection(_connectionString))
				{
					var sqlCommand = ConvertDataLayerCommandToSqlCommand(command, connection);
					sqlCommand.CommandTimeout = _commandTimeout;
					connection.Open();

					sqlCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Outside a transaction, the returned reader owns a newly opened connection. Closing the
		/// reader closes that connection through CommandBehavior.CloseConnection, so callers must
		/// close it.
		/// </summary>
		public IDataLayerReader GetRecords(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			// This connection is only created here. Inside a transaction it already exists and is
			// already open, so it must not be opened again.
			var connectionToUse = _transaction != null ? _transaction.Connection : new SqlConnection(_connectionString);

			var command = new SqlCommand(commandText, connectionToUse)
			{
				CommandTimeout = _commandTimeout
			};

			// CloseConnection ties the connection's lifetime to the reader. Inside a transaction
			// this is switched to Default, because closing the reader must not close the shared
			// transaction connection.
			CommandBehavior commandBehavior = CommandBehavior.CloseConnection;
			if (_transaction != null)
			{
				command.Transaction = _transaction;

				commandBehavior = CommandBehavior.Default;
			}
			else
			{
				connectionToUse.Open();
			}

			try
			{
				return new AdoNetDataLayerReader(command.ExecuteReader(commandBehavior));
			}
			catch (Exception)
			{
				// If ExecuteReader fails, no reader exists to close the connection, so a
				// connection opened by this method is closed here. The transaction's connection is
				// left alone.
				try
				{
					if (_transaction == null)
					{
						connectionToUse.Close();
					}
				}
				catch
				{
					//Suppressed to not overshadow the original exception
				}

				throw;
			}
		}

		public IDataLayerReader GetRecords(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var connectionToUse = _transaction != null ? _transaction.Connection : new SqlConnection(_connectionString);
			var commandToUse = ConvertDataLayerCommandToSqlCommand(command, connectionToUse);
			commandToUse.CommandTimeout = _commandTimeout;

			CommandBehavior commandBehavior = CommandBehavior.CloseConnection;
			if (_transaction != null)
			{
				commandToUse.Transaction = _transaction;

				commandBehavior = CommandBehavior.Default;
			}
			else
			{
				connectionToUse.Open();
			}

			try
			{
				return new AdoNetDataLayerReader(commandToUse.ExecuteReader(commandBehavior));
			}
			catch (Exception)
			{
				try
				{
					if (_transaction == null)
					{
						connectionToUse.Close();
					}
				}
				catch
				{
					//Suppressed to not overshadow the original exception
				}

				throw;
			}
		}

		/// <summary>
		/// Passes a null where condition, so BuildHeaderSql receives no filter.
		/// </summary>
		public List<T> ObjectGeneratorGetRecords<T>() where T : IB1Object, new()
		{
			return this.ObjectGeneratorGetRecords<T>(null);
		}

		/// <summary>
		/// Builds the header SQL from attribute metadata on T, maps each row to a new T, and then
		/// fills any sub-table collections. Results come back in the dictionary's enumeration
		/// order.
		/// </summary>
		public List<T> ObjectGeneratorGetRecords<T>(string whereCondition) where T : IB1Object, new()
		{
			var results = new Dictionary<string, object>();

			var tTypeTemp = new T();
			if (tTypeTemp == null)
			{
				throw new Exception("T does not have the correct interface implementation");
			}

			// All four maps come from reflection over T's attributes. The header SQL and both
			// mapping passes depend on them.
			var classAttributeInformation = ObjectGeneratorHelper.GetInformationFromClassAttribute(tTypeTemp.GetType(), B1ClassIdentifierType.Table);
			var headerFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(tTypeTemp.GetType(), B1PropertyIdentifierType.Field);
			var subTablePropertyMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(tTypeTemp.GetType());
			var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(tTypeTemp.GetType());
			
			//Only do users we have stuff to work with
			if (headerFieldPropertyMap.Count > 0 || subObjectMap.Count > 0)
			{
				// The where condition is passed into SQL building as text, so its contents become
				// part of the query.
				var headerTableBuilder = ObjectGeneratorHelper.BuildHeaderSql(whereCondition,
																											headerFieldPropertyMap,
																											classAttributeInformation,
																											subObjectMap);

				// Fills results with one T per header row, keyed by the upper-cased header key
				// value. The sub-table collections are created empty here and are filled by the
				// line pass that follows.
				this.MapHeaderIntoRecords(typeof(T), headerTableBuilder.ToString(), headerFieldPropertyMap, subTablePropertyMap, results, subObjectMap);
			}

			//Now for any lines
			if (subTablePropertyMap.Count > 0 && results.Count > 0)
			{
				// Skipped when no header rows came back, so no line query runs for an empty
				// result.
				this.CollectSubTableData(subTablePropertyMap, results);
			}

			//Convert to T as the results are T
			return results.Values.Select(x => (T)x).ToList();
		}

		/// <summary>
		/// Works the same way as the where-condition overload. The difference is that the
		/// parameters are handed to a B1RecordsetCommand, and the text it produces is what gets
		/// executed.
		/// </summary>
		public List<T> ObjectGeneratorGetRecords<T>(string whereCondition, List<IDataLayerCommandParameter> parameters) where T : IB1Object, new()
		{
			var results = new Dictionary<string, object>();

			var tTypeTemp = new T();
			if (tTypeTemp == null)
			{
				throw new Exception("T does not have the correct interface implementation");
			}

			var classAttributeInformation = ObjectGeneratorHelper.GetInformationFromClassAttribute(tTypeTemp.GetType(), B1ClassIdentifierType.Table);
			var headerFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(tTypeTemp.GetType(), B1PropertyIdentifierType.Field);
			var subTablePropertyMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(tTypeTemp.GetType());
			var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(tTypeTemp.GetType());

			//Only do users we have stuff to work with
			if (headerFieldPropertyMap.Count > 0 || subObjectMap.Count > 0)
			{
				var headerTableBuilder = ObjectGeneratorHelper.BuildHeaderSql(whereCondition,
																											headerFieldPropertyMap,
																											classAttributeInformation,
																											subObjectMap);

				// The header SQL is passed to the recordset command along with the parameters.
				var recordSetCommand = new B1RecordsetCommand(headerTableBuilder, QueryParsingOptions.Default);

				// Each Value is cast to the type named by ParameterType. A mismatch throws
				// InvalidCastException, and a null Integer, Double, Decimal or DateTime value
				// throws on unboxing.
				foreach (IDataLayerCommandParameter parameter in parameters)
				{
					switch (parameter.ParameterType)
					{
						case DataLayerCommandParameterType.String:
							recordSetCommand.AddParameter(parameter.Name, (string)parameter.Value);
							break;
						case DataLayerCommandParameterType.Integer:
							recordSetCommand.AddParameter(parameter.Name, (int)parameter.Value);
							break;
						case DataLayerCommandParameterType.Double:
							recordSetCommand.AddParameter(parameter.Name, (double)parameter.Value);
							break;
						case DataLayerCommandParameterType.Decimal:
							recordSetCommand.AddParameter(parameter.Name, (decimal)parameter.Value);
							break;
						case DataLayerCommandParameterType.DateTime:
							recordSetCommand.AddParameter(parameter.Name, (DateTime)parameter.Value);
							break;
						default:
							throw new ArgumentOutOfRangeException();
					}
				}

				// Only the produced SQL string reaches SQL Server. No SqlParameter objects are
				// sent with it.
				this.MapHeaderIntoRecords(typeof(T), recordSetCommand.GetSqlToExecute().ToString(), headerFieldPropertyMap, subTablePropertyMap, results, subObjectMap);
			}

			//Now for any lines
			if (subTablePropertyMap.Count > 0 && results.Count > 0)
			{
				this.CollectSubTableData(subTablePropertyMap, results);
			}

			//Convert to T as the results are T
			return results.Values.Select(x => (T)x).ToList();
		}

		/// <summary>
		/// Runs the caller's SQL as given, with no generated SELECT. Its column names must
		/// therefore match the Uids mapped on T and on its sub-object types.
		/// </summary>
		public List<T> ObjectGeneratorGetRecordsFromQuery<T>(string commandText) where T : IB1Object, new()
		{
			var results = new Dictionary<string, object>();

			var tTypeTemp = new T();
			if (tTypeTemp == null)
			{
				throw new Exception("T does not have the correct interface implementation");
			}

			var headerFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(tTypeTemp.GetType(), B1PropertyIdentifierType.Field);
			var subTablePropertyMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(tTypeTemp.GetType());
			var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(tTypeTemp.GetType());
			
			//Only do users we have stuff to work with
			if (headerFieldPropertyMap.Count > 0 || subObjectMap.Count > 0)
			{

				// Class-level table metadata is not read in this overload, since the header SQL is
				// supplied rather than built.
				this.MapHeaderIntoRecords(typeof(T), commandText, headerFieldPropertyMap, subTablePropertyMap, results, subObjectMap);
			}

			//Now for any lines
			if (subTablePropertyMap.Count > 0 && results.Count > 0)
			{
				this.CollectSubTableData(subTablePropertyMap, results);
			}

			//Convert to T as the results are T
			return results.Values.Select(x => (T)x).ToList();
		}

		/// <summary>
		/// Returns a record over a reader that has been advanced to the first row, if any. Outside
		/// a transaction, the reader still holds the connection open.
		/// </summary>
		public IDataLayerRecord GetRecord(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var connectionToUse = _transaction != null ? _transaction.Connection : new SqlConnection(_connectionString);

			var command = new SqlCommand(commandText, connectionToUse)
			{
				CommandTimeout = _commandTimeout
			};

			CommandBehavior commandBehavior = CommandBehavior.CloseConnection;
			if (_transaction != null)
			{
				command.Transaction = _transaction;

				commandBehavior = CommandBehavior.Default;
			}
			else
			{
				connectionToUse.Open();
			}

			try
			{
				// SingleRow lets the provider stop after one row. The CloseConnection or Default
				// choice from above still applies.
				var des = command.ExecuteReader(commandBehavior | CommandBehavior.SingleRow);
				// When there are no rows, the reader is not advanced. The record wraps a reader
				// that sits before any row.
				if (des.HasRows)
				{
					des.Read();
				}
				// On success the open reader is handed over. The connection stays open until that
				// reader is closed.
				return new AdoNetDataLayerRecord(des);
			}
			catch (Exception)
			{
				try
				{
					if (_transaction == null)
					{
						connectionToUse.Close();
					}
				}
				catch
				{
					//Suppressed to not overshadow the original exception
				}

				throw;
			}
		}

		public IDataLayerRecord GetRecord(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var connectionToUse = _transaction != null ? _transaction.Connection : new SqlConnection(_connectionString);
			var commandToUse = ConvertDataLayerCommandToSqlCommand(command, connectionToUse);
			commandToUse.CommandTimeout = _commandTimeout;

			CommandBehavior commandBehavior = CommandBehavior.CloseConnection;
			if (_transaction != null)
			{
				commandToUse.Transaction = _transaction;

				commandBehavior = CommandBehavior.Default;
			}
			else
			{
				connectionToUse.Open();
			}

			try
			{
				var des = commandToUse.ExecuteReader(commandBehavior | CommandBehavior.SingleRow);
				if (des.HasRows)
				{
					des.Read();
				}
				return new AdoNetDataLayerRecord(des);
			}
			catch (Exception)
			{
				try
				{
					if (_transaction == null)
					{
						connectionToUse.Close();
					}
				}
				catch
				{
					//Suppressed to not overshadow the original exception
				}

				throw;
			}
		}

		/// <summary>
		/// A value in seconds, used by every later command. Commands already built are not changed
		/// by a new value.
		/// </summary>
		public int CommandTimeout
		{
			get { return _commandTimeout; }
			set { _commandTimeout = value; }
		}
		
		/// <summary>
		/// Reads column 0 of each row through the reader rows and turns it into an integer.
		/// </summary>
		public List<int> GetListOfIntegers(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var returns = new List<int>();
			var dr = this.GetRecords(command, options);
			try
			{
				// Rows are read eagerly into the list inside the try, so the reader can be closed
				// before returning.
				returns.AddRange(dr.Rows.Select(row => row.GetValueAsInteger(0)));
			}
			finally
			{
				// Closing the reader also closes a non-transaction connection, because GetRecords
				// opened it with CloseConnection.
				dr.Close();
			}

			return returns;
		}

		public List<int> GetListOfIntegers(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var returns = new List<int>();
			var dr = this.GetRecords(commandText, options);
			try
			{
				returns.AddRange(dr.Rows.Select(row => row.GetValueAsInteger(0)));
			}
			finally
			{
				dr.Close();
			}

			return returns;
		}

		[Obsolete("XYZ20150425: Candidate for deletion. Use GetListOfDecimals instead")]
		public List<double> GetListOfDoubles(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var returns = new List<double>();
			var dr = this.GetRecords(command, options);
			try
			{
				returns.AddRange(dr.Rows.Select(row => row.GetValueAsDouble(0)));
			}
			finally
			{
				dr.Close();
			}

			return returns;
		}

		[Obsolete("XYZ20150425: Candidate for deletion. Use GetListOfDecimals instead")]
		public List<double> GetListOfDoubles(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var returns = new List<double>();
			var dr = this.GetRecords(commandText, options);
			try
			{
				returns.AddRange(dr.Rows.Select(row => row.GetValueAsDouble(0)));
			}
			finally
			{
				dr.Close();
			}

			return returns;
		}
		
		/// <summary>
		/// Reads column 0 of each row as a decimal and closes the reader whether reading succeeds
		/// or fails.
		/// </summary>
		public List<decimal> GetListOfDecimals(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var returns = new List<decimal>();
			var dr = this.GetRecords(command, options);
			try
			{
				returns.AddRange(dr.Rows.Select(row => row.GetValueAsDecimal(0)));
			}
			finally
			{
				dr.Close();
			}

			return returns;
		}

		public List<decimal> GetListOfDecimals(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var returns = new List<decimal>();
			var dr = this.GetRecords(commandText, options);
			try
			{
				returns.AddRange(dr.Rows.Select(row => row.GetValueAsDecimal(0)));
			}
			finally
			{
				dr.Close();
			}

			return returns;
		}

		/// <summary>
		/// Calling this again while a transaction is open does nothing. There is no nesting, and
		/// the existing transaction keeps going.
		/// </summary>
		public void BeginTransaction()
		{
			if (_transaction == null)
			{
				var sqlConnection = new SqlConnection(_connectionString);
				sqlConnection.Open();
				_transaction = sqlConnection.BeginTransaction();
			}
		}

		/// <summary>
		/// Commits, then closes and disposes the connection that was opened in BeginTransaction.
		/// Calling this with no open transaction does nothing.
		/// </summary>
		public void CommitTransaction()
		{
			if (_transaction != null)
			{
				try
				{
					using (var connection = _transaction.Connection)
					{
						_transaction.Commit();
						connection.Close();
						connection.Dispose();
						_transaction.Dispose();
					}
				}
				finally
				{
					// Cleared even when Commit throws, so the provider always returns to
					// one-connection-per-call mode afterwards.
					_transaction = null;
				}
			}
		}

		/// <summary>
		/// Rolls back, then releases the transaction's connection. Like the commit path, it always
		/// clears _transaction, even if Rollback throws.
		/// </summary>
		public void RollbackTransaction()
		{
			if (_transaction != null)
			{
				try
				{
					using (var connection = _transaction.Connection)
					{
						_transaction.Rollback();
						connection.Close();
						connection.Dispose();
						_transaction.Dispose();
					}
				}
				finally
				{
					_transaction = null;
				}
			}
		}

		/// <summary>
		/// Returns true only when the named table has at least one row. An empty table makes the
		/// scalar null, which GetValueAsInteger turns into 0, giving false.
		/// </summary>
		public bool HasRows(string table)
		{
			// Doubling ']' keeps the name inside one bracketed identifier. For example, a]b
			// becomes [a]]b]. A null table name becomes [].
			var sql = "SELECT TOP 1 1 FROM [" + (table ?? string.Empty).Replace("]", "]]") + "]";

			var result = GetValueAsInteger(sql);

			// TOP 1 1 returns the constant 1 for a non-empty table, so this comparison is the row
			// check.
			return result == 1;
		}

		/// <summary>
		/// Set once in the constructor and shares this provider's connection and transaction
		/// handling.
		/// </summary>
		public IDataLayerUserTable UserTable { get; private set; }



		public List<string> GetListOfStrings(string commandText, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var returns = new List<string>();
			var dr = this.GetRecords(commandText, options);
			try
			{
				returns.AddRange(dr.Rows.Select(row => row.GetValueAsString(0)));
			}
			finally
			{
				dr.Close();
			}

			return returns;
		}

		public List<string> GetListOfStrings(IDataLayerCommand command, QueryParsingOptions options = QueryParsingOptions.Default)
		{
			var returns = new List<string>();
			var dr = this.GetRecords(command, options);
			try
			{
				returns.AddRange(dr.Rows.Select(row => row.GetValueAsString(0)));
			}
			finally
			{
				dr.Close();
			}

			return returns;
		}

		/// <summary>
		/// Runs the header SQL and adds one object of the given type per row into results. The
		/// results dictionary is keyed by the value of the first sub-table's header Uid column, or
		/// by a random GUID when there is none.
		/// </summary>
		internal void MapHeaderIntoRecords(Type type,
																			string sql,
																			List<ObjectGeneratorHelper.PropertyMap> fieldPropertyMap,
																			List<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap,
																			Dictionary<string, object> results,
																			List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps)
		{
			// The reader is always closed in finally. Without a transaction, the using block also
			// disposes the connection, whatever the behaviour flag is.
			var commandBehavior = CommandBehavior.CloseConnection;

			if (_transaction != null)
			{
				// Default keeps the transaction's connection open when the reader closes.
				commandBehavior = CommandBehavior.Default;

				var command = new SqlCommand(sql, _transaction.Connection, _transaction) { CommandTimeout = _commandTimeout };
				var reader = command.ExecuteReader(commandBehavior);

				try
				{
					MapHeaderIntoRecordsRead(type, fieldPropertyMap, subTablePropertyMap, results, reader, subObjectMaps);
				}
				finally
				{
					reader.Close();
				}
			}
			else
			{
				// A fresh connection is used just for this header query and is disposed when
				// mapping ends or fails.
				using (var conn = new SqlConnection(_connectionString))
				{
					var command = new SqlCommand(sql, conn);
					command.CommandTimeout = _commandTimeout;
					conn.Open();

					var reader = command.ExecuteReader(commandBehavior);

					try
					{
						MapHeaderIntoRecordsRead(type, fieldPropertyMap, subTablePropertyMap, results, reader, subObjectMaps);
					}
					finally
					{
						reader.Close();
					}
				}
			}
		}

		/// <summary>
		/// Maps each row into a new instance. A duplicate header key throws ArgumentException from
		/// Dictionary.Add, so the header query must give one row per key value.
		/// </summary>
		private void MapHeaderIntoRecordsRead(Type type,
			List<ObjectGeneratorHelper.PropertyMap> fieldPropertyMap,
			List<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap,
			Dictionary<string, object> results, SqlDataReader reader, List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps)
		{
			while (reader.Read())
			{
				// The type must have a public parameterless constructor for Activator to create
				// it.
				var newResult = Activator.CreateInstance(type);

				// Only the first sub-table's HeaderPropertyUidToMatch decides the key, so every
				// sub-table's lines are matched against that same header column.
				string headerPropertyValue = this.GetValues(reader, newResult, fieldPropertyMap, subTablePropertyMap.Count > 0 ? subTablePropertyMap[0].HeaderPropertyUidToMatch : null);

				// Each nested object is created, attached to the header object, and filled from
				// the same reader row using its own field map.
				foreach (var subObjectMap in subObjectMaps)
				{
					var subObjectInstance = Activator.CreateInstance(subObjectMap.PropertyInfo.PropertyType);
					subObjectMap.PropertyInfo.SetValue(newResult, subObjectInstance, null);

					var subObjectFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObjectInstance.GetType(), B1PropertyIdentifierType.Field);

					GetValues(reader, subObjectInstance, subObjectFieldPropertyMap, subTablePropertyMap.Count > 0 ? subTablePropertyMap[0].HeaderPropertyUidToMatch : null);
				}
				
				// Creating empty collections here is what lets the later line pass call Add on
				// them.
				this.InstantiateSubLinesProperties(newResult, subTablePropertyMap);

				// Upper-casing the key makes the later lookup by line key case-insensitive. For
				// example, header "c001" and line "C001" both map to "C001".
				results.Add(headerPropertyValue.ToUpperInvariant(), newResult);
			}
		}

		/// <summary>
		/// Assigns a new empty instance of each sub-table property's type, which must have a public
		/// parameterless constructor.
		/// </summary>
		private void InstantiateSubLinesProperties(object objectToApplyDataTo, ICollection<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap)
		{
			if (subTablePropertyMap.Count == 0)
			{
				return;
			}

			foreach (var subTableMap in subTablePropertyMap)
			{
				subTableMap.PropertyInfo.SetValue(objectToApplyDataTo, Activator.CreateInstance(subTableMap.PropertyInfo.PropertyType), null);
			}
		}

		/// <summary>
		/// Copies each mapped column of the current row into the object. It returns the value of
		/// the column whose Uid matches headerPropertyUid, compared case-insensitively. If no
		/// column matches, it returns a new GUID string.
		/// </summary>
		private string GetValues(SqlDataReader reader, object @object, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap, string headerPropertyUid)
		{
			var headerPropertyValue = Guid.NewGuid().ToString(); //As we cannot trust anyone to have provided the correct Property, we'll generate a new one. This will never be used unless a DataTable were to be the result

			// Each column is read by name through a new row wrapper around the same reader. The
			// reader's current position is not changed.
			foreach (var headerProperty in propertyMap)
			{
				//Only do String Property in the first run (the X or H) to have them Key'ed
				switch (headerProperty.ValueType)
				{
					// String and Object properties both receive the trimmed string value. Either
					// one can serve as the key.
					case B1ValueType.String:
					case B1ValueType.Object:
					{
						var val = new AdoNetDataLayerReaderRow(reader).GetValueAsString(headerProperty.PropertyIdentifier.Uid);
						headerProperty.PropertyInfo.SetValue(@object, val, null);
						if (headerPropertyUid != null)
						{
							if (headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
							{
								headerPropertyValue = val;
							}
						}
						break;
					}
					// Enum properties receive the raw integer through reflection.
					case B1ValueType.Integer:
					case B1ValueType.Enum:
					{
						var val = new AdoNetDataLayerReaderRow(reader).GetValueAsInteger(headerProperty.PropertyIdentifier.Uid);
						headerProperty.PropertyInfo.SetValue(@object, val, null);
						if (headerPropertyUid != null)
						{
							if (headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
							{
								// An integer key is turned into text with the invariant culture.
								// For example, 42 becomes "42".
								headerPropertyValue = val.ToString(CultureInfo.InvariantCulture);
							}
						}
						break;
					}
					// This case and the ones that follow through Boolean set the property
					// normally. However, they throw if their column is the one chosen as the key.
					case B1ValueType.B1Time:
					{
						// The string is left-padded to four characters before B1Time gets it. For
						// example, "930" becomes "0930". A blank value becomes "0000".
						var val = new B1Time(new AdoNetDataLayerReaderRow(reader).GetValueAsString(headerProperty.PropertyIdentifier.Uid).PadLeft(4, '0'));
						headerProperty.PropertyInfo.SetValue(@object, val, null);
						if (headerPropertyUid != null)
						{
							if (headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
							{
								throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
							}
						}
						break;
					}
					case B1ValueType.Double:
					{
						var val = new AdoNetDataLayerReaderRow(reader).GetValueAsDouble(headerProperty.PropertyIdentifier.Uid);
						headerProperty.PropertyInfo.SetValue(@object, val, null);
						if (headerPropertyUid != null)
						{
							if (headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
							{
								throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
							}
						}
						break;
					}
					case B1ValueType.Decimal:
					{
						var val = new AdoNetDataLayerReaderRow(reader).GetValueAsDecimal(headerProperty.PropertyIdentifier.Uid);
						headerProperty.PropertyInfo.SetValue(@object, val, null);
						if (headerPropertyUid != null)
						{
							if (headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
							{
								throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
							}
						}
						break;
					}
					case B1ValueType.DateTime:
					{
						var val = new AdoNetDataLayerReaderRow(reader).GetValueAsDateTime(headerProperty.PropertyIdentifier.Uid);
						headerProperty.PropertyInfo.SetValue(@object, val, null);
						if (headerPropertyUid != null)
						{
							if (headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
							{
								throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
							}
						}
						break;
					}
					case B1ValueType.Boolean:
					{
						var val = new AdoNetDataLayerReaderRow(reader).GetValueAsBoolean(headerProperty.PropertyIdentifier.Uid);
						headerProperty.PropertyInfo.SetValue(@object, val, null);
						if (headerPropertyUid != null)
						{
							if (headerPropertyUid.ToUpperInvariant() == headerProperty.PropertyIdentifier.Uid.ToUpperInvariant())
							{
								throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
							}
						}
						break;
					}
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			return headerPropertyValue;
		}

		/// <summary>
		/// Runs one line query per sub-table property. Each query is built from the keys already in
		/// results, so results must have been filled by the header pass first.
		/// </summary>
		internal void CollectSubTableData(IEnumerable<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap, Dictionary<string, object> results)
		{
			foreach (var subTable in subTablePropertyMap)
			{
				// Assumes the sub-table property is a generic collection. Its first generic
				// argument is the line type that gets instantiated.
				var currentLinesGenericArg = subTable.PropertyInfo.PropertyType.GetGenericArguments()[0];
				var linesFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(currentLinesGenericArg, B1PropertyIdentifierType.Field);
				var subObjectMap = ObjectGeneratorHelper.GetB1PropertySubObjectMap(currentLinesGenericArg);

				//Only fetch lines in the case we have lines to get :)
				if (linesFieldPropertyMap.Count > 0 || subObjectMap.Count > 0)
				{
					// The line SQL is built from the existing result keys, so it only fetches
					// lines for headers that were loaded.
					var sqlSubTableBuilder = ObjectGeneratorHelper.BuildLineSql(results, linesFieldPropertyMap, subTable, subObjectMap);

					this.MapLinesIntoRecords(results, sqlSubTableBuilder, currentLinesGenericArg, linesFieldPropertyMap, subTable, subObjectMap);
				}
			}
		}

		/// <summary>
		/// Runs the line SQL and appends each mapped line to its parent's collection. It uses the
		/// same transaction and connection handling as MapHeaderIntoRecords.
		/// </summary>
		private void MapLinesIntoRecords(Dictionary<string, object> results,
																		StringBuilder sqlLines,
																		Type genericArgumentType,
																		List<ObjectGeneratorHelper.PropertyMap> linesFieldPropertyMap,
																		ObjectGeneratorHelper.SubTablePropertyMap subTableMap, List<ObjectGeneratorHelper.SubObjectMap> subObjectMap)
		{
			var commandBehavior = CommandBehavior.CloseConnection;

			if (_transaction != null)
			{
				commandBehavior = CommandBehavior.Default;

				var command = new SqlCommand(sqlLines.ToString(), _transaction.Connection, _transaction) { CommandTimeout = _commandTimeout };
				var reader = command.ExecuteReader(commandBehavior);

				try
				{
					MapLinesIntoRecordsRead(results, genericArgumentType, linesFieldPropertyMap, subTableMap, reader, subObjectMap);
				}
				finally
				{
					reader.Close();
				}
			}
			else
			{
				using (var conn = new SqlConnection(_connectionString))
				{
					var command = new SqlCommand(sqlLines.ToString(), conn);
					command.CommandTimeout = _commandTimeout;
					conn.Open();

					var reader = command.ExecuteReader(commandBehavior);

					try
					{
						MapLinesIntoRecordsRead(results, genericArgumentType, linesFieldPropertyMap, subTableMap, reader, subObjectMap);
					}
					finally
					{
						reader.Close();
					}
				}
			}
		}

		/// <summary>
		/// Creates one line object per row. It reads the line's own key column through
		/// LinesPropertyUidToMatch and adds the line to the matching header object's collection.
		/// </summary>
		private void MapLinesIntoRecordsRead(Dictionary<string, object> results,
			Type genericArgumentType, List<ObjectGeneratorHelper.PropertyMap> linesFieldPropertyMap, ObjectGeneratorHelper.SubTablePropertyMap subTableMap, SqlDataReader reader, List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps)
		{
			while (reader.Read())
			{
				//first off, create an instance of the generic argument
				var newResult = Activator.CreateInstance(genericArgumentType);

				//We have already map the headerProperty but need to do it again as we don't save a reference to the object - it is cheaper to do it again than saving the object in a state tracker
				string headerPropertyUid = this.GetValues(reader, newResult, linesFieldPropertyMap, subTableMap.LinesPropertyUidToMatch);

				// Nested objects on a line are filled from the same row, just as on headers.
				foreach (var subObjectMap in subObjectMaps)
				{
					var subObjectInstance = Activator.CreateInstance(subObjectMap.PropertyInfo.PropertyType);
					subObjectMap.PropertyInfo.SetValue(newResult, subObjectInstance, null);

					var subObjectFieldPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObjectInstance.GetType(), B1PropertyIdentifierType.Field);

					GetValues(reader, subObjectInstance, subObjectFieldPropertyMap, subTableMap.LinesPropertyUidToMatch);
				}

				// A line whose key matches no header throws. This also covers a missing key
				// column, which leaves the random GUID as the key.
				if (!results.ContainsKey(headerPropertyUid.ToUpperInvariant()))
				{
					throw new Exception("Could not map lines data as header result did not contain key: " + headerPropertyUid);
				}

				// This fetches the collection instance created by InstantiateSubLinesProperties
				// for that header.
				var listFromInstance = subTableMap.PropertyInfo.GetValue(results[headerPropertyUid.ToUpperInvariant()], null);

				// Add is found by name on the property's declared type through reflection, so that
				// type must expose a public Add taking the line object.
				subTableMap.PropertyInfo.PropertyType.GetMethod("Add").Invoke(listFromInstance, new[] { newResult });
			}
		}

		/// <summary>
		/// Turns each parameter into a SqlParameter, letting SqlClient infer the SQL type from the
		/// CLR value. An unknown ParameterType or DateTimeOptions throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private static SqlCommand ConvertDataLayerCommandToSqlCommand(IDataLayerCommand command, SqlConnection connection)
		{
			var sqlCommandObj = new SqlCommand(command.CommandText, connection);
			foreach (var commandParameter in command.Parameters)
			{
				switch (commandParameter.ParameterType)
				{
					case DataLayerCommandParameterType.String:
						sqlCommandObj.Parameters.Add(new SqlParameter(commandParameter.Name, (string)commandParameter.Value));
						break;
					case DataLayerCommandParameterType.Integer:
						sqlCommandObj.Parameters.Add(new SqlParameter(commandParameter.Name, (int)commandParameter.Value));
						break;
					case DataLayerCommandParameterType.Double:
						sqlCommandObj.Parameters.Add(new SqlParameter(commandParameter.Name, (double)commandParameter.Value));
						break;
					case DataLayerCommandParameterType.Decimal:
						sqlCommandObj.Parameters.Add(new SqlParameter(commandParameter.Name, (decimal)commandParameter.Value));
						break;
					case DataLayerCommandParameterType.DateTime:
						// For DateTime parameters, DateTimeOptions controls whether the time of
						// day is kept.
						switch (commandParameter.DateTimeOptions)
						{
							case DateTimeParameterOptions.DateOnly:
								// .Date drops the time part. For example, a value at 14:30 is sent
								// as midnight of the same day.
								sqlCommandObj.Parameters.Add(new SqlParameter(commandParameter.Name, ((DateTime)commandParameter.Value).Date));
								break;
							case DateTimeParameterOptions.DateAndTime:
								sqlCommandObj.Parameters.Add(new SqlParameter(commandParameter.Name, (DateTime)commandParameter.Value));
								break;
							default:
								throw new ArgumentOutOfRangeException();
						}
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
			return sqlCommandObj;
		}


		public DatabaseVersionInformation GetDatabaseVersionInformation()
		{
			var returns = this.GetValueAsString("SELECT @@version");

			// The match is an ordinal-free StartsWith on the banner's first words, so a banner
			// with a different prefix falls through to Unknown.
			if (returns.StartsWith("Microsoft SQL Server 2005"))
			{
				return new DatabaseVersionInformation(DatabaseVersion.MsSql2005);
			}
			else if (returns.StartsWith("Microsoft SQL Server 2008"))
			{
				return new DatabaseVersionInformation(DatabaseVersion.MsSql2008);
			}
			else if (returns.StartsWith("Microsoft SQL Server 2012"))
			{
				return new DatabaseVersionInformation(DatabaseVersion.MsSql2012);
			}
			else if (returns.StartsWith("Microsoft SQL Server 2014"))
			{
				return new DatabaseVersionInformation(DatabaseVersion.MsSql2014);
			}

			return new DatabaseVersionInformation(DatabaseVersion.Unknown);
		}

		/// <summary>
		/// Fixed to false because this provider only talks to SQL Server through SqlClient.
		/// </summary>
		public bool IsHanaConnection { get { return false; } }
	}
}
