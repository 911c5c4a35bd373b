/*
 * Holds one named value with a tag for its kind. Each constructor overload stores the boxed value
 * and sets Type to match, and the typed getters read it back. All getters except ValueAsDecimal
 * use direct casts, so each succeeds only when the stored value has exactly that type.
 * ValueAsDecimal goes through Convert instead.
 */
using System;
using System.Globalization;

namespace SBO.UI.FormItems
{
    public class B1DataTableColumn
    {

        #region Type Enums

        public enum B1ColumnValueType
        {
            String = 1,
            Integer = 2,
            Double = 3,
            Bool = 4,
            Date = 5,
            Decimal=6
        };
        #endregion Type Enums

        #region Class Initializers

        public B1DataTableColumn(string uid, string value)
        {
            Uid = uid;
            Value = value;
            Type = B1ColumnValueType.String;
        }

        public B1DataTableColumn(string uid, decimal value)
        {
            Uid = uid;
            Value = value;
            Type = B1ColumnValueType.Decimal;
        }

        public B1DataTableColumn(string uid, int value)
        {
            Uid = uid;
            Value = value;
            Type = B1ColumnValueType.Integer;
        }

        public B1DataTableColumn(string uid, double value)
        {
            Uid = uid;
            Value = value;
            Type = B1ColumnValueType.Double;
        }

        public B1DataTableColumn(string uid, bool value)
        {
            Uid = uid;
            Value = value;
            Type = B1ColumnValueType.Bool;
        }

        public B1DataTableColumn(string uid, DateTime value)
        {
            Uid = uid;
            Value = value;
            Type = B1ColumnValueType.Date;
        }

        #endregion Class Initializers


        #region Getters and Setters

        public string Uid { get; private set; }

        /// <summary>
        /// The value is kept boxed and private, so it is read only through the typed getters below.
        /// </summary>
        private object Value { get; set; }

        /// <summary>
        /// The public setter changes Type without touching Value, so after construction the two
        /// need not agree.
        /// </summary>
        public B1ColumnValueType Type { get; set; }

        public string ValueAsString
        {
            get
            {
                return (string)Value;
            }
        }

        public int ValueAsInteger
        {
            get
            {
                // This is an unboxing cast: a stored double such as 5.0 throws
                // InvalidCastException here rather than being converted.
                return (int)Value;
            }
        }

        public double ValueAsDouble 
        {
            get
            {
                return (double)Value;
            }
        }
        public decimal ValueAsDecimal
        {
            get
            {
                // Convert accepts numeric or parseable values. An int 5 gives 5m, and the string
                // "1.5" parses under invariant rules with a dot separator.
                return Convert.ToDecimal(Value,CultureInfo.InvariantCulture);
            }
        }

        public bool ValueAsBoolean
        {
            get
            {
                return (bool)Value;
            }
        }

        public DateTime ValueAsDate
        {
            get
            {
                return (DateTime)Value;
            }
        }

        #endregion Getters and Setters

    }
}
