/*
 * Exposes one B1Recordset through IDataLayerRecord by passing each typed getter straight to the
 * recordset by column name; only the decimal getter adds a conversion of its own.
 */
using System;
using System.Globalization;

namespace SBO.DataAccess.DI
{
    public class B1RecordsetDataLayerRecord : IDataLayerRecord
    {
        private readonly SBO.DI.B1Recordset _rs;

        public B1RecordsetDataLayerRecord(SBO.DI.B1Recordset rs)
        {
            _rs = rs;
        }

        public string GetValueAsString(string uid)
        {
            return _rs.GetValueAsString(uid);
        }

        public int GetValueAsInteger(string uid)
        {
            return _rs.GetValueAsInteger(uid);
        }

        public double GetValueAsDouble(string uid)
        {
            return _rs.GetValueAsDouble(uid);
        }

        public decimal GetValueAsDecimal(string uid)
        {
            // The value goes through double, so it keeps at most the double's precision, and
            // Convert.ToDecimal(double) keeps up to 15 significant digits.
            var value = GetValueAsDouble(uid);

            return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        public DateTime GetValueAsDateTime(string uid)
        {
            return _rs.GetValueAsDateTimeEx(uid);
        }

        public bool GetValueAsBoolean(string uid)
        {
            return _rs.GetValueAsBoolean(uid);
        }

        public void Close()
        {
            // Forces a garbage collection and leaves the recordset field untouched; Dispose relies
            // on this as well.
            GC.Collect();
        }

        public bool HasRow
        {
            get { return _rs.RecordCount != 0; }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
