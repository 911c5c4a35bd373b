// Stand-in for the client's DI API (SAPbobsCOM): the common part of the business objects that
// are read by one key and saved with Update (G/L accounts, payments, production orders, service
// calls, activities): one row of their table, its user fields, the changed columns written back
// (or a new row inserted with the set columns).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    public abstract class RowObject
    {
        internal readonly Company Company;
        private readonly string _table;
        private readonly string _keyColumn;
        private Dictionary<string, object> _row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _changed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal RowObject(Company company, string table, string keyColumn)
        {
            Company = company;
            _table = table;
            _keyColumn = keyColumn;
            var columns = company.Columns(table).Where(c => c.Item1.StartsWith("U_", StringComparison.OrdinalIgnoreCase)).ToList();
            UserFields = new UserFields(new Fields(columns.Select(c => new Field(c.Item1, c.Item2,
                () => Field.FromDb(_row.TryGetValue(c.Item1, out var v) ? v : null, c.Item2), v => Set(c.Item1, v))).ToList()));
        }

        public UserFields UserFields { get; }

        internal object Key => _row.TryGetValue(_keyColumn, out var v) ? v : null;

        /// <summary>Loads the row with this key; false when there is none.</summary>
        public bool GetByKey(object key)
        {
            var row = Company.Rows("SELECT * FROM " + Company.Q(_table) + " WHERE " + Company.Q(_keyColumn) + " = @p0", key).FirstOrDefault();
            if (row == null) return false;
            _row = row;
            _changed.Clear();
            return true;
        }

        /// <summary>Writes the changed columns of the loaded row, after the object's own check (an error text, or null).</summary>
        internal int Save(string error = null)
        {
            Company.ClearError();
            if (Key == null) return Company.Fail(-2028, "No matching records found");
            if (error != null) return Company.Fail(-5002, error);
            if (_changed.Count == 0) return 0;
            try
            {
                var cols = _changed.ToList();
                Company.Exec("UPDATE " + Company.Q(_table) + " SET " + string.Join(", ", cols.Select((c, i) => Company.Q(c) + " = @p" + i))
                    + " WHERE " + Company.Q(_keyColumn) + " = @p" + cols.Count, cols.Select(c => _row[c]).Concat(new[] { Key }).ToArray());
                _changed.Clear();
                return 0;
            }
            catch (Exception e)
            {
                return Company.Fail(e);
            }
        }

        /// <summary>Inserts a new row of the set columns, after the object's own check (an error text, or null).</summary>
        internal int Insert(string error = null)
        {
            Company.ClearError();
            if (error != null) return Company.Fail(-5002, error);
            try
            {
                var cols = _row.Keys.ToList();
                Company.Exec("INSERT INTO " + Company.Q(_table) + " (" + string.Join(", ", cols.Select(Company.Q)) + ") VALUES (" + string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")",
                    cols.Select(c => _row[c]).ToArray());
                _changed.Clear();
                return 0;
            }
            catch (Exception e)
            {
                return Company.Fail(e);
            }
        }

        /// <summary>An error text when the value is set and not found in the column of a table.</summary>
        internal string Missing(string column, string table, string keyColumn, string what)
        {
            if (!_changed.Contains(column) || _row[column] == null || Convert.ToString(_row[column]) == string.Empty) return null;
            return Company.Scalar("SELECT 1 FROM " + Company.Q(table) + " WHERE " + Company.Q(keyColumn) + " = @p0", _row[column]) == null
                ? what + " '" + _row[column] + "' not found" : null;
        }

        internal object Value(string column) => _row.TryGetValue(column, out var v) ? v : null;

        internal void Set(string column, object value)
        {
            _row[column] = value;
            _changed.Add(column);
        }

        internal string Text(string column) => Convert.ToString(Value(column)) ?? string.Empty;

        internal int Number(string column) => Value(column) == null ? 0 : Convert.ToInt32(Value(column));

        internal double Decimal(string column) => Value(column) == null ? 0.0 : Convert.ToDouble(Value(column));

        internal DateTime Date(string column) => Value(column) == null ? new DateTime(1899, 12, 30) : Convert.ToDateTime(Value(column));

        internal BoYesNoEnum YesNo(string column) => Company.YN(Value(column));

        internal void SetYesNo(string column, BoYesNoEnum value) => Set(column, Company.YN(value));

        /// <summary>An enum kept as one letter per value (its index in the letters).</summary>
        internal int Letter(string column, string letters) => Math.Max(0, letters.IndexOf((Text(column) + letters[0])[0]));

        internal void SetLetter(string column, string letters, int value) => Set(column, letters[value].ToString());
    }
}
