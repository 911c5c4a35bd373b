// Stand-in for the client's DI API (SAPbobsCOM): Recordset, Fields and Field. DoQuery runs
// the statement on the company database; the rows are read at once and walked in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using MySqlConnector;

namespace SAPbobsCOM
{
    /// <summary>
    /// DoQuery reads every row of the last result set that has columns into memory and converts
    /// each value to int, double, DateTime or string. Its Fields read the row at the current
    /// position, so moving the cursor changes what the same Field objects return. At EoF, or before
    /// the first row after MovePrevious, a field gives the empty value of its type. A database
    /// error is recorded on the company and rethrown as a COMException. Recordset fields have no
    /// setter and throw when assigned.
    /// </summary>
    public interface IField
    {
        object Value { get; set; }
        string Name { get; }
        string Description { get; }
        BoFieldTypes Type { get; }
    }

    public interface IFields
    {
        int Count { get; }
        Field Item(object index);
    }

    /// <summary>One column: of the current row of a recordset, or a value of a user table row.</summary>
    public class Field : IField
    {
        private readonly Func<object> _get;
        private readonly Action<object> _set;

        internal Field(string name, BoFieldTypes type, Func<object> get, Action<object> set)
        {
            Name = name;
            Type = type;
            _get = get;
            _set = set;
        }

        public string Name { get; }
        public string Description => Name;
        public BoFieldTypes Type { get; }
        /// <summary>The column's largest length (0 where unknown).</summary>
        public int Size { get; internal set; }

        public object Value
        {
            get { return _get(); }
            set
            {
                if (_set == null) throw new COMException("Field '" + Name + "' is read-only", -1);
                _set(value);
            }
        }

        /// <summary>What the DI API gives for a NULL of a column type.</summary>
        internal static object Empty(BoFieldTypes type)
        {
            switch (type)
            {
                case BoFieldTypes.db_Numeric: return 0;
                case BoFieldTypes.db_Float: return 0.0;
                case BoFieldTypes.db_Date: return new DateTime(1899, 12, 30);
                default: return string.Empty;
            }
        }

        /// <summary>A database value as the DI API hands it out (int, double, DateTime or string).</summary>
        internal static object FromDb(object v, BoFieldTypes type)
        {
            if (v == null || v is DBNull) return Empty(type);
            switch (v)
            {
                case string s: return s;
                case DateTime d: return d;
                case TimeSpan t: return t.Hours * 100 + t.Minutes;
                case decimal m: return (double)m;
                case float f: return (double)f;
                case double x: return x;
                case byte[] b: return System.Text.Encoding.UTF8.GetString(b);
                case Guid g: return g.ToString();
            }
            if (type == BoFieldTypes.db_Numeric)
            {
                var l = Convert.ToInt64(v);
                return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
            }
            return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static BoFieldTypes TypeOf(MySqlDataReader r, int i)
        {
            var t = r.GetFieldType(i);
            if (t == typeof(DateTime)) return BoFieldTypes.db_Date;
            if (t == typeof(decimal) || t == typeof(double) || t == typeof(float)) return BoFieldTypes.db_Float;
            if (t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(sbyte) || t == typeof(byte)
                || t == typeof(uint) || t == typeof(ulong) || t == typeof(ushort) || t == typeof(TimeSpan)) return BoFieldTypes.db_Numeric;
            var n = ((MySqlDbColumn)r.GetColumnSchema()[i]).ProviderType;
            return n == MySqlDbType.Text || n == MySqlDbType.MediumText || n == MySqlDbType.LongText || n == MySqlDbType.TinyText
                ? BoFieldTypes.db_Memo : BoFieldTypes.db_Alpha;
        }
    }

    public class Fields : IFields
    {
        private readonly List<Field> _fields;

        internal Fields(List<Field> fields)
        {
            _fields = fields;
        }

        public int Count => _fields.Count;

        /// <summary>A field by position or by name (any letter case).</summary>
        public Field Item(object index)
        {
            if (index is string name)
            {
                var f = _fields.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (f == null) throw new COMException("Field not found: " + name, -1);
                return f;
            }
            var i = Convert.ToInt32(index);
            if (i < 0 || i >= _fields.Count) throw new COMException("Field index out of range: " + i, -1);
            return _fields[i];
        }

        public void SetValue(object index, object value) => Item(index).Value = value;
    }

    /// <summary>Reserved for parameterised commands; the add-on only passes it around.</summary>
    public class Command
    {
    }

    public class Recordset
    {
        private readonly Company _company;
        private List<object[]> _rows = new List<object[]>();
        private List<Field> _fields = new List<Field>();
        private int _pos;

        internal Recordset(Company company)
        {
            _company = company;
        }

        public Fields Fields => new Fields(_fields);
        public int RecordCount => _rows.Count;
        public bool EoF => _pos >= _rows.Count;
        public bool BoF => _rows.Count == 0 || _pos < 0;
        public Command Command { get; } = new Command();

        /// <summary>
        /// Runs SQL (one or more statements, queries, DML or DDL). The result is the last result
        /// set that has columns. A database error throws a COMException with its message.
        /// </summary>
        public void DoQuery(string queryStr)
        {
            var sql = HanaSql.Rewrite(queryStr);
            var rows = new List<object[]>();
            var cols = new List<Tuple<string, BoFieldTypes>>();
            try
            {
                lock (_company)
                using (var cmd = _company.Command(sql, new object[0]))
                using (var r = cmd.ExecuteReader())
                {
                    do
                    {
                        if (r.FieldCount == 0) continue;
                        cols = new List<Tuple<string, BoFieldTypes>>();
                        for (int i = 0; i < r.FieldCount; i++)
                            cols.Add(Tuple.Create(r.GetName(i), Field.TypeOf(r, i)));
                        rows = new List<object[]>();
                        while (r.Read())
                        {
                            var row = new object[r.FieldCount];
                            for (int i = 0; i < row.Length; i++) row[i] = Field.FromDb(r.IsDBNull(i) ? null : r.GetValue(i), cols[i].Item2);
                            rows.Add(row);
                        }
                    } while (r.NextResult());
                }
            }
            catch (Exception e) when (!(e is COMException))
            {
                throw new COMException(e.Message, _company.Fail(e));
            }
            _rows = rows;
            _fields = cols.Select((c, i) => new Field(c.Item1, c.Item2, () => EoF || _pos < 0 ? Field.Empty(c.Item2) : _rows[_pos][i], null)).ToList();
            _pos = 0;
        }

        public void MoveFirst() => _pos = 0;
        public void MoveLast() => _pos = Math.Max(0, _rows.Count - 1);
        public void MoveNext() => _pos = Math.Min(_pos + 1, _rows.Count);
        public void MovePrevious() => _pos = Math.Max(_pos - 1, -1);

        /// <summary>The rows as XML: &lt;Recordset&gt;&lt;Row&gt;&lt;Column Name=".."&gt;value…</summary>
        public string GetAsXML()
        {
            var xml = new XElement("Recordset",
                _rows.Select(row => new XElement("Row",
                    _fields.Select((f, i) => new XElement("Column", new XAttribute("Name", f.Name), Text(row[i]))))));
            return xml.ToString();
        }

        public void SaveXML(ref string fileName) => File.WriteAllText(fileName, GetAsXML());

        public void SaveToFile(string fileName) => File.WriteAllText(fileName, GetAsXML());

        private static string Text(object v) => v is DateTime d ? d.ToString("yyyy-MM-ddTHH:mm:ss") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
    }
}
