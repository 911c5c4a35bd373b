// Stand-in for the client's UI API (SAPbouiCOM): a form's data sources (user data sources, DB
// data sources read from the company database) and data binding of items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SAPbouiCOM
{
    /// <summary>The data sources of a form.</summary>
    public class DataSources
    {
        internal DataSources(Form form)
        {
            UserDataSources = new UserDataSources(form);
            DBDataSources = new DBDataSources(form);
            DataTables = new DataTables(form);
        }

        public UserDataSources UserDataSources { get; }
        public DBDataSources DBDataSources { get; }
        public DataTables DataTables { get; }
    }

    public class UserDataSources : IEnumerable
    {
        private readonly Form _form;
        internal readonly Keyed<UserDataSource> List = new Keyed<UserDataSource>(u => u.UID, "DataSource");

        internal UserDataSources(Form form) { _form = form; }

        public int Count => List.Count;

        public UserDataSource Add(string UID, BoDataType DataType, int Length = 0)
        {
            return List.Add(new UserDataSource(UID, DataType, Length));
        }

        public UserDataSource Item(object Index)
        {
            if (_form.IsSystem && Index is string uid && List.Find(uid) == null)
                return Add(uid, BoDataType.dt_SHORT_TEXT, 254);
            return List.Get(Index);
        }

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    /// <summary>A value held by the form; values are texts as the client keeps them (dates yyyyMMdd).</summary>
    public class UserDataSource
    {
        /// <summary>
        /// The stored text is already in neutral form, and in this stub Value returns it unchanged,
        /// so a date reads back as yyyyMMdd from Value too; in the client, Value follows the user's
        /// display settings and only ValueEx uses the neutral form.
        /// </summary>
        private string _value = string.Empty;

        internal UserDataSource(string uid, BoDataType type, int length)
        {
            UID = uid;
            DataType = type;
            Length = length;
        }

        public string UID { get; }
        public BoDataType DataType { get; }
        public int Length { get; }

        /// <summary>The value as the client displays it.</summary>
        public string Value => _value;

        /// <summary>The value in the client's neutral form (dates yyyyMMdd, numbers invariant).</summary>
        public string ValueEx
        {
            get => _value;
            set => _value = Normalize(value);
        }

        private string Normalize(string value)
        {
            value = value ?? string.Empty;
            if (value.Length == 0) return value;
            switch (DataType)
            {
                case BoDataType.dt_SHORT_NUMBER:
                case BoDataType.dt_LONG_NUMBER:
                    return decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var n) ? decimal.Truncate(n).ToString(CultureInfo.InvariantCulture) : throw Errors.Com("Data source - Invalid number (" + value + ")");
                case BoDataType.dt_DATE:
                    return Values.Text(Values.Date(value));
                case BoDataType.dt_SHORT_TEXT:
                    return Length > 0 && value.Length > Length ? value.Substring(0, Length) : value;
                default:
                    return value;
            }
        }
    }

    public class DBDataSources : IEnumerable
    {
        private readonly Form _form;
        internal readonly Keyed<DBDataSource> List = new Keyed<DBDataSource>(d => d.TableName, "DataSource");

        internal DBDataSources(Form form) { _form = form; }

        public int Count => List.Count;

        public DBDataSource Add(string TableName)
        {
            return List.Add(new DBDataSource(_form, TableName));
        }

        public DBDataSource Item(object Index)
        {
            if (_form.IsSystem && Index is string table && List.Find(table) == null)
                return Add(table);
            return List.Get(Index);
        }

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    /// <summary>Records of one table of the company database, read by Query and kept as texts.</summary>
    public class DBDataSource
    {
        private readonly Form _form;
        private readonly List<string[]> _records = new List<string[]>();
        private string[] _defaults;
        private int _offset;

        internal DBDataSource(Form form, string tableName)
        {
            _form = form;
            TableName = tableName;
            Fields = new Fields(CompanyDb.Columns(form.Application, tableName));
        }

        public string TableName { get; }
        public Fields Fields { get; }
        public int Size => _records.Count;

        public int Offset
        {
            get => _offset;
            set
            {
                if (value < 0 || (value >= _records.Count && value != 0)) throw Errors.Com("Data source - Invalid offset (" + value + ")");
                _offset = value;
            }
        }

        public string GetValue(object Index, int RecordNumber)
        {
            var field = Fields.IndexOf(Index);
            if (RecordNumber == 0 && _records.Count == 0) return string.Empty;
            return Record(RecordNumber)[field];
        }

        public void SetValue(object Index, int RecordNumber, string NewVal)
        {
            var field = Fields.IndexOf(Index);
            if (RecordNumber == _records.Count) InsertRecord(RecordNumber);
            Record(RecordNumber)[field] = NewVal ?? string.Empty;
        }

        /// <summary>Reads the table's records that meet the conditions (all when none), in table order.</summary>
        public void Query(Conditions pConditions = null)
        {
            var result = CompanyDb.Query(_form.Application, "SELECT * FROM \"" + TableName.Replace("\"", "\"\"") + "\"");
            _records.Clear();
            foreach (var row in result.Rows)
            {
                if (pConditions != null && !pConditions.Match(result.Names, row)) continue;
                var record = new string[Fields.Count];
                for (var i = 0; i < Fields.Count; i++)
                {
                    var column = result.Names.FindIndex(n => string.Equals(n, Fields.Item(i).Name, StringComparison.OrdinalIgnoreCase));
                    record[i] = column < 0 ? string.Empty : Values.Text(row[column]);
                }
                _records.Add(record);
            }
            _offset = 0;
        }

        public void Clear()
        {
            _records.Clear();
            _offset = 0;
        }

        public void InsertRecord(int RecordNumber)
        {
            if (RecordNumber < 0 || RecordNumber > _records.Count) throw Errors.Com("Data source - Invalid record (" + RecordNumber + ")");
            _records.Insert(RecordNumber, (_defaults ?? (_defaults = Defaults())).ToArray());
        }

        /// <summary>A new record starts with the default values of the table's user fields.</summary>
        private string[] Defaults()
        {
            var record = Enumerable.Repeat(string.Empty, Fields.Count).ToArray();
            var defaults = CompanyDb.Query(_form.Application, "SELECT \"AliasID\", \"Dflt\" FROM \"CUFD\" WHERE \"TableID\" = '" + TableName.Replace("'", "''") + "' AND \"Dflt\" IS NOT NULL AND \"Dflt\" <> ''");
            foreach (var row in defaults.Rows)
            {
                var field = Fields.Cast<Field>().ToList().FindIndex(f => string.Equals(f.Name, "U_" + Values.Text(row[0]), StringComparison.OrdinalIgnoreCase));
                if (field >= 0) record[field] = Values.Text(row[1]);
            }
            return record;
        }

        public void RemoveRecord(int RecordNumber)
        {
            Record(RecordNumber);
            _records.RemoveAt(RecordNumber);
            if (_offset >= _records.Count) _offset = Math.Max(0, _records.Count - 1);
        }

        private string[] Record(int number)
        {
            if (number < 0 || number >= _records.Count) throw Errors.Com("Data source - Invalid record (" + number + ") of " + TableName);
            return _records[number];
        }
    }

    public class Fields : IEnumerable
    {
        private readonly List<Field> _fields;

        internal Fields(IEnumerable<Field> fields) { _fields = fields.ToList(); }

        public int Count => _fields.Count;

        public Field Item(object Index) => _fields[IndexOf(Index)];

        internal int IndexOf(object index)
        {
            if (index is int i)
            {
                if (i >= 0 && i < _fields.Count) return i;
            }
            else
            {
                var name = Convert.ToString(index, CultureInfo.InvariantCulture);
                var found = _fields.FindIndex(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                if (found >= 0) return found;
            }
            throw Errors.Com("Data source - Invalid field (" + index + ")");
        }

        public IEnumerator GetEnumerator() => _fields.GetEnumerator();
    }

    public class Field
    {
        internal Field(string name, BoFieldsType type, int size)
        {
            Name = name;
            Type = type;
            Size = size;
        }

        public string Name { get; }
        public BoFieldsType Type { get; }
        public int Size { get; }
    }

    /// <summary>Where an item's value lives: a user data source (no table) or a field of a DB data source.</summary>
    public class DataBind
    {
        private readonly Form _form;

        internal DataBind(Form form) { _form = form; }

        public bool DataBound { get; private set; }
        public string TableName { get; private set; } = string.Empty;
        public string Alias { get; private set; } = string.Empty;

        public void SetBound(bool Bound, string TableName = "", string Alias = "")
        {
            DataBound = Bound;
            this.TableName = Bound ? TableName ?? string.Empty : string.Empty;
            this.Alias = Bound ? Alias ?? string.Empty : string.Empty;
            if (Bound) Check();
        }

        public void Bind(string TableName, string Alias) => SetBound(true, TableName, Alias);

        private void Check()
        {
            if (TableName.Length == 0) _form.DataSources.UserDataSources.Item(Alias);
            else _form.DataSources.DBDataSources.Item(TableName).Fields.IndexOf(Alias);
        }

        /// <summary>The bound value at the data source's current record (DB) or the user data source's value.</summary>
        internal string Read(int record = -1)
        {
            if (TableName.Length == 0) return _form.DataSources.UserDataSources.Item(Alias).ValueEx;
            var ds = _form.DataSources.DBDataSources.Item(TableName);
            return ds.GetValue(Alias, record < 0 ? ds.Offset : record);
        }

        internal void Write(string value, int record = -1)
        {
            if (TableName.Length == 0) { _form.DataSources.UserDataSources.Item(Alias).ValueEx = value; return; }
            var ds = _form.DataSources.DBDataSources.Item(TableName);
            ds.SetValue(Alias, record < 0 ? ds.Offset : record, value);
        }
    }

    /// <summary>Conditions of a DB data source query or a choose-from-list.</summary>
    public class Conditions : IEnumerable
    {
        private readonly List<Condition> _conditions = new List<Condition>();

        public int Count => _conditions.Count;

        public Condition Add()
        {
            var condition = new Condition();
            _conditions.Add(condition);
            return condition;
        }

        public Condition Item(object Index) => _conditions[Convert.ToInt32(Index, CultureInfo.InvariantCulture)];

        public string GetAsXML()
        {
            var xml = new System.Text.StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-16\"?><conditions>");
            foreach (var c in _conditions)
                xml.AppendFormat("<condition bracket_open_num=\"{0}\" bracket_close_num=\"{1}\" alias=\"{2}\" operation=\"{3}\" cond_value=\"{4}\" cond_end_val=\"{5}\" relationship=\"{6}\"/>",
                    c.BracketOpenNum, c.BracketCloseNum, XmlText.Escape(c.Alias), (int)c.Operation, XmlText.Escape(c.CondVal), XmlText.Escape(c.CondEndVal), (int)c.Relationship);
            return xml.Append("</conditions>").ToString();
        }

        public IEnumerator GetEnumerator() => _conditions.GetEnumerator();

        /// <summary>Evaluates the conditions on one row: brackets first, then AND before OR.</summary>
        internal bool Match(IList<string> names, object[] row)
        {
            if (_conditions.Count == 0) return true;
            // Tokens: "(" and ")", a condition's result as "T"/"F", and "&"/"|" from its relationship to the next one.
            var tokens = new List<string>();
            for (var i = 0; i < _conditions.Count; i++)
            {
                var c = _conditions[i];
                tokens.AddRange(Enumerable.Repeat("(", Math.Max(0, c.BracketOpenNum)));
                tokens.Add(c.Test(names, row) ? "T" : "F");
                tokens.AddRange(Enumerable.Repeat(")", Math.Max(0, c.BracketCloseNum)));
                if (i < _conditions.Count - 1) tokens.Add(c.Relationship == BoConditionRelationship.cr_OR ? "|" : "&");
            }
            var pos = 0;
            return Expression(tokens, ref pos);
        }

        private static bool Expression(List<string> tokens, ref int pos)
        {
            var result = Term(tokens, ref pos);
            while (pos < tokens.Count && tokens[pos] == "|") { pos++; result |= Term(tokens, ref pos); }
            return result;
        }

        private static bool Term(List<string> tokens, ref int pos)
        {
            var result = Factor(tokens, ref pos);
            while (pos < tokens.Count && tokens[pos] == "&") { pos++; result &= Factor(tokens, ref pos); }
            return result;
        }

        private static bool Factor(List<string> tokens, ref int pos)
        {
            if (pos >= tokens.Count) return true;
            if (tokens[pos] != "(") return tokens[pos++] == "T";
            pos++;
            var result = Expression(tokens, ref pos);
            if (pos < tokens.Count && tokens[pos] == ")") pos++;
            return result;
        }
    }

    public class ConditionsClass : Conditions
    {
    }

    public class Condition
    {
        public string Alias { get; set; } = string.Empty;
        public BoConditionOperation Operation { get; set; } = BoConditionOperation.co_EQUAL;
        public string CondVal { get; set; } = string.Empty;
        public string CondEndVal { get; set; } = string.Empty;
        public BoConditionRelationship Relationship { get; set; } = BoConditionRelationship.cr_NONE;
        public int BracketOpenNum { get; set; }
        public int BracketCloseNum { get; set; }

        internal bool Test(IList<string> names, object[] row)
        {
            var index = -1;
            for (var i = 0; i < names.Count; i++)
                if (string.Equals(names[i], Alias, StringComparison.OrdinalIgnoreCase)) index = i;
            if (index < 0) throw Errors.Com("Conditions - Invalid alias (" + Alias + ")");
            var raw = row[index];
            var value = Values.Text(raw);
            switch (Operation)
            {
                case BoConditionOperation.co_IS_NULL: return value.Length == 0;
                case BoConditionOperation.co_NOT_NULL: return value.Length != 0;
                case BoConditionOperation.co_CONTAIN: return value.IndexOf(CondVal, StringComparison.OrdinalIgnoreCase) >= 0;
                case BoConditionOperation.co_NOT_CONTAIN: return value.IndexOf(CondVal, StringComparison.OrdinalIgnoreCase) < 0;
                case BoConditionOperation.co_START: return value.StartsWith(CondVal, StringComparison.OrdinalIgnoreCase);
                case BoConditionOperation.co_END: return value.EndsWith(CondVal, StringComparison.OrdinalIgnoreCase);
            }
            var compare = Compare(raw, value, CondVal);
            switch (Operation)
            {
                case BoConditionOperation.co_EQUAL: return compare == 0;
                case BoConditionOperation.co_NOT_EQUAL: return compare != 0;
                case BoConditionOperation.co_GREATER_THAN: return compare > 0;
                case BoConditionOperation.co_GREATER_EQUAL: return compare >= 0;
                case BoConditionOperation.co_LESS_THAN: return compare < 0;
                case BoConditionOperation.co_LESS_EQUAL: return compare <= 0;
                case BoConditionOperation.co_BETWEEN: return compare >= 0 && Compare(raw, value, CondEndVal) <= 0;
                case BoConditionOperation.co_NOT_BETWEEN: return compare < 0 || Compare(raw, value, CondEndVal) > 0;
                default: return true;
            }
        }

        private static int Compare(object raw, string value, string other)
        {
            if (raw is DateTime date) return date.Date.CompareTo(Values.Date(other) ?? DateTime.MinValue);
            if ((raw is int || raw is long || raw is short || raw is decimal || raw is double || raw is float)
                && decimal.TryParse(other, NumberStyles.Any, CultureInfo.InvariantCulture, out var number))
                return Convert.ToDecimal(raw, CultureInfo.InvariantCulture).CompareTo(number);
            return string.Compare(value.TrimEnd(), other ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }
    }
}
