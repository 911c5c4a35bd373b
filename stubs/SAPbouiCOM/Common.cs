// Stand-in for the client's UI API (SAPbouiCOM): shared helpers of the stand-in (value texts,
// errors as the client raises them, lookup by UID or index).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace SAPbouiCOM
{
    internal static class Values
    {
        /// <summary>A value as the client shows it in a data source: dates yyyyMMdd, numbers invariant, booleans Y/N.</summary>
        internal static string Text(object value)
        {
            switch (value)
            {
                case null: return string.Empty;
                case DBNull _: return string.Empty;
                case string s: return s;
                case DateTime d: return d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                case bool b: return b ? "Y" : "N";
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        /// <summary>Reads a date from yyyyMMdd or any invariant date text; null when empty.</summary>
        internal static DateTime? Date(object value)
        {
            if (value is DateTime d) return d;
            var s = Text(value).Trim();
            if (s.Length == 0) return null;
            if (DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var exact)) return exact;
            return DateTime.Parse(s, CultureInfo.InvariantCulture);
        }

        internal static int Int(string s, int fallback = 0)
        {
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : fallback;
        }

        internal static bool Flag(string s)
        {
            return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(s, "Y", StringComparison.OrdinalIgnoreCase);
        }
    }

    internal static class Errors
    {
        internal static COMException Com(string message)
        {
            return new COMException(message, -7000);
        }
    }

    /// <summary>An ordered collection addressed by UID (case-insensitive) or by zero-based index.</summary>
    internal class Keyed<T> : IEnumerable<T> where T : class
    {
        private readonly List<T> _items = new List<T>();
        private readonly Func<T, string> _key;
        private readonly string _kind;

        internal Keyed(Func<T, string> key, string kind)
        {
            _key = key;
            _kind = kind;
        }

        internal int Count => _items.Count;

        internal T Find(string uid)
        {
            foreach (var item in _items)
                if (string.Equals(_key(item), uid, StringComparison.OrdinalIgnoreCase)) return item;
            return null;
        }

        internal T Get(object index)
        {
            T found = null;
            if (index is int || index is short || index is long)
            {
                var i = Convert.ToInt32(index, CultureInfo.InvariantCulture);
                found = i >= 0 && i < _items.Count ? _items[i] : null;
            }
            else if (index != null)
                found = Find(Convert.ToString(index, CultureInfo.InvariantCulture));
            if (found == null) throw Errors.Com(_kind + " - Invalid " + _kind.ToLowerInvariant() + " (" + index + ")");
            return found;
        }

        internal T Add(T item)
        {
            if (Find(_key(item)) != null) throw Errors.Com(_kind + " - Already exists (" + _key(item) + ")");
            _items.Add(item);
            return item;
        }

        internal void Insert(int position, T item)
        {
            if (Find(_key(item)) != null) throw Errors.Com(_kind + " - Already exists (" + _key(item) + ")");
            _items.Insert(position < 0 || position > _items.Count ? _items.Count : position, item);
        }

        internal bool Remove(T item) => _items.Remove(item);
        internal void Clear() => _items.Clear();
        internal int IndexOf(T item) => _items.IndexOf(item);
        internal T this[int index] => _items[index];

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}
