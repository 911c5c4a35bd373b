/*
 * Reads typed values from whatever row an OdbcDataReader currently stands on, addressed either by
 * column name or by ordinal through matching overloads. Every getter first fetches the raw value
 * through the private GetValueAsObject helpers, which turn DBNull into null. It then maps null or
 * an empty string to a default (empty string, 0, DateTime.MinValue or false) and converts anything
 * else with the invariant culture. Column types are reduced to the four DataLayerColumnType kinds.
 * The row keeps no data of its own, so its values change when the reader advances.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Globalization;

namespace SBO.DataAccess.Hana
{
    internal class HanaDataLayerReaderRow : IDataLayerReaderRow
    {
        private readonly OdbcDataReader _reader;

        public HanaDataLayerReaderRow(OdbcDataReader reader)
        {
            _reader = reader;
        }

        /// <summary>
        /// This is the only getter that can hand back null; every typed getter below turns null
        /// into a default.
        /// </summary>
        public object GetValueAsObject(string uid)
        {
            return GetValueAsObject(_reader, uid);
        }

        public string GetValueAsString(string uid)
        {
            var asObject = GetValueAsObject(_reader, uid);
            return string.IsNullOrEmpty(asObject?.ToString())
                ? string.Empty
                : asObject.ToString();
        }

        public int GetValueAsInteger(string uid)
        {
            var obj = GetValueAsObject(_reader, uid);
            // A null or empty value gives 0. A string such as "12.5" makes Convert.ToInt32 throw,
            // while a double 12.5 is rounded to even, giving 12.
            return string.IsNullOrEmpty(obj?.ToString())
                ? 0
                : Convert.ToInt32(obj, CultureInfo.InvariantCulture);
        }
        
        public double GetValueAsDouble(string uid)
        {
            var asObject = GetValueAsObject(_reader, uid);

            return string.IsNullOrEmpty(asObject?.ToString())
                ? 0D
                : Convert.ToDouble(asObject, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converted straight to decimal, so a DECIMAL column keeps all its digits.
        /// </summary>
        public decimal GetValueAsDecimal(string uid)
        {
            var asObject = GetValueAsObject(_reader, uid);
            return string.IsNullOrEmpty(asObject?.ToString())
                ? 0M
                : Convert.ToDecimal(asObject, CultureInfo.InvariantCulture);
        }

        public DateTime GetValueAsDateTime(string uid)
        {
            var asObject = GetValueAsObject(_reader, uid);

            // Both a database null and an empty string end up as DateTime.MinValue.
            if (asObject == null || string.IsNullOrEmpty(asObject.ToString()))
            {
                return DateTime.MinValue;
            }

            var dt = Convert.ToDateTime(asObject, CultureInfo.InvariantCulture);

            // The fixed date checked here is also reported as DateTime.MinValue, so callers see it
            // the same way as an empty value.
            if (dt == new DateTime(1899, 12, 30))
            {
                dt = DateTime.MinValue;
            }

            return dt;
        }

        public bool GetValueAsBoolean(string uid)
        {
            // Only "Y" in either case counts as true. Null becomes an empty string first, so it
            // gives false, and so do "N" and "1".
            return GetValueAsString(uid).ToUpperInvariant() == "Y";
        }

        public DataLayerColumnType GetColumnType(string uid)
        {
            // GetOrdinal throws if no column has this name, so an unknown uid fails here rather
            // than falling through to String.
            var type = _reader.GetFieldType(_reader.GetOrdinal(uid));

            if(type == typeof(DateTime))
            {
                return DataLayerColumnType.DateTime;
            }

            if(type == typeof(short) || type == typeof(int) || type == typeof(Int64))
            {
                return DataLayerColumnType.Integer;
            }

            // Fractional types, decimal included, are reported as Double even though
            // GetValueAsDecimal reads them without going through double.
            if (type == typeof(double) || type == typeof(decimal) || type == typeof(float))
            {
                return DataLayerColumnType.Double;
            }

            // Everything else, such as strings, booleans or byte arrays, falls through to String.
            return DataLayerColumnType.String;
        }

        /// <summary>
        /// The ordinal overloads below repeat the name-based rules one for one, so a change to one
        /// set needs the same change in the other.
        /// </summary>
        public string GetValueAsString(int index)
        {
            var asObject = GetValueAsObject(_reader, index);
            return string.IsNullOrEmpty(asObject?.ToString())
                ? string.Empty
                : asObject.ToString();
        }

        public int GetValueAsInteger(int index)
        {
            var obj = GetValueAsObject(_reader, index);
            return string.IsNullOrEmpty(obj?.ToString())
                ? 0
                : Convert.ToInt32(obj, CultureInfo.InvariantCulture);
        }

        public double GetValueAsDouble(int index)
        {
            var asObject = GetValueAsObject(_reader, index);
        
            return string.IsNullOrEmpty(asObject?.ToString())
                ? 0D
                : Convert.ToDouble(asObject, CultureInfo.InvariantCulture);
        }

        public decimal GetValueAsDecimal(int index)
        {
            var asObject = GetValueAsObject(_reader, index);
            return string.IsNullOrEmpty(asObject?.ToString())
                ? 0M
                : Convert.ToDecimal(asObject, CultureInfo.InvariantCulture);
        }

        public DateTime GetValueAsDateTime(int index)
        {
            var asObject = GetValueAsObject(_reader, index);

            if (asObject == null || string.IsNullOrEmpty(asObject.ToString()))
            {
                return DateTime.MinValue;
            }

            var dt = Convert.ToDateTime(asObject, CultureInfo.InvariantCulture);

            if (dt == new DateTime(1899, 12, 30))
            {
                dt = DateTime.MinValue;
            }

            return dt;
        }

        public bool GetValueAsBoolean(int index)
        {
            return GetValueAsString(index).ToUpperInvariant() == "Y";
        }

        public DataLayerColumnType GetColumnType(int index)
        {
            var type = _reader.GetFieldType(index);

            if (type == typeof(DateTime))
            {
                return DataLayerColumnType.DateTime;
            }

            if (type == typeof(short) || type == typeof(int) || type == typeof(Int64))
            {
                return DataLayerColumnType.Integer;
            }

            if (type == typeof(double) || type == typeof(decimal) || type == typeof(float))
            {
                return DataLayerColumnType.Double;
            }

            return DataLayerColumnType.String;
        }

        public string GetColumnName(int index)
        {
            return _reader.GetName(index);
        }

        public string GetColumnName(string uid)
        {
            // Looks the column up by name and returns the reader's own spelling of it.
            return _reader.GetName(_reader.GetOrdinal(uid));
        }

        private object GetValueAsObject(OdbcDataReader reader, int index)
        {
            // An ordinal outside the reader's columns makes this lookup throw.
            var value = reader[index];
            if (value == DBNull.Value)
            {
                value = null;
            }
            return value;
        }

        private object GetValueAsObject(OdbcDataReader reader, string fieldName)
        {
            var value = reader[fieldName];
            if (value == DBNull.Value)
            {
                value = null;
            }
            return value;
        }
    }
}
