// Stand-in for the client's DI API (SAPbobsCOM): the company connection. It talks to the
// company database stand-in (MariaDB, see stubs/company-db.sh) through MySqlConnector.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MySqlConnector;

namespace SAPbobsCOM
{
    public interface ICompany
    {
        BoDataServerTypes DbServerType { get; set; }
        string Server { get; set; }
        string CompanyDB { get; set; }
        string CompanyName { get; }
        string UserName { get; set; }
        bool Connected { get; }
        bool InTransaction { get; }
        UserTables UserTables { get; }
        int Connect();
        void Disconnect();
        void GetLastError(out int errCode, out string errMsg);
        string GetLastErrorDescription();
        int GetLastErrorCode();
        string GetNewObjectKey();
        string GetNewObjectType();
        void StartTransaction();
        void EndTransaction(BoWfTransOpt endType);
        object GetBusinessObject(BoObjectTypes objectType);
        CompanyService GetCompanyService();
    }

    /// <summary>
    /// One company session on the database named by the environment variable B1_DB
    /// (a MySqlConnector connection string). Every session runs with
    /// sql_mode ANSI_QUOTES,PIPES_AS_CONCAT,NO_BACKSLASH_ESCAPES (a backslash is plain text, as on HANA).
    /// </summary>
    public class Company : ICompany
    {
        private const string DefaultConnection = "Server=127.0.0.1;Port=3306;User ID=b1;Password=b1;Database=b1company";
        private MySqlConnection _db;
        private int _errCode;
        private string _errMsg = string.Empty;
        private string _newObjectKey = string.Empty;
        private string _newObjectType = string.Empty;

        public BoDataServerTypes DbServerType { get; set; } = BoDataServerTypes.dst_HANADB;
        public string Server { get; set; } = string.Empty;
        public string CompanyDB { get; set; } = string.Empty;
        public string CompanyName { get; private set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
        public bool Connected => _db != null;
        public bool InTransaction { get; private set; }
        public UserTables UserTables => new UserTables(this);

        /// <summary>The signed-in user's OUSR.INTERNAL_K.</summary>
        internal int UserSignature { get; private set; }

        public int Connect()
        {
            ClearError();
            try
            {
                // The connection always comes from B1_DB or the fixed default, and only CompanyDB
                // is taken from the properties; a Server value set before Connect is ignored here
                // and then overwritten, unlike the DI API, where Server names the database server
                // to connect to.
                var b = new MySqlConnectionStringBuilder(Environment.GetEnvironmentVariable("B1_DB") ?? DefaultConnection)
                {
                    AllowUserVariables = true,
                    TreatTinyAsBoolean = false,
                    ConvertZeroDateTime = true,
                    NoBackslashEscapes = true
                };
                if (!string.IsNullOrEmpty(CompanyDB)) b.Database = CompanyDB;
                var db = new MySqlConnection(b.ConnectionString);
                db.Open();
                _db = db;
                Exec("SET SESSION sql_mode = 'ANSI_QUOTES,PIPES_AS_CONCAT,NO_BACKSLASH_ESCAPES'");
                Server = b.Server;
                CompanyDB = Convert.ToString(Scalar("SELECT DATABASE()"));
                CompanyName = Convert.ToString(Scalar("SELECT \"CompnyName\" FROM \"OADM\" LIMIT 1"));
                if (string.IsNullOrEmpty(UserName)) UserName = Environment.GetEnvironmentVariable("B1_USER") ?? "manager";
                // Only the user name is looked up in OUSR, and no password is checked, unlike the
                // DI API, which refuses a wrong password.
                var key = Scalar("SELECT \"INTERNAL_K\" FROM \"OUSR\" WHERE \"USER_CODE\" = @p0", UserName);
                if (key == null)
                {
                    Disconnect();
                    return Fail(-4008, "Invalid user name or password: " + UserName);
                }
                UserSignature = Convert.ToInt32(key);
                return 0;
            }
            catch (Exception e)
            {
                Disconnect();
                return Fail(e);
            }
        }

        public void Disconnect()
        {
            _db?.Dispose();
            _db = null;
            InTransaction = false;
        }

        public void GetLastError(out int errCode, out string errMsg)
        {
            errCode = _errCode;
            errMsg = _errMsg;
        }

        public string GetLastErrorDescription() => _errMsg;

        public int GetLastErrorCode() => _errCode;

        public string GetNewObjectKey() => _newObjectKey;

        public string GetNewObjectType() => _newObjectType;

        public void StartTransaction()
        {
            if (InTransaction) throw Error(RefusedInTransaction, "A transaction is already open");
            Exec("START TRANSACTION");
            InTransaction = true;
        }

        public void EndTransaction(BoWfTransOpt endType)
        {
            if (!InTransaction) throw Error(-5001, "No transaction is open");
            InTransaction = false;
            Exec(endType == BoWfTransOpt.wf_Commit ? "COMMIT" : "ROLLBACK");
        }

        public object GetBusinessObject(BoObjectTypes objectType)
        {
            switch (objectType)
            {
                case BoObjectTypes.BoRecordset: return new Recordset(this);
                case BoObjectTypes.BoBridge: return new SBObob(this);
                case BoObjectTypes.oUserTables: return new UserTablesMD(this);
                case BoObjectTypes.oUserFields: return new UserFieldsMD(this);
                case BoObjectTypes.oUserKeys: return new UserKeysMD(this);
                case BoObjectTypes.oUserObjectsMD: return new UserObjectsMD(this);
                case BoObjectTypes.oBusinessPartners: return new BusinessPartners(this);
                case BoObjectTypes.oItems: return new Items(this);
                case BoObjectTypes.oUsers: return new Users(this);
                case BoObjectTypes.oUserPermissionTree: return new UserPermissionTree(this);
                case BoObjectTypes.oQuotations:
                case BoObjectTypes.oOrders:
                case BoObjectTypes.oDeliveryNotes:
                case BoObjectTypes.oReturns:
                case BoObjectTypes.oInvoices:
                case BoObjectTypes.oCreditNotes:
                case BoObjectTypes.oPurchaseQuotations:
                case BoObjectTypes.oPurchaseOrders:
                case BoObjectTypes.oPurchaseDeliveryNotes:
                case BoObjectTypes.oPurchaseReturns:
                case BoObjectTypes.oPurchaseInvoices:
                case BoObjectTypes.oPurchaseCreditNotes: return new Documents(this, objectType);
                case BoObjectTypes.oEmployeesInfo: return new EmployeesInfo(this);
                case BoObjectTypes.oTeams: return new Teams(this);
                case BoObjectTypes.oChartOfAccounts: return new ChartOfAccounts(this);
                case BoObjectTypes.oIncomingPayments:
                case BoObjectTypes.oVendorPayments: return new Payments(this, objectType);
                case BoObjectTypes.oProductionOrders: return new ProductionOrders(this);
                case BoObjectTypes.oServiceCalls: return new ServiceCalls(this);
                case BoObjectTypes.oMessages: return new Messages(this);
                case BoObjectTypes.oAttachments2: return new Attachments2(this);
                // Object types not listed here throw NotSupportedException in this stub, while the
                // DI API creates business objects for many more of its types.
                default: throw new NotSupportedException("DI stand-in: business object " + objectType + " is not available");
            }
        }

        public CompanyService GetCompanyService() => new CompanyService(this);

        // ----- shared by the stand-in's objects -----

        internal void ClearError()
        {
            _errCode = 0;
            _errMsg = string.Empty;
        }

        /// <summary>
        /// Records a failed DI call and returns its (non-zero) result code. A failure inside a
        /// transaction ends it with a rollback, as the DI API does.
        /// </summary>
        internal int Fail(int code, string message)
        {
            _errCode = code;
            _errMsg = message;
            if (InTransaction && code != RefusedInTransaction)
            {
                InTransaction = false;
                Exec("ROLLBACK");
            }
            return code;
        }

        internal int Fail(Exception e)
        {
            var com = e as COMException;
            return Fail(e is MySqlException m ? -m.Number : com != null ? com.ErrorCode : -1, e.Message);
        }

        internal COMException Error(int code, string message)
        {
            Fail(code, message);
            return new COMException(message, code);
        }

        internal void SetNewObject(string key, string type)
        {
            _newObjectKey = key;
            _newObjectType = type;
        }

        private const int RefusedInTransaction = -5003;

        /// <summary>Metadata changes (DDL) are refused inside a transaction, as they would commit it.</summary>
        internal int RefuseInTransaction()
        {
            return InTransaction ? Fail(RefusedInTransaction, "Metadata cannot be changed while a transaction is open") : 0;
        }

        internal MySqlCommand Command(string sql, object[] args)
        {
            if (_db == null) throw Error(-1001, "The company is not connected");
            var cmd = new MySqlCommand(sql, _db);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return cmd;
        }

        /// <summary>Runs a statement with positional parameters @p0, @p1, … and returns the affected rows.</summary>
        internal int Exec(string sql, params object[] args)
        {
            lock (this)
            using (var cmd = Command(sql, args))
                return cmd.ExecuteNonQuery();
        }

        internal object Scalar(string sql, params object[] args)
        {
            lock (this)
            using (var cmd = Command(sql, args))
            {
                var v = cmd.ExecuteScalar();
                return v == DBNull.Value ? null : v;
            }
        }

        /// <summary>The rows of a query, each a dictionary by column name (any letter case).</summary>
        internal List<Dictionary<string, object>> Rows(string sql, params object[] args)
        {
            var rows = new List<Dictionary<string, object>>();
            lock (this)
            using (var cmd = Command(sql, args))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < r.FieldCount; i++)
                        row[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                    rows.Add(row);
                }
            return rows;
        }

        /// <summary>The columns of a table with their DI field types, in table order.</summary>
        internal List<Tuple<string, BoFieldTypes>> Columns(string table)
        {
            var cols = new List<Tuple<string, BoFieldTypes>>();
            lock (this)
            using (var cmd = Command("SELECT * FROM " + Q(table) + " WHERE 1 = 0", new object[0]))
            using (var r = cmd.ExecuteReader())
                for (int i = 0; i < r.FieldCount; i++)
                    cols.Add(Tuple.Create(r.GetName(i), Field.TypeOf(r, i)));
            return cols;
        }

        /// <summary>The largest length of each column of a table, by name.</summary>
        internal Dictionary<string, int> ColumnSizes(string table)
        {
            var sizes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            lock (this)
            using (var cmd = Command("SELECT * FROM " + Q(table) + " WHERE 1 = 0", new object[0]))
            using (var r = cmd.ExecuteReader())
                foreach (var c in r.GetColumnSchema())
                    sizes[c.ColumnName] = c.ColumnSize ?? 0;
            return sizes;
        }

        /// <summary>The database name of a table given as the DI API takes it: a user table without '@' gets it.</summary>
        internal string TableId(string name)
        {
            if (string.IsNullOrEmpty(name) || name.StartsWith("@")) return name;
            return Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", name) != null ? "@" + name : name;
        }

        internal static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        internal static string YN(BoYesNoEnum v) => v == BoYesNoEnum.tYES ? "Y" : "N";

        internal static BoYesNoEnum YN(object v) => Convert.ToString(v) == "Y" ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;

        /// <summary>Next free integer of a column (max + 1).</summary>
        internal int NextNumber(string table, string column, string where = null, params object[] args)
        {
            var v = Scalar("SELECT MAX(\"" + column + "\") FROM \"" + table + "\"" + (where == null ? string.Empty : " WHERE " + where), args);
            return v == null ? 1 : Convert.ToInt32(v) + 1;
        }
    }
}
