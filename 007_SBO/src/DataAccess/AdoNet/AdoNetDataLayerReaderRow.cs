/*
 * Reads typed values from the row the wrapped SqlDataReader is currently on, by column name or by
 * index. Every getter maps DBNull to null first. It returns a default (empty string, 0,
 * DateTime.MinValue or false) when the value is null or only whitespace, and otherwise converts
 * with the invariant culture. Field types are reduced to four DataLayerColumnType groups.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;

namespace SBO.DataAccess.AdoNet
{
    internal class AdoNetDataLayerReaderRow : IDataLayerReaderRow
    {
        /// <summary>
        /// Not owned here: the row never closes or advances the reader, so each getter reads
        /// whatever row the reader is on at the time of the call.
        /// </summary>
        private readonly SqlDataReader _reader;

        public AdoNetDataLayerReaderRow(SqlDataReader reader)
        {
            _reader = reader;
        }

        public object GetValueAsObject(string uid)
        {
            return GetValueAsObject(_reader, uid);
        }

        public string GetValueAsString(string uid)
        {
            var val = GetValueAsObject(_reader, uid);
            // Whitespace-only values count as empty, so "   " returns string.Empty. Other values
            // come back trimmed, so " AB " gives "AB".
            if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
            {
                return val.ToString().Trim();
            }
            return string.Empty;
        }
        public int GetValueAsInteger(string uid)
        {
            var val = GetValueAsObject(_reader, uid);
            if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
            {
                // Convert follows the value's runtime type. A numeric column converts directly,
                // while a string column is parsed and throws FormatException if it is not a whole
                // number.
                return Convert.ToInt32(val, CultureInfo.InvariantCulture);
            }
            return 0;
        }
        public double GetValueAsDouble(string uid)
        {
            var val = GetValueAsObject(_reader, uid);
            if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
            {
                return Convert.ToDouble(val, CultureInfo.InvariantCulture);
            }
            return 0;
        }
        public decimal GetValueAsDecimal(string uid)
        {
            var val = GetValueAsObject(_reader, uid);
            if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
            {
                return Convert.ToDecimal(val, CultureInfo.InvariantCulture);
            }
            return 0;
        }
        public DateTime GetValueAsDateTime(string uid)
        {
            var val = GetValueAsObject(_reader, uid);
            if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
            {
                var dtStart = Convert.ToDateTime(val, CultureInfo.InvariantCulture);
                // 1899-12-30 is treated as an empty date and reported as DateTime.MinValue, the
                // same value returned for NULL, so both cases look the same to the caller.
                if (dtStart == new DateTime(1899, 12, 30))
                {
                    dtStart = DateTime.MinValue;
                }
                return dtStart;
            }
            return DateTime.MinValue;
        }

        public bool GetValueAsBoolean(string uid)
        {
            var value = GetValueAsString(uid);
            // Only "Y" or "y" (after trimming) gives true. NULL, "N" and any other text give
            // false.
            return (value.ToUpperInvariant() == "Y") ? true : false;
        }

        public DataLayerColumnType GetColumnType(string uid)
        {
            // GetOrdinal throws IndexOutOfRangeException for an unknown column name.
            var type = _reader.GetFieldType(_reader.GetOrdinal(uid));

            if (type == typeof(DateTime))
            {
                return DataLayerColumnType.DateTime;
            }
            // Example: a bigint column maps to Integer and a money column to Double. Types not
            // listed here, such as bool, byte or Guid, fall through to String.
            if (type == typeof(short) || type == typeof(int) || type == typeof(long))
            {
                return DataLayerColumnType.Integer;
            }

            if (type == typeof(double) || type == typeof(decimal) || type == typeof(float))
            {
                return DataLayerColumnType.Double;
            }

            return DataLayerColumnType.String;
        }

        public string GetValueAsString(int index)
        {
            var val = GetValueAsObject(_reader, index);
            if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
            {
                // Unlike the name-based overload, this returns the value untrimmed: " AB " read by
                // index stays " AB ". The trim only decides whether the value counts as empty.
                return val.ToString();
            }
            return string.Empty;
        }
        public int GetValueAsInteger(int index)
        {
            var val = GetValueAsObject(_reader, index);
            if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
            {
                return Convert.ToInt32(val, CultureInfo.InvariantCulture);
            }
            return 0;
        }
        public double GetValueAsDouble(int index)
        {
            var val = GetValueAsObject(_reader, index);
            if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
            {
                return Convert.ToDouble(val, CultureInfo.InvariantCulture);
            }
            return 0;
        }
        public decimal GetValueAsDecimal(int index)
        {
            var val = GetValueAsObject(_reader, index);
            if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
            {
                return Convert.ToDecimal(val, CultureInfo.InvariantCulture);
            }
            return 0;
        }

        public DateTime GetValueAsDateTime(int index)
        {
            var val = GetValueAsObject(_reader, index);
            if (val != null && !string.IsNullOrEmpty(val.ToString().Trim()))
            {
                var dtStart = Convert.ToDateTime(val, CultureInfo.InvariantCulture);
                if (dtStart == new DateTime(1899, 12, 30))
                {
                    dtStart = DateTime.MinValue;
                }
                return dtStart;
            }
            return DateTime.MinValue;
        }

        public bool GetValueAsBoolean(int index)
        {
            var value = GetValueAsString(index);
            return (value.ToUpperInvariant() == "Y") ? true : false;
        }

        public DataLayerColumnType GetColumnType(int index)
        {
            var type = _reader.GetFieldType(index);

            if (type == typeof(DateTime))
            {
                return DataLayerColumnType.DateTime;
            }
            if (type == typeof(short) || type == typeof(int) || type == typeof(long))
            {
                return DataLayerColumnType.Integer;
            }

            if (type == typeof(double) || type == typeof(decimal) || type == typeof(float))
            {
                return DataLayerColumnType.Double;
            }

            return DataLayerColumnType.String;
        }

        private object GetValueAsObject(SqlDataReader reader, int index)
        {
            object value = reader[index];
            // DBNull becomes null here, so the public getters' null check also covers database
            // NULLs.
            if (value == DBNull.Value)
            {
                value = null;
            }

            return value;
        }

        private object GetValueAsObject(SqlDataReader reader, string fieldName)
        {
            object value = reader[fieldName];
            if (value == DBNull.Value)
            {
                value = null;
            }

            return value;
        }


        public string GetColumnName(int index)
        {
            return _reader.GetName(index);
        }

        public string GetColumnName(string uid)
        {
            // Returns the name as the reader reports it, resolved through the ordinal. GetOrdinal
            // falls back to a case-insensitive match, so the casing can differ from uid.
            return _reader.GetName(_reader.GetOrdinal(uid));
        }
    }
}
