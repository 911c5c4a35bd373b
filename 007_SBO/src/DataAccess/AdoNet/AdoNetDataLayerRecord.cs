/*
 * Reads typed values by column name from a SqlDataReader that holds a record, with the same
 * defaults as the row reader: empty string, 0, DateTime.MinValue or false for NULL or blank
 * values, and 1899-12-30 mapped to DateTime.MinValue. Closing or disposing closes the reader.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;

namespace SBO.DataAccess.AdoNet
{
    public class AdoNetDataLayerRecord : IDataLayerRecord
    {
        private readonly SqlDataReader _reader;

        public AdoNetDataLayerRecord(SqlDataReader reader)
        {
            _reader = reader;
        }


        public string GetValueAsString(string uid)
        {
            var val = GetValueAsObject(_reader, uid);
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
            // Goes through double, so the result carries only double precision. A value with more
            // than about 15 significant digits is rounded, and Convert.ToDecimal throws
            // OverflowException beyond decimal's range.
            return Convert.ToDecimal(GetValueAsDouble(uid), CultureInfo.InvariantCulture);
        }
        public DateTime GetValueAsDateTime(string uid)
        {
            var val = GetValueAsObject(_reader, uid);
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

        public bool GetValueAsBoolean(string uid)
        {
            var value = GetValueAsString(uid);
            return (value.ToUpperInvariant() == "Y") ? true : false;
        }
           
        private object GetValueAsObject(SqlDataReader reader, string fieldName)
        {
            // DBNull is returned as is. The getters still treat it as empty because
            // DBNull.ToString() is an empty string.
            return reader[fieldName];
        }
        
        public void Close()
        {
            _reader.Close();
        }

        public bool HasRow
        {
            // Reports whether the result had any rows at all, not whether the reader is positioned
            // on one.
            get { return _reader.HasRows; }
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
