// Stand-in for the client's DI API (SAPbobsCOM): UserTablesMD, the user-defined table
// metadata. Add creates the real table "@NAME" with the system columns of its type and its
// row in OUTB.
using System;
using System.Collections.Generic;

namespace SAPbobsCOM
{
    public class UserTablesMD
    {
        private readonly Company _company;

        internal UserTablesMD(Company company)
        {
            _company = company;
        }

        /// <summary>The table name without the leading '@'.</summary>
        public string TableName { get; set; } = string.Empty;
        public string TableDescription { get; set; } = string.Empty;
        public BoUTBTableType TableType { get; set; } = BoUTBTableType.bott_NoObject;

        public bool GetByKey(string tableName)
        {
            var rows = _company.Rows("SELECT \"TableName\", \"Descr\", \"ObjectType\" FROM \"OUTB\" WHERE \"TableName\" = @p0", tableName);
            if (rows.Count == 0) return false;
            TableName = (string)rows[0]["TableName"];
            TableDescription = Convert.ToString(rows[0]["Descr"]);
            TableType = (BoUTBTableType)Convert.ToInt32(rows[0]["ObjectType"]);
            return true;
        }

        public int Add()
        {
            _company.ClearError();
            if (_company.RefuseInTransaction() != 0) return _company.GetLastErrorCode();
            if (string.IsNullOrEmpty(TableName) || TableName.Length > 50 || TableName.StartsWith("@"))
                return _company.Fail(-1029, "Invalid table name: '" + TableName + "'");
            if (_company.Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", TableName) != null)
                return _company.Fail(-2035, "Table '" + TableName + "' already exists");
            try
            {
                _company.Exec("CREATE TABLE " + Company.Q("@" + TableName) + " (" + SystemColumns(TableType) + ")");
                _company.Exec("INSERT INTO \"OUTB\" (\"TableName\", \"Descr\", \"TblNum\", \"ObjectType\", \"UsedInObj\", \"LogTable\") VALUES (@p0, @p1, @p2, @p3, 'N', NULL)",
                    TableName, TableDescription, _company.NextNumber("OUTB", "TblNum"), (int)TableType);
                _company.SetNewObject(TableName, "153");
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        public int Update()
        {
            _company.ClearError();
            try
            {
                return _company.Exec("UPDATE \"OUTB\" SET \"Descr\" = @p1 WHERE \"TableName\" = @p0", TableName, TableDescription) == 1
                    ? 0 : _company.Fail(-2028, "Table '" + TableName + "' not found");
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        /// <summary>Drops the table with its fields; refused while a user-defined object uses it.</summary>
        public int Remove()
        {
            _company.ClearError();
            if (_company.RefuseInTransaction() != 0) return _company.GetLastErrorCode();
            if (_company.Scalar("SELECT 1 FROM \"OUTB\" WHERE \"TableName\" = @p0", TableName) == null)
                return _company.Fail(-2028, "Table '" + TableName + "' not found");
            if (_company.Scalar("SELECT 1 FROM \"OUDO\" WHERE \"TableName\" = @p0 UNION SELECT 1 FROM \"UDO1\" WHERE \"TableName\" = @p0", TableName) != null)
                return _company.Fail(-2039, "Table '" + TableName + "' is used by a user-defined object");
            try
            {
                _company.Exec("DROP TABLE IF EXISTS " + Company.Q("@" + TableName));
                _company.Exec("DELETE FROM \"UFD1\" WHERE \"TableID\" = @p0", "@" + TableName);
                _company.Exec("DELETE FROM \"CUFD\" WHERE \"TableID\" = @p0", "@" + TableName);
                _company.Exec("DELETE FROM \"OUTB\" WHERE \"TableName\" = @p0", TableName);
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        /// <summary>The system columns (and primary key) of a user table of the given type.</summary>
        internal static string SystemColumns(BoUTBTableType type)
        {
            const string log = "\"Object\" NVARCHAR(20), \"LogInst\" INT";
            const string stamp = "\"UserSign\" INT, \"Transfered\" CHAR(1) DEFAULT 'N', \"CreateDate\" DATETIME, \"CreateTime\" INT, "
                                 + "\"UpdateDate\" DATETIME, \"UpdateTime\" INT, \"DataSource\" CHAR(1)";
            switch (type)
            {
                case BoUTBTableType.bott_MasterData:
                    return "\"Code\" NVARCHAR(50) NOT NULL PRIMARY KEY, \"Name\" NVARCHAR(100), \"DocEntry\" INT NOT NULL UNIQUE, "
                           + "\"Canceled\" CHAR(1) DEFAULT 'N', " + log + ", " + stamp;
                case BoUTBTableType.bott_MasterDataLines:
                    return "\"Code\" NVARCHAR(50) NOT NULL, \"LineId\" INT NOT NULL, \"VisOrder\" INT, " + log + ", PRIMARY KEY (\"Code\", \"LineId\")";
                case BoUTBTableType.bott_Document:
                    return "\"DocEntry\" INT NOT NULL PRIMARY KEY, \"DocNum\" INT, \"Period\" INT, \"Instance\" SMALLINT DEFAULT 0, \"Series\" INT, "
                           + "\"Handwrtten\" CHAR(1) DEFAULT 'N', \"Canceled\" CHAR(1) DEFAULT 'N', " + log + ", " + stamp + ", "
                           + "\"Status\" CHAR(1) DEFAULT 'O', \"RequestStatus\" CHAR(1) DEFAULT 'W', \"Creator\" NVARCHAR(155), \"Remark\" LONGTEXT";
                case BoUTBTableType.bott_DocumentLines:
                    return "\"DocEntry\" INT NOT NULL, \"LineId\" INT NOT NULL, \"VisOrder\" INT, " + log + ", PRIMARY KEY (\"DocEntry\", \"LineId\")";
                default:
                    return "\"Code\" NVARCHAR(50) NOT NULL PRIMARY KEY, \"Name\" NVARCHAR(100)";
            }
        }
    }
}
