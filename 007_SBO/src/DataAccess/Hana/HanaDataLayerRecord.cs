/*
 * Reads typed values by column name from the row an OdbcDataReader currently stands on, using the
 * same empty-value defaults as HanaDataLayerReaderRow. It never calls Read, so the reader must
 * already be positioned on a row before any getter is used. Close and Dispose both close the
 * reader.
 */
using System;
using System.Data.Odbc;
using System.Globalization;

namespace SBO.DataAccess.Hana
{
    public class HanaDataLayerRecord : IDataLayerRecord
    {
        private readonly OdbcDataReader _reader;

        public HanaDataLayerRecord(OdbcDataReader reader)
        {
            _reader = reader;
        }

        public string GetValueAsString(string uid)
        {
            // DBNull is passed through unchanged here, but DBNull.Value.ToString() is empty, so
            // the IsNullOrEmpty checks still treat a database null as empty.
            var asObject = GetValueAsObject(_reader, uid);

            return string.IsNullOrEmpty(asObject?.ToString()) 
                ? string.Empty 
                : asObject.ToString();
        }

        public int GetValueAsInteger(string uid)
        {
            var obj = GetValueAsObject(_reader, uid);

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

        public decimal GetValueAsDecimal(string uid)
        {
            // Unlike HanaDataLayerReaderRow, this goes through double, so a DECIMAL column keeps
            // at most 15 significant digits, and an empty value gives 0.
            var value = GetValueAsDouble(uid);
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        public DateTime GetValueAsDateTime(string uid)
        {
            var asObject = GetValueAsObject(_reader, uid);

            if (asObject == null || string.IsNullOrEmpty(asObject.ToString()))
            {
                return DateTime.MinValue;
            }

            var dt = Convert.ToDateTime(asObject, CultureInfo.InvariantCulture);

            // The same fixed date that HanaDataLayerReaderRow checks is mapped to
            // DateTime.MinValue here too.
            if(dt == new DateTime(1899, 12, 30))
            {
                dt = DateTime.MinValue;
            }

            return dt;
        }

        public bool GetValueAsBoolean(string uid)
        {
            return GetValueAsString(uid).ToUpperInvariant() == "Y";
        }

        private object GetValueAsObject(OdbcDataReader reader, string fieldName)
        {
            return reader[fieldName];
        }

        public void Close()
        {
            _reader.Close();
        }

        public bool HasRow
        {
            get { return _reader.HasRows; }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
