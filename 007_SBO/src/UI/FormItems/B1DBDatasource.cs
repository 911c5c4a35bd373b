/*
 * Wraps an SAP Business One UI DBDataSource so callers can read and write its records as typed
 * values instead of raw strings, and can map whole records to and from attribute-described
 * objects. Each typed setter formats its value into the string form the data source stores: times
 * as HHmm, dates as yyyyMMdd, booleans as Y/N and numbers in invariant culture. Each getter trims
 * the stored string, parses it back with the same format, and wraps any failure in an exception
 * that names the table, field and record. Overloads without a record number act on the record at
 * Offset, so code that walks records sets Offset first, as FillFromObjects and
 * ObjectGenerator.GetRecords do. FillFromObject and the nested ObjectGenerator use reflection maps
 * from ObjectGeneratorHelper to push object properties into the current record or build new
 * objects from records, including one level of sub-objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SAPbouiCOM;
using SBO.Businesslogic;
using SBO.UI.FormItems;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// The current position lives in the inner data source, not in this wrapper, so two wrappers
    /// around the same DBDataSource share one Offset and see each other's moves.
    /// </summary>
    public class B1DBDatasource
    {
        /// <summary>
        /// The only state of the wrapper; every member reads or writes through this reference.
        /// </summary>
        private readonly DBDataSource _innerDbds;
        public B1DBDatasource(DBDataSource innerDbds)
        {
            // The argument is stored without a null check, so a null data source only fails on
            // first use.
            _innerDbds = innerDbds;
        }

        /// <summary>
        /// Inner Datasource
        /// </summary>
        public SAPbouiCOM.DBDataSource InnerDbds
        {
            // Gives access to SDK members not wrapped here; changes made through it affect the
            // same records and the same Offset.
            get { return _innerDbds; }
        }

        /// <summary>
        /// Offset is the current record index used by every overload that takes no record number,
        /// and by FillFromObject and GetCurrentRecord.
        /// </summary>
        public int Offset
        {
            get { return _innerDbds.Offset; }
            set { _innerDbds.Offset = value; }
        }

        public int Size
        {
            // Size is the record count; valid record numbers run from 0 to Size - 1, which is the
            // range GetRecords walks.
            get { return _innerDbds.Size; }
        }

        // remove a record
        public void RemoveRecord(int recordNumber)
        {
            // The number is passed straight to the SDK with no range check here.
            _innerDbds.RemoveRecord(recordNumber);
        }

        public void RemoveRecord()
        {
            // Removes whichever record Offset points at.
            _innerDbds.RemoveRecord(_innerDbds.Offset);
        }

        // clear the data source
        public void Clear()
        {
            _innerDbds.Clear();
        }
        
        #region set-Values
        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, int recordNumber, string value)
        {
            // Strings are written as given, without trimming, but every getter trims on read, so
            // leading or trailing spaces do not survive a round trip.
            _innerDbds.SetValue(field, recordNumber, value);
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, int recordNumber, string value)
        {
            // The index addresses a field by its zero-based position in Fields, the same order
            // BlankRecord walks.
            _innerDbds.SetValue(index, recordNumber, value);
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, int recordNumber, B1Time value)
        {
            // A B1Time is stored as four digits, hour then minute, each zero-padded to two: hour 9
            // minute 5 gives "0905", hour 14 minute 30 gives "1430". PadLeft never truncates, so a
            // part above 99 would yield more digits.
            _innerDbds.SetValue(field, recordNumber, value.Hour.ToString().PadLeft(2,'0')+ value.Minute.ToString().PadLeft(2, '0'));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, int recordNumber, B1Time value)
        {
            // Same HHmm format as the field-name overload, addressed by field index.
            _innerDbds.SetValue(index, recordNumber, value.Hour.ToString().PadLeft(2, '0') + value.Minute.ToString().PadLeft(2, '0'));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, B1Time value)
        {
            // Delegates to the record-number overload with Offset, so the HHmm format is produced
            // in one place for this pair.
            SetValue(field, _innerDbds.Offset , value);
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, string value)
        {
            // Writes to the record at Offset; the string is stored unchanged.
            _innerDbds.SetValue(field, _innerDbds.Offset, value);
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, string value)
        {
            _innerDbds.SetValue(index, _innerDbds.Offset, value);
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, B1Time value)
        {
            // Same HHmm formatting, written to the record at Offset.
            _innerDbds.SetValue(index, _innerDbds.Offset, value.Hour.ToString().PadLeft(2, '0') + value.Minute.ToString().PadLeft(2, '0'));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, int recordNumber, double value)
        {
            // Invariant culture keeps a dot as the decimal separator whatever the client's
            // regional settings, so 1234.5 is stored as "1234.5" and never as "1234,5".
            _innerDbds.SetValue(field, recordNumber, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, int recordNumber, decimal value)
        {
            // The decimal is converted to double first and then written by the double overload, so
            // it is stored with double formatting; 0.1m becomes 0.1 and is written as "0.1".
            SetValue(field, recordNumber, Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, int recordNumber, double value)
        {
            // Same invariant double formatting, addressed by field index.
            _innerDbds.SetValue(index, recordNumber, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, int recordNumber, decimal value)
        {
            // Goes through double like the field-name decimal overload.
            SetValue(index, recordNumber, Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, double value)
        {
            // Writes the invariant double text to the record at Offset.
            _innerDbds.SetValue(field, _innerDbds.Offset, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, decimal value)
        {
            // Converted to double and passed to the Offset-based double overload.
            SetValue(field, Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, double value)
        {
            // Invariant double text written by index to the record at Offset.
            _innerDbds.SetValue(index, _innerDbds.Offset, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, decimal value)
        {
            // Converted to double and passed to the index-based double overload.
            SetValue(index, Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, int recordNumber, int value)
        {
            // Integers are written as plain invariant digits, so -42 is stored as "-42" with no
            // group separators.
            _innerDbds.SetValue(field, recordNumber, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, int recordNumber, int value)
        {
            // Same integer formatting, addressed by field index.
            _innerDbds.SetValue(index, recordNumber, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, int value)
        {
            // Integer text written to the record at Offset.
            _innerDbds.SetValue(field, _innerDbds.Offset, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, int value)
        {
            // Integer text written by index to the record at Offset.
            _innerDbds.SetValue(index, _innerDbds.Offset, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, int recordNumber, bool value)
        {
            // Booleans are stored as "Y" or "N"; GetValueAsBoolean reads "Y" in any case back as
            // true and everything else as false.
            _innerDbds.SetValue(field, recordNumber, value ? "Y" : "N");
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, int recordNumber, bool value)
        {
            // Same Y/N mapping, addressed by field index.
            _innerDbds.SetValue(index, recordNumber, value ? "Y" : "N");
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, bool value)
        {
            // Y/N written to the record at Offset.
            _innerDbds.SetValue(field, _innerDbds.Offset, value ? "Y" : "N");
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, bool value)
        {
            // Y/N written by index to the record at Offset.
            _innerDbds.SetValue(index, _innerDbds.Offset, value ? "Y" : "N");
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, int recordNumber, DateTime value)
        {
            // Dates are stored as eight digits, year then month then day, with no separators. The
            // time of day is dropped, so GetValueAsDateTime returns the date at midnight.
            _innerDbds.SetValue(field, recordNumber, value.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, int recordNumber, DateTime value)
        {
            // Same yyyyMMdd formatting, addressed by field index.
            _innerDbds.SetValue(index, recordNumber, value.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(string field, DateTime value)
        {
            // Date written as yyyyMMdd to the record at Offset.
            _innerDbds.SetValue(field, _innerDbds.Offset, value.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// set values
        /// </summary>
        public void SetValue(int index, DateTime value)
        {
            // Date written as yyyyMMdd by index to the record at Offset.
            _innerDbds.SetValue(index, _innerDbds.Offset, value.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
        }

        #endregion

        public B1DBDatasourceEnumearble Rows
        {
            // A new enumerable wrapper around this data source is created on every access.
            get { return new B1DBDatasourceEnumearble(this); }
        }
        #region get-Values

        /// <summary>
        /// get values
        /// </summary>
        public string GetValueAsString(string field, int recordNumber)
        {
            try
            {
                // The stored value is trimmed before it is returned, so padded values come back
                // without surrounding spaces.
                return _innerDbds.GetValue(field, recordNumber).Trim();
            }
            catch (Exception ex)
            {
                // Any failure from the SDK call is replaced by a plain Exception whose message
                // carries the table, field, record number and the original message text; the
                // original exception object is not attached.
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public string GetValueAsString(int index, int recordNumber)
        {
            try
            {
                // Reads by field index; the trimmed text is returned as in the name-based
                // overload.
                return _innerDbds.GetValue(index, recordNumber).Trim();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public string GetValueAsString(string field)
        {
            try
            {
                // Reads from the record at Offset, and the message on failure reports that Offset
                // as the record number.
                return _innerDbds.GetValue(field, _innerDbds.Offset).Trim();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, _innerDbds.Offset, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public string GetValueAsString(int index)
        {
            try
            {
                // Reads by index from the record at Offset.
                return _innerDbds.GetValue(index, _innerDbds.Offset).Trim();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - index: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, _innerDbds.Offset, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public double GetValueAsDouble(string field, int recordNumber)
        {
            try
            {
                return Convert.ToDouble(_innerDbds.GetValue(field, recordNumber).Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public decimal GetValueAsDecimal(string field, int recordNumber)
        {
            // Parses through GetValueAsDouble and converts the result, so any parse error arrives
            // already wrapped with table and field.
            return Convert.ToDecimal(GetValueAsDouble(field, recordNumber), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// get values
        /// </summary>
        public double GetValueAsDouble(int index, int recordNumber)
        {
            try
            {
                // Same invariant parse by field index; an empty value throws as in the name-based
                // overload.
                return Convert.ToDouble(_innerDbds.GetValue(index, recordNumber).Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - index: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public decimal GetValueAsDecimal(int index, int recordNumber)
        {
            // Decimal via the index-based double getter.
            return Convert.ToDecimal(GetValueAsDouble(index, recordNumber), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// get values
        /// </summary>
        public double GetValueAsDouble(string field)
        {
            try
            {
                // Parses the value at Offset; empty text throws and is wrapped.
                return Convert.ToDouble(_innerDbds.GetValue(field, _innerDbds.Offset).Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, _innerDbds.Offset, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public decimal GetValueAsDecimal(string field)
        {
            // Decimal via the Offset-based double getter.
            return Convert.ToDecimal(GetValueAsDouble(field), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// get values
        /// </summary>
        public double GetValueAsDouble(int index)
        {
            try
            {
                // Parses by index at Offset.
                return Convert.ToDouble(_innerDbds.GetValue(index, _innerDbds.Offset).Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - index: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, _innerDbds.Offset, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public decimal GetValueAsDecimal(int index)
        {
            // Decimal via the index-based Offset double getter.
            return Convert.ToDecimal(GetValueAsDouble(index), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// get values
        /// </summary>
        public int GetValueAsInteger(string field, int recordNumber)
        {
            try
            {
                var value = _innerDbds.GetValue(field, recordNumber).Trim();
                // An empty trimmed value maps to 0, so a blank field and a stored "0" read the
                // same. Non-numeric text, or a decimal such as "1.5", fails Convert.ToInt32 and is
                // wrapped.
                return value != string.Empty ? Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture) : 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public int GetValueAsInteger(int index, int recordNumber)
        {
            try
            {
                var value = _innerDbds.GetValue(index, recordNumber).Trim();
                // Same empty-to-zero rule, addressed by field index.
                return value != string.Empty ? Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture) : 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - index: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public int GetValueAsInteger(string field)
        {
            try
            {
                var value = _innerDbds.GetValue(field, _innerDbds.Offset).Trim();
                // Same empty-to-zero rule at Offset.
                return value != string.Empty ? Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture) : 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, _innerDbds.Offset, ex.Message));
            }
        }
        
        /// <summary>
        /// get values
        /// </summary>
        public int GetValueAsInteger(int index)
        {
            try
            {
                var value = _innerDbds.GetValue(index, _innerDbds.Offset).Trim();
                // Same empty-to-zero rule by index at Offset.
                return value != string.Empty ? Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture) : 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - index: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, _innerDbds.Offset, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public bool GetValueAsBoolean(string field, int recordNumber)
        {
            try
            {
                // Only "Y" after trimming, in any case, gives true. "N", empty and any other text
                // give false, so this getter throws only when the SDK call itself fails.
                return _innerDbds.GetValue(field, recordNumber).Trim().ToUpperInvariant() == "Y";
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public bool GetValueAsBoolean(int index, int recordNumber)
        {
            try
            {
                // Same Y-only rule, addressed by field index.
                return _innerDbds.GetValue(index, recordNumber).Trim().ToUpperInvariant() == "Y";
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public bool GetValueAsBoolean(string field)
        {
            try
            {
                // Same Y-only rule for the record at Offset.
                return _innerDbds.GetValue(field, _innerDbds.Offset).Trim().ToUpperInvariant() == "Y";
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, _innerDbds.Offset, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public bool GetValueAsBoolean(int index)
        {
            try
            {
                // Same Y-only rule by index at Offset.
                return _innerDbds.GetValue(index, _innerDbds.Offset).Trim().ToUpperInvariant() == "Y";
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table{0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, _innerDbds.Offset, ex.Message));
            }
        }
        
        /// <summary>
        /// get values
        /// </summary>
        public DateTime GetValueAsDateTime(string field, int recordNumber)
        {
            try
            {
                var value = _innerDbds.GetValue(field, recordNumber).Trim();
                // An empty value maps to DateTime.MinValue. Any other value must be exactly eight
                // yyyyMMdd digits, so text with separators or a time part fails ParseExact and is
                // wrapped.
                return value != string.Empty ? DateTime.ParseExact(value, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public DateTime GetValueAsDateTime(int index, int recordNumber)
        {
            try
            {
                var value = _innerDbds.GetValue(index, recordNumber).Trim();
                // Same empty-to-MinValue rule, addressed by field index.
                return value != string.Empty ? DateTime.ParseExact(value, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - index: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public DateTime GetValueAsDateTime(string field)
        {
            try
            {
                var value = _innerDbds.GetValue(field, _innerDbds.Offset).Trim();
                // Same date rule for the record at Offset.
                return value != string.Empty ? DateTime.ParseExact(value, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, _innerDbds.Offset, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public DateTime GetValueAsDateTime(int index)
        {
            try
            {
                var value = _innerDbds.GetValue(index, _innerDbds.Offset).Trim();
                // Same date rule by index at Offset.
                return value != string.Empty ? DateTime.ParseExact(value, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - index: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, _innerDbds.Offset, ex.Message));
            }
        }
        
        /// <summary>
        /// get values
        /// </summary>
        public B1Time GetValueAsB1Time(string field, int recordNumber)
        {
            try
            {
                // The trimmed string is handed to the B1Time constructor, which does the parsing;
                // any exception it throws is wrapped here.
                return new B1Time(_innerDbds.GetValue(field, recordNumber).Trim());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public B1Time GetValueAsB1Time(int index, int recordNumber)
        {
            try
            {
                // Same B1Time construction, addressed by field index.
                return new B1Time(_innerDbds.GetValue(index, recordNumber).Trim());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - index: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, recordNumber, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public B1Time GetValueAsB1Time(string field)
        {
            try
            {
                // Builds the B1Time from the record at Offset.
                return new B1Time(_innerDbds.GetValue(field, _innerDbds.Offset).Trim());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - field: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, field, _innerDbds.Offset, ex.Message));
            }
        }

        /// <summary>
        /// get values
        /// </summary>
        public B1Time GetValueAsB1Time(int index)
        {
            try
            {
                // Builds the B1Time by index from the record at Offset.
                return new B1Time(_innerDbds.GetValue(index, _innerDbds.Offset).Trim());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error getting DBDS-Value from table {0} - index: {1} recordNumber: {2} - SBO-Error: {3}", _innerDbds.TableName, index, _innerDbds.Offset, ex.Message));
            }
        }

        #endregion

        /// <summary>
        /// LoadData without conditions
        /// </summary>
        public void Query()
        {
            // A new ConditionsClass is built on each call and nothing is added to it before the
            // query runs.
            _innerDbds.Query(new ConditionsClass());
        }

        public void Query(B1Conditions conditions)
        {
            // Passes on the SDK conditions held by the B1Conditions wrapper, so a null conditions
            // argument throws before the query runs.
            _innerDbds.Query(conditions.InnerConditions);
        }


        public void InsertRecord()
        {
            // Inserting at Size places the new record after all existing ones; with 3 records it
            // goes in at position 3.
            _innerDbds.InsertRecord(_innerDbds.Size);
        }

        public void InsertRecord(int position)
        {
            // The position goes straight to the SDK without a range check here.
            _innerDbds.InsertRecord(position);
        }

        /// <summary>
        /// Removes every value from a record
        /// </summary>
        public void BlankRecord(int position)
        {
            // Field count is read once, then each field is set to an empty string by index. The
            // record stays in place and only its values are blanked.
            for (int i = 0, count = _innerDbds.Fields.Count; i < count; i++)
            {
                _innerDbds.SetValue(i, position, string.Empty);
            }
        }

        /// <summary>
        /// Removes every value from a record
        /// </summary>
        public void BlankRecord()
        {
            for (int i = 0, count = _innerDbds.Fields.Count; i < count; i++)
            {
                // Same blanking, applied to the record at Offset.
                _innerDbds.SetValue(i, _innerDbds.Offset, string.Empty);
            }
        }

        public string[] DebugFieldInformation()
        {
            var fields = InnerDbds.Fields;
            var result = new string[fields.Count];
            for (int i = 0; i < result.Length; i++)
            {
                // One line per field, in index order, as "name | size | type", meant for
                // inspecting the data source's layout.
                result[i] = fields.Item(i).Name + " | " + fields.Item(i).Size + " | " + fields.Item(i).Type;
            }
            return result;
        }

        public Fields Fields
        {
            get { return _innerDbds.Fields; }
        }

        public string TableName
        {
            get { return _innerDbds.TableName; }
        }

        #region B1Object
        public void FillFromObject(IB1Object @object)
        {
            // Writes the object's mapped properties into the record at Offset, so callers position
            // Offset first, as FillFromObjects does.
            var interfaceProperties = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(@object.GetType(), B1PropertyIdentifierType.Field);
            // These are properties whose values are themselves mapped objects; their fields go
            // into the same record as the parent's.
            var subObjects = ObjectGeneratorHelper.GetB1PropertySubObjectMap(@object.GetType());
            SetValues(this, @object, interfaceProperties);
            foreach (var subObject in subObjects)
            {
                // The sub-object is read from the live property. If it is null, GetType on the
                // next line throws NullReferenceException, so sub-object properties must be set
                // before filling.
                var subObjectObject = subObject.PropertyInfo.GetValue(@object, null);
                var subObjectProperties = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObjectObject.GetType(), B1PropertyIdentifierType.Field);
                // Written after the parent's fields, so if a Uid appears in both maps, the
                // sub-object's value is the one that stays.
                SetValues(this, subObjectObject, subObjectProperties);
            }
        }

        private static void SetValues(B1DBDatasource dbds, object @object, List<ObjectGeneratorHelper.PropertyMap> propertyMap)
        {
            // Each mapped property is written by its Uid through the typed SetValue overloads, so
            // their formatting rules apply.
            foreach (var property in propertyMap)
            {
                var propertyIdentifier = property.PropertyIdentifier;
                // DoNotSetIfThisValue acts as a skip marker: when it is non-null and equal to the
                // property value, the field is not written and keeps what the record already
                // holds. A marker of 0 on an integer property valued 0 means no write; a value of
                // 5 writes "5".
                switch (property.ValueType)
                {
                    case B1ValueType.String:
                        // A null string becomes empty before the comparison and the write, so a
                        // null property clears the field unless the marker is the empty string.
                        var valueString = (string)property.PropertyInfo.GetValue(@object, null) ?? string.Empty;
                        if (propertyIdentifier.DoNotSetIfThisValue == null ||
                            valueString != (string) propertyIdentifier.DoNotSetIfThisValue)
                            dbds.SetValue(propertyIdentifier.Uid, valueString);
                        break;
                    case B1ValueType.Integer:
                        // The unboxing casts require the property and the marker to hold exactly
                        // an int; a marker of another type throws InvalidCastException.
                        var valueInteger = (int)property.PropertyInfo.GetValue(@object, null);
                        if (propertyIdentifier.DoNotSetIfThisValue == null ||
                            valueInteger != (int) propertyIdentifier.DoNotSetIfThisValue)
                            dbds.SetValue(propertyIdentifier.Uid, valueInteger);
                        break;
                    case B1ValueType.Enum:
                        // Enums are written as their integer value in text, so a member with value
                        // 2 is stored as "2". The marker is compared in the same text form.
                        var valueEnum = ((int)property.PropertyInfo.GetValue(@object, null)).ToString();
                        if (propertyIdentifier.DoNotSetIfThisValue == null ||
                            valueEnum != ((int) propertyIdentifier.DoNotSetIfThisValue).ToString())
                            dbds.SetValue(propertyIdentifier.Uid, valueEnum);
                        break;
                    case B1ValueType.Double:
                        // The skip test uses exact double equality.
                        var valueDouble = (double)property.PropertyInfo.GetValue(@object, null);
                        if (propertyIdentifier.DoNotSetIfThisValue == null ||
                            valueDouble != (double) propertyIdentifier.DoNotSetIfThisValue)
                            dbds.SetValue(propertyIdentifier.Uid, valueDouble);
                        break;
                    case B1ValueType.Decimal:
                        // Written through the decimal overload, which goes through double.
                        var valueDecimal = (decimal)property.PropertyInfo.GetValue(@object, null);
                        if (propertyIdentifier.DoNotSetIfThisValue == null ||
                            valueDecimal != (decimal) propertyIdentifier.DoNotSetIfThisValue)
                            dbds.SetValue(propertyIdentifier.Uid, valueDecimal);
                        break;
                    case B1ValueType.DateTime:
                        // The comparison includes time of day, although only the date part is
                        // written.
                        var valueDateTime = (DateTime)property.PropertyInfo.GetValue(@object, null);
                        if (propertyIdentifier.DoNotSetIfThisValue == null ||
                            valueDateTime != (DateTime) propertyIdentifier.DoNotSetIfThisValue)
                            dbds.SetValue(propertyIdentifier.Uid, valueDateTime);
                        break;
                    case B1ValueType.B1Time:
                        // Written through the HHmm-formatting overload.
                        var valueB1Time = (B1Time)property.PropertyInfo.GetValue(@object, null);
                        if (propertyIdentifier.DoNotSetIfThisValue == null ||
                            valueB1Time != (B1Time) propertyIdentifier.DoNotSetIfThisValue)
                            dbds.SetValue(propertyIdentifier.Uid, valueB1Time);
                        break;
                    case B1ValueType.Boolean:
                        // Ends up as "Y" or "N" in the record.
                        var valueBool = (bool)property.PropertyInfo.GetValue(@object, null);
                        if (propertyIdentifier.DoNotSetIfThisValue == null ||
                            valueBool != (bool) propertyIdentifier.DoNotSetIfThisValue)
                            dbds.SetValue(propertyIdentifier.Uid, valueBool);
                        break;
                    case B1ValueType.Object:
                        // Compared with object.Equals. Convert.ToString turns a null value into an
                        // empty string, so a null property clears the field when no marker blocks
                        // it.
                        var valueObject = property.PropertyInfo.GetValue(@object, null);
                        if (propertyIdentifier.DoNotSetIfThisValue == null ||
                            !Equals(valueObject, propertyIdentifier.DoNotSetIfThisValue))
                            dbds.SetValue(propertyIdentifier.Uid, Convert.ToString(valueObject));
                        break;
                    default:
                        // A ValueType with no case throws. Adding a new B1ValueType needs a case
                        // here and in both reader switches of ObjectGenerator.
                        throw new ArgumentOutOfRangeException();
                }

            }
        }

        public void FillFromObjects(IEnumerable<IB1Object> b1Objects)
        {
            // count is both the insertion position and the new Offset, so objects land at
            // positions 0, 1, 2 in enumeration order. With three objects, Offset ends at 2.
            var count = 0;
            foreach (var b1Object in b1Objects)
            {
                // The insert comes before moving Offset so that FillFromObject writes into the
                // inserted record. Unmapped fields keep the values that record was created with.
                InsertRecord(count);
                Offset = count;
                FillFromObject(b1Object);
                count++;
            }
        }

        /// <summary>
        /// Builds T objects from records. The new() constraint covers T itself, but each sub-object
        /// property type also needs a public parameterless constructor for
        /// Activator.CreateInstance.
        /// </summary>
        public static class ObjectGenerator<T> where T : new()
        {
            #region OtherDbds
            public static List<T> GetRecords(B1Form eventForm)
            {
                // Finds the data source from T's class attribute through GetDbdsFromObject.
                return GetRecords(GetDbdsFromObject(eventForm));
            }

            public static List<T> GetRecords(B1DBDatasource dbds)
            {
                // A missing data source surfaces as this plain Exception rather than a
                // NullReferenceException further on.
                if (dbds == null) throw new Exception("DbDatasource was not found");

                var result = new List<T>();
                // The property maps are fetched once and reused for every record.
                var interfaceProperties = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(typeof(T), B1PropertyIdentifierType.Field);
                var subObjects = ObjectGeneratorHelper.GetB1PropertySubObjectMap(typeof(T));

                // Moves Offset through every record, so afterwards Offset is left at Size - 1.
                // With Size 0 the loop does not run, the list is empty and Offset is unchanged.
                for (int i = 0; i <= dbds.Size - 1; i++)
                {
                    // Offset must be set before GetValues, because GetValues reads through the
                    // overloads that use Offset.
                    dbds.Offset = i;
                    var o = new T();
                    GetValues(dbds, o, interfaceProperties);
                    foreach (var subObject in subObjects)
                    {
                        // A fresh sub-object is created for each record, replacing whatever T's
                        // constructor put in that property.
                        var subObjectObject = Activator.CreateInstance(subObject.PropertyInfo.PropertyType);
                        // set object
                        subObject.PropertyInfo.SetValue(o, subObjectObject, null);
                        var subObjectproperties = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObjectObject.GetType(), B1PropertyIdentifierType.Field);
                        // fill object
                        GetValues(dbds, subObjectObject, subObjectproperties);
                    }
                    // Records are added in data source order, so list index i matches record i.
                    result.Add(o);
                }
                return result;
            }

            public static T GetCurrentRecord(B1Form eventForm)
            {
                // Same data source lookup as GetRecords, then reads whichever record Offset
                // currently points at.
                return GetCurrentRecord(GetDbdsFromObject(eventForm));
            }

            public static T GetCurrentRecord(B1DBDatasource dbds)
            {
                // T is built before the null check, so T's constructor runs even when dbds is
                // null.
                var o = new T();
                if (dbds == null) throw new Exception("DbDatasource was not found");

                var interfaceProperties = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(typeof(T), B1PropertyIdentifierType.Field);
                var subObjects = ObjectGeneratorHelper.GetB1PropertySubObjectMap(typeof(T));

                // Reads at the current Offset without moving it.
                GetValues(dbds, o, interfaceProperties);
                foreach (var subObject in subObjects)
                {
                    // As in GetRecords, the sub-object is newly created and assigned before it is
                    // filled.
                    var subObjectObject = Activator.CreateInstance(subObject.PropertyInfo.PropertyType);
                    // set object
                    subObject.PropertyInfo.SetValue(o, subObjectObject, null);
                    var subObjectproperties = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObjectObject.GetType(), B1PropertyIdentifierType.Field);
                    // fill object
                    GetValues(dbds, subObjectObject, subObjectproperties);
                }

                return o;
            }

            public static T GetRecord(B1Form eventForm, int dbdsIndex)
            {
                // Same lookup, then reads the given record index.
                return GetRecord(GetDbdsFromObject(eventForm), dbdsIndex);
            }

            public static T GetRecord(B1DBDatasource dbds, int dbdsIndex)
            {
                // T is constructed before the null check here as well.
                var o = new T();
                if (dbds == null) throw new Exception("DbDatasource was not found");

                var interfaceProperties = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(typeof(T), B1PropertyIdentifierType.Field);
                var subObjects = ObjectGeneratorHelper.GetB1PropertySubObjectMap(typeof(T));

                // Reads the given index directly and leaves Offset untouched, unlike GetRecords.
                GetValuesAtSpecificDbdsIndex(dbds, o, interfaceProperties, dbdsIndex);
                foreach (var subObject in subObjects)
                {
                    // Sub-objects are created fresh and filled from the same index.
                    var subObjectObject = Activator.CreateInstance(subObject.PropertyInfo.PropertyType);
                    // set object
                    subObject.PropertyInfo.SetValue(o, subObjectObject, null);
                    var subObjectproperties = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObjectObject.GetType(), B1PropertyIdentifierType.Field);
                    // fill object
                    GetValuesAtSpecificDbdsIndex(dbds, subObjectObject, subObjectproperties, dbdsIndex);
                }

                return o;
            }   
            #endregion

            /// <summary>
            /// Assigns each mapped property from the record at Offset, read by Uid, so the typed
            /// getters' rules apply: an empty integer gives 0, an empty date gives MinValue, and an
            /// empty double throws.
            /// </summary>
            private static void GetValues(B1DBDatasource dbds, object @object, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap)
            {
                foreach (var property in propertyMap)
                {
                    switch (property.ValueType)
                    {
                        case B1ValueType.String:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsString(property.PropertyIdentifier.Uid), null);
                            break;
                        case B1ValueType.Integer:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsInteger(property.PropertyIdentifier.Uid), null);
                            break;
                        case B1ValueType.Enum:
                            // Enum properties are filled from the integer getter, the counterpart
                            // of the integer text written by SetValues.
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsInteger(property.PropertyIdentifier.Uid), null);
                            break;
                        case B1ValueType.Double:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsDouble(property.PropertyIdentifier.Uid), null);
                            break;                        
                        case B1ValueType.Decimal:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsDecimal(property.PropertyIdentifier.Uid), null);
                            break;
						case B1ValueType.DateTime:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsDateTime(property.PropertyIdentifier.Uid), null);
                            break;
						case B1ValueType.B1Time:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsB1Time(property.PropertyIdentifier.Uid), null);
                            break;
                        case B1ValueType.Boolean:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsBoolean(property.PropertyIdentifier.Uid), null);
                            break;
                        case B1ValueType.Object:
                            // Object-typed mappings are filled with the trimmed string, so the
                            // target property must accept a string.
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsString(property.PropertyIdentifier.Uid), null);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            /// <summary>
            /// Same mapping as GetValues, but every read names dbdsIndex explicitly; the two
            /// switches must be kept in step.
            /// </summary>
            private static void GetValuesAtSpecificDbdsIndex(B1DBDatasource dbds, object @object, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap, int dbdsIndex)
            {
                foreach (var property in propertyMap)
                {
                    switch (property.ValueType)
                    {
                        case B1ValueType.String:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsString(property.PropertyIdentifier.Uid, dbdsIndex), null);
                            break;
                        case B1ValueType.Integer:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsInteger(property.PropertyIdentifier.Uid, dbdsIndex), null);
                            break;
                        case B1ValueType.Enum:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsInteger(property.PropertyIdentifier.Uid, dbdsIndex), null);
                            break;
                        case B1ValueType.Double:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsDouble(property.PropertyIdentifier.Uid, dbdsIndex), null);
                            break;
                        case B1ValueType.Decimal:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsDecimal(property.PropertyIdentifier.Uid, dbdsIndex), null);
                            break;
                        case B1ValueType.DateTime:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsDateTime(property.PropertyIdentifier.Uid, dbdsIndex), null);
                            break;
                        case B1ValueType.B1Time:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsB1Time(property.PropertyIdentifier.Uid, dbdsIndex), null);
                            break;
                        case B1ValueType.Boolean:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsBoolean(property.PropertyIdentifier.Uid, dbdsIndex), null);
                            break;
                        case B1ValueType.Object:
                            property.PropertyInfo.SetValue(
                                @object, dbds.GetValueAsString(property.PropertyIdentifier.Uid, dbdsIndex), null);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            private static B1DBDatasource GetDbdsFromObject(B1Form eventForm)
            {
                // A throwaway T is created only to test the interface and read its runtime type,
                // so T's constructor runs on every lookup.
                var obj = new T();

                // The generic constraint only demands new(), so the interface requirement is
                // enforced here at runtime.
                if (!(obj is IB1Object)) throw new Exception("T does not have the correct interface implementation");

                // The class attribute of the Table kind supplies the Uid used as the key into the
                // form's data sources.
                var classInfo = ObjectGeneratorHelper.GetInformationFromClassAttribute(obj.GetType(),
                                                                                        B1ClassIdentifierType.Table);
                // Whatever the form returns for this Uid is handed on; the null checks in the
                // callers handle a null result.
                return eventForm.DBDatasources[classInfo.Uid];
            }
        }
        #endregion
    }
}
