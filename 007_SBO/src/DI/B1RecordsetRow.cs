using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SAPbobsCOM;

namespace SBO.DI {
    /// <summary>
    /// The rows of a recordset, walked from the first; the recordset's position moves with them.
    /// </summary>
    public class B1RecordsetEnumearble : IEnumerable<B1RecordsetRow> {
        private readonly B1Recordset _recordset;

        public B1RecordsetEnumearble(B1Recordset recordset) {
            _recordset = recordset;
        }

        public IEnumerator<B1RecordsetRow> GetEnumerator() {
            _recordset.MoveFirst();
            while (!_recordset.EoF) {
                yield return new B1RecordsetRow(_recordset);
                _recordset.MoveNext();
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The current row of a recordset, its columns read by name or index.
    /// </summary>
    public class B1RecordsetRow {
        private readonly B1Recordset _recordset;

        public B1RecordsetRow(B1Recordset recordset) {
            _recordset = recordset;
        }

        public Field this[string fieldName] {
            get { return _recordset[fieldName]; }
        }

        public Field this[int index] {
            get { return _recordset[index]; }
        }

        public object GetValueAsObject(string fieldName) {
            return _recordset.GetValueAsObject(fieldName);
        }

        public string GetValueAsString(string fieldName) {
            return _recordset.GetValueAsString(fieldName);
        }

        public int GetValueAsInteger(string fieldName) {
            return _recordset.GetValueAsInteger(fieldName);
        }

        public double GetValueAsDouble(string fieldName) {
            return _recordset.GetValueAsDouble(fieldName);
        }

        public DateTime GetValueAsDateTimeEx(string fieldName) {
            return _recordset.GetValueAsDateTimeEx(fieldName);
        }

        public bool GetValueAsBoolean(string fieldName) {
            return _recordset.GetValueAsBoolean(fieldName);
        }
    }

    /// <summary>
    /// Reads a recordset field's value as the recordset itself reads it: an empty value is 0 or
    /// DateTime.MinValue, "Y" is true.
    /// </summary>
    public static class FieldExtensions {
        public static string GetValueAsString(this Field field) {
            return field.Value.ToString();
        }

        public static int GetValueAsInteger(this Field field) {
            var value = field.GetValueAsString();
            return string.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(field.Value, CultureInfo.InvariantCulture);
        }

        public static double GetValueAsDouble(this Field field) {
            var value = field.GetValueAsString();
            return string.IsNullOrEmpty(value) ? 0 : Convert.ToDouble(field.Value, CultureInfo.InvariantCulture);
        }

        public static DateTime GetValueAsDateTime(this Field field) {
            var value = field.GetValueAsString();
            return string.IsNullOrEmpty(value) ? DateTime.MinValue : Convert.ToDateTime(field.Value, CultureInfo.InvariantCulture);
        }

        public static bool GetValueAsBoolean(this Field field) {
            return field.GetValueAsString().ToUpperInvariant() == "Y";
        }
    }

    /// <summary>
    /// The kinds of value GetNameFromValue can name.
    /// </summary>
    public enum ObjectValueTypes {
        BusinesspartnerType,
        BusinesspartnerGroup,
        SalesEmployee,
        ShippingType,
        Indicator,
        Project
    }

    /// <summary>
    /// The value type a FieldValue was built with.
    /// </summary>
    public enum FieldValueType {
        String,
        Integer,
        Double,
        Decimal,
        DateTime,
        B1Time,
        Boolean
    }
}
