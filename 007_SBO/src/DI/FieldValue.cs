/*
 * Holds one value of a fixed set of kinds, together with a tag that records which constructor
 * stored it. Each constructor sets the tag and the value. The numeric and date getters use Convert
 * with the invariant culture, so any stored kind that Convert can handle is converted rather than
 * rejected. The B1Time and Boolean getters use a direct cast, so they throw InvalidCastException
 * unless that exact kind was stored.
 */
using System;
using System.Globalization;

namespace SBO.DI
{
    using global::SBO.Businesslogic;

    public class FieldValue
    {
        /// <summary>
        /// Only the constructors assign this, so it always matches the kind of the stored value.
        /// </summary>
        public FieldValueType Type { get; private set; }
        private object Value { get; set; }

        public FieldValue(string value)
        {
            this.Type = FieldValueType.String;
            this.Value = value;
        }
        public FieldValue(int value)
        {
            this.Type = FieldValueType.Integer;
            this.Value = value;
        }
        public FieldValue(double value)
        {
            this.Type = FieldValueType.Double;
            this.Value = value;
        }
        public FieldValue(decimal value)
        {
            this.Type = FieldValueType.Decimal;
            this.Value = value;
        }
        public FieldValue(DateTime value)
        {
            this.Type = FieldValueType.DateTime;
            this.Value = value;
        }
        public FieldValue(B1Time value)
        {
            this.Type = FieldValueType.B1Time;
            this.Value = value;
        }
        public FieldValue(bool value)
        {
            this.Type = FieldValueType.Boolean;
            this.Value = value;
        }

        public object GetValueAsObject()
        {
            return this.Value;
        }
        public string GetValueAsString()
        {
            // A value built from a null string throws NullReferenceException here.
            return this.Value.ToString();
        }
        public DateTime GetValueAsDateTime()
        {
            return Convert.ToDateTime(this.Value, CultureInfo.InvariantCulture);
        }
        public int GetValueAsInteger()
        {
            return Convert.ToInt32(this.Value, CultureInfo.InvariantCulture);
        }
        public double GetValueAsDouble()
        {
            return Convert.ToDouble(this.Value, CultureInfo.InvariantCulture);
        }
        public decimal GetValueAsDecimal()
        {
            // Converts through double, so a stored decimal comes back with at most double
            // precision.
            return Convert.ToDecimal(this.GetValueAsDouble(), CultureInfo.InvariantCulture);
        }
        public B1Time GetValueAsB1Time()
        {
            return (B1Time)this.Value;
        }
        public bool GetValueAsBoolean()
        {
            return (bool)this.Value;
        }

        public override string ToString()
        {
            return string.Format("Type: {0} - Value: {1}", this.Type, this.GetValueAsObject());
        }
    }
}
