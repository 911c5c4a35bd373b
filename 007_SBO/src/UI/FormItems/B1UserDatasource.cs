/*
 * Wraps a form's user data source and offers its single value as raw text, trimmed text or typed
 * values; each typed getter and setter converts between the stored text and the type through
 * B1ValueText, so every typed view reads and writes the same underlying value.
 */
using System;
using System.Runtime.CompilerServices;
using SAPbouiCOM;
using SBO.Businesslogic;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a user data source of a form with typed access to its value (kept as the client's
    /// text: numbers invariant, dates yyyyMMdd, flags Y/N).
    /// </summary>
    public class B1UserDatasource
    {
        /// <summary>
        /// Set once in the constructor; every member reads straight through to it, so this wrapper
        /// holds no copy of the value.
        /// </summary>
        private readonly UserDataSource _innerUserDataSource;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1UserDatasource(UserDataSource innerUserDataSource)
        {
            _innerUserDataSource = innerUserDataSource;
        }

        public UserDataSource InnerUserDataSource { get { return _innerUserDataSource; } }
        public string Uid { get { return _innerUserDataSource.UID; } }
        public BoDataType DataType { get { return _innerUserDataSource.DataType; } }
        public int Length { get { return _innerUserDataSource.Length; } }

        public string Value
        {
            // Returns the stored text as is, surrounding blanks included.
            get { return _innerUserDataSource.ValueEx; }
            set { _innerUserDataSource.ValueEx = value; }
        }

        /// <summary>
        /// The value without surrounding blanks.
        /// </summary>
        public string ValueAsString
        {
            get { return _innerUserDataSource.ValueEx.Trim(); }
            // A null is written as an empty string; the getter trims, so writing " a " reads back
            // as "a".
            set { _innerUserDataSource.ValueEx = value ?? string.Empty; }
        }

        public int ValueAsInteger
        {
            // The untrimmed text goes to the converter; how blanks or an empty value parse is up
            // to B1ValueText.
            get { return B1ValueText.ToInteger(_innerUserDataSource.ValueEx); }
            set { _innerUserDataSource.ValueEx = B1ValueText.From(value); }
        }

        public double ValueAsDouble
        {
            get { return B1ValueText.ToDouble(_innerUserDataSource.ValueEx); }
            set { _innerUserDataSource.ValueEx = B1ValueText.From(value); }
        }

        public decimal ValueAsDecimal
        {
            get { return B1ValueText.ToDecimal(_innerUserDataSource.ValueEx); }
            set { _innerUserDataSource.ValueEx = B1ValueText.From(value); }
        }

        /// <summary>
        /// An empty value reads as DateTime.MinValue, and DateTime.MinValue empties it.
        /// </summary>
        public DateTime ValueAsDateTime
        {
            get { return B1ValueText.ToDateTime(_innerUserDataSource.ValueEx); }
            set { _innerUserDataSource.ValueEx = B1ValueText.From(value); }
        }

        public bool ValueAsBoolean
        {
            get { return B1ValueText.ToBoolean(_innerUserDataSource.ValueEx); }
            set { _innerUserDataSource.ValueEx = B1ValueText.From(value); }
        }

        public B1Time ValueAsB1Time
        {
            get { return B1ValueText.ToB1Time(_innerUserDataSource.ValueEx); }
            set { _innerUserDataSource.ValueEx = B1ValueText.From(value); }
        }

        /// <summary>
        /// True for an empty or blanks-only value, since it tests the trimmed text.
        /// </summary>
        public bool IsEmpty { get { return string.IsNullOrEmpty(ValueAsString); } }
    }
}
