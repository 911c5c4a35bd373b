// Stand-in for the client's DI API (SAPbobsCOM): UserKeysMD, a user-defined key on user
// fields. Add creates the real (unique or plain) index and its rows in OUKD and UKD1.
using System;
using System.Linq;

namespace SAPbobsCOM
{
    public class UserKeysMD_Elements
    {
        internal class Line
        {
            internal string ColumnAlias = string.Empty;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.ColumnAlias));

        /// <summary>The field name, without the "U_" of its column.</summary>
        public string ColumnAlias
        {
            get { return Lines.Current.ColumnAlias; }
            set { Lines.Current.ColumnAlias = value ?? string.Empty; }
        }

        public int Count => Lines.Count;
        public void Add() => Lines.Add();
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
    }

    public class UserKeysMD
    {
        private readonly Company _company;
        private string _loadedTable;

        internal UserKeysMD(Company company)
        {
            _company = company;
        }

        public string TableName { get; set; } = string.Empty;
        public string KeyName { get; set; } = string.Empty;
        private int KeyIndex { get; set; } = -1;
        public BoYesNoEnum Unique { get; set; } = BoYesNoEnum.tNO;
        public UserKeysMD_Elements Elements { get; } = new UserKeysMD_Elements();

        public bool GetByKey(string tableName, int keyIndex)
        {
            var table = _company.TableId(tableName);
            var rows = _company.Rows("SELECT * FROM \"OUKD\" WHERE \"TableName\" = @p0 AND \"KeyId\" = @p1", table, keyIndex);
            if (rows.Count == 0) return false;
            _loadedTable = table;
            TableName = table;
            KeyIndex = keyIndex;
            KeyName = Convert.ToString(rows[0]["KeyName"]);
            Unique = Company.YN(rows[0]["UniqueKey"]);
            Elements.Lines.Load(_company.Rows("SELECT \"ColAlias\" FROM \"UKD1\" WHERE \"TableName\" = @p0 AND \"KeyId\" = @p1 ORDER BY \"UKeyId\"", table, keyIndex)
                .Select(x => new UserKeysMD_Elements.Line { ColumnAlias = Convert.ToString(x["ColAlias"]) }));
            return true;
        }

        public int Add()
        {
            _company.ClearError();
            if (_company.RefuseInTransaction() != 0) return _company.GetLastErrorCode();
            var table = _company.TableId(TableName);
            var columns = Elements.Lines.Filled.Select(x => x.ColumnAlias).ToList();
            if (string.IsNullOrEmpty(KeyName) || string.IsNullOrEmpty(table) || columns.Count == 0)
                return _company.Fail(-1029, "A key needs a table, a name and at least one field");
            if (_company.Scalar("SELECT 1 FROM \"OUKD\" WHERE \"TableName\" = @p0 AND \"KeyName\" = @p1", table, KeyName) != null)
                return _company.Fail(-2035, "Key '" + KeyName + "' already exists on '" + table + "'");
            try
            {
                _company.Exec("CREATE " + (Unique == BoYesNoEnum.tYES ? "UNIQUE " : string.Empty) + "INDEX " + Company.Q(KeyName) + " ON " + Company.Q(table)
                              + " (" + string.Join(", ", columns.Select(c => Company.Q(c.StartsWith("U_") ? c : "U_" + c))) + ")");
                var id = _company.NextNumber("OUKD", "KeyId", "\"TableName\" = @p0", table);
                _company.Exec("INSERT INTO \"OUKD\" (\"TableName\", \"TableID\", \"KeyId\", \"KeyName\", \"UniqueKey\") VALUES (@p0, @p0, @p1, @p2, @p3)",
                    table, id, KeyName, Company.YN(Unique));
                for (int i = 0; i < columns.Count; i++)
                    _company.Exec("INSERT INTO \"UKD1\" (\"TableName\", \"KeyId\", \"UKeyId\", \"ColAlias\") VALUES (@p0, @p1, @p2, @p3)", table, id, i, columns[i]);
                KeyIndex = id;
                _loadedTable = table;
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        public int Remove()
        {
            _company.ClearError();
            if (_loadedTable == null) return _company.Fail(-2028, "No key loaded");
            if (_company.RefuseInTransaction() != 0) return _company.GetLastErrorCode();
            try
            {
                _company.Exec("DROP INDEX " + Company.Q(KeyName) + " ON " + Company.Q(_loadedTable));
                _company.Exec("DELETE FROM \"UKD1\" WHERE \"TableName\" = @p0 AND \"KeyId\" = @p1", _loadedTable, KeyIndex);
                _company.Exec("DELETE FROM \"OUKD\" WHERE \"TableName\" = @p0 AND \"KeyId\" = @p1", _loadedTable, KeyIndex);
                _loadedTable = null;
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }
    }
}
