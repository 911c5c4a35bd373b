/*
 * Udf pairs an Id with a UdfValue, which keeps one object and converts it only when read, using
 * invariant culture; booleans are stored as the strings Y and N.
 */
using System;
using System.Globalization;
namespace SBO.Businesslogic.DocumentsHandler.Model {
    public class Udf {
        public string Id { get; set; }
        public UdfValue Value { get; set; }
    }
    public class UdfValue {
        private object Value { get; set; }
        /// <summary>
        /// Leaves Value null: the string getters then throw, while the Convert-based getters return
        /// 0 or DateTime.MinValue.
        /// </summary>
        public UdfValue() { }
        public UdfValue(Object value) { Value = value; }
        public UdfValue(DateTime value) { Value = value; }
        public UdfValue(String value) { Value = value; }
        public UdfValue(Boolean value) { Value = (value ? "Y" : "N"); }
        public UdfValue(Double value) { Value = value; }
        public UdfValue(Int32 value) { Value = value; }
        
        public object GetValueAsObject() { return Value; }
        public String GetValueAsString() { return Value.ToString(); }
        public Boolean GetValueAsBoolean() { return (Value.ToString().ToUpperInvariant() == "Y"); }
        public DateTime GetValueAsDateTime() { return Convert.ToDateTime(Value, CultureInfo.InvariantCulture); }
        /// <summary>
        /// Convert rounds halves to even, so a stored 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public Int32 GetValueAsInteger() { return Convert.ToInt32(Value, CultureInfo.InvariantCulture); }
        public Double GetValueAsDouble() { return Convert.ToDouble(Value, CultureInfo.InvariantCulture); }
        /// <summary>
        /// Goes through double, so the decimal keeps at most double precision.
        /// </summary>
        public Decimal GetValueAsDecimal() { return Convert.ToDecimal(GetValueAsDouble(), CultureInfo.InvariantCulture); }
        public override String ToString() { return Value.ToString(); }
    }
}
