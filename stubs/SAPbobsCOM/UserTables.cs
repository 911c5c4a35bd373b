// Stand-in for the client's DI API (SAPbobsCOM): UserTables and UserTable, the rows of a
// user-defined table "@NAME" (Code, Name and its U_ fields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SAPbobsCOM
{
    public class UserTables
    {
        private readonly Company _company;

        internal UserTables(Company company)
        {
            _company = company;
        }

        public int Count => Convert.ToInt32(_company.Scalar("SELECT COUNT(*) FROM \"OUTB\""));

        /// <summary>A user table by name (without '@') or by position.</summary>
        public UserTable Item(object index)
        {
            var name = index as string;
            if (name == null)
            {
                var names = _company.Rows("SELECT \"TableName\" FROM \"OUTB\" ORDER BY \"TblNum\"");
                var i = Convert.ToInt32(index);
                if (i < 0 || i >= names.Count) throw _company.Error(-1, "User table index out of range: " + i);
                name = (string)names[i]["TableName"];
            }
            var rows = _company.Rows("SELECT \"TableName\", \"Descr\", \"ObjectType\" FROM \"OUTB\" WHERE \"TableName\" = @p0", name.TrimStart('@'));
            if (rows.Count == 0) throw _company.Error(-2028, "User table not found: " + name);
            return new UserTable(_company, (string)rows[0]["TableName"], Convert.ToString(rows[0]["Descr"]), (BoUTBTableType)Convert.ToInt32(rows[0]["ObjectType"]));
        }
    }

    public class UserFields
    {
        internal UserFields(Fields fields)
        {
            Fields = fields;
        }

        public Fields Fields { get; }
    }

    public class UserTable
    {
        private readonly Company _company;
        private readonly BoUTBTableType _type;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Tuple<string, BoFieldTypes>> _columns;

        internal UserTable(Company company, string tableName, string description, BoUTBTableType type)
        {
            _company = company;
            _type = type;
            TableName = tableName;
            TableDescription = description;
            _columns = company.Columns(Table).Where(c => c.Item1.StartsWith("U_", StringComparison.OrdinalIgnoreCase)).ToList();
            UserFields = new UserFields(new Fields(_columns.Select(c => new Field(c.Item1, c.Item2,
                () => Field.FromDb(_values.TryGetValue(c.Item1, out var v) ? v : null, c.Item2),
                v => _values[c.Item1] = v is string s && s.Length == 0 && c.Item2 != BoFieldTypes.db_Alpha && c.Item2 != BoFieldTypes.db_Memo ? null : v)).ToList()));
            var sizes = company.ColumnSizes(Table);
            for (var i = 0; i < UserFields.Fields.Count; i++)
                UserFields.Fields.Item(i).Size = sizes[UserFields.Fields.Item(i).Name];
        }

        /// <summary>The table name without '@'.</summary>
        public string TableName { get; }
        public string TableDescription { get; }
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public UserFields UserFields { get; }

        private string Table => "@" + TableName;

        public bool GetByKey(string code)
        {
            var rows = _company.Rows("SELECT * FROM " + Company.Q(Table) + " WHERE \"Code\" = @p0", code);
            if (rows.Count == 0) return false;
            Code = (string)rows[0]["Code"];
            Name = Convert.ToString(rows[0]["Name"]);
            _values.Clear();
            foreach (var c in _columns) _values[c.Item1] = rows[0][c.Item1];
            return true;
        }

        public int Add()
        {
            _company.ClearError();
            if (_type != BoUTBTableType.bott_NoObject && _type != BoUTBTableType.bott_MasterData)
                return _company.Fail(-5002, "Rows of '" + Table + "' are written through its user-defined object");
            if (string.IsNullOrEmpty(Code)) return _company.Fail(-5002, "Code is missing");
            if (_company.Scalar("SELECT 1 FROM " + Company.Q(Table) + " WHERE \"Code\" = @p0", Code) != null)
                return _company.Fail(-2035, "Code '" + Code + "' already exists in '" + Table + "'");
            var cols = new List<string> { "Code", "Name" };
            var args = new List<object> { Code, Name };
            if (_type == BoUTBTableType.bott_MasterData)
            {
                cols.AddRange(new[] { "DocEntry", "UserSign", "CreateDate", "CreateTime", "DataSource" });
                args.AddRange(new object[] { _company.NextNumber(Table, "DocEntry"), _company.UserSignature, DateTime.Today, Now(), "I" });
            }
            foreach (var c in _columns.Where(c => _values.ContainsKey(c.Item1)))
            {
                cols.Add(c.Item1);
                args.Add(_values[c.Item1]);
            }
            try
            {
                _company.Exec("INSERT INTO " + Company.Q(Table) + " (" + string.Join(", ", cols.Select(Company.Q)) + ") VALUES ("
                              + string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")", args.ToArray());
                _company.SetNewObject(Code, "153");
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
            var sets = new List<string> { "\"Name\" = @p1" };
            var args = new List<object> { Code, Name };
            foreach (var c in _columns.Where(c => _values.ContainsKey(c.Item1)))
            {
                sets.Add(Company.Q(c.Item1) + " = @p" + args.Count);
                args.Add(_values[c.Item1]);
            }
            if (_type == BoUTBTableType.bott_MasterData)
            {
                sets.Add("\"UpdateDate\" = @p" + args.Count);
                args.Add(DateTime.Today);
                sets.Add("\"UpdateTime\" = @p" + args.Count);
                args.Add(Now());
            }
            try
            {
                return _company.Exec("UPDATE " + Company.Q(Table) + " SET " + string.Join(", ", sets) + " WHERE \"Code\" = @p0", args.ToArray()) == 1
                    ? 0 : _company.Fail(-2028, "No row '" + Code + "' in '" + Table + "'");
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        public int Remove()
        {
            _company.ClearError();
            try
            {
                return _company.Exec("DELETE FROM " + Company.Q(Table) + " WHERE \"Code\" = @p0", Code) == 1
                    ? 0 : _company.Fail(-2028, "No row '" + Code + "' in '" + Table + "'");
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        /// <summary>The current row as XML: &lt;UserTable Name=".."&gt;&lt;Code/&gt;&lt;Name/&gt;&lt;U_X/&gt;…</summary>
        public string GetAsXML()
        {
            // This stub writes its own flat UserTable element with Code, Name and the U_ columns,
            // unlike the DI API, whose XML wraps the object in BOM and BO elements with an AdmInfo
            // header.
            return new XElement("UserTable", new XAttribute("Name", TableName), new XElement("Code", Code), new XElement("Name", Name),
                UserFields.Fields.Count == 0 ? null : _columns.Select(c => new XElement(c.Item1, Convert.ToString(UserFields.Fields.Item(c.Item1).Value)))).ToString();
        }

        public void SaveXML(string fileName) => File.WriteAllText(fileName, GetAsXML());

        public void SaveToFile(string fileName) => File.WriteAllText(fileName, GetAsXML());

        private static int Now() => DateTime.Now.Hour * 100 + DateTime.Now.Minute;
    }
}
