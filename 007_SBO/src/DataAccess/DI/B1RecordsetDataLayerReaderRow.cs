/*
 * Adapts one recordset row to the generic row interface, so each column can be read by name or by
 * index. Every value read delegates to the wrapped B1RecordsetRow or its field objects. Decimal
 * reads are derived from the double value. Column types are reduced to four generic categories.
 */
using System;
using System.Globalization;
using SAPbobsCOM;
using SBO.DI;

namespace SBO.DataAccess.DI
{
    internal class B1RecordsetDataLayerReaderRow : IDataLayerReaderRow
    {
        private readonly B1RecordsetRow _row;

        public B1RecordsetDataLayerReaderRow(B1RecordsetRow row)
        {
            _row = row;
        }

        public object GetValueAsObject(string uid)
        {
            return _row.GetValueAsObject(uid);
        }

        public string GetValueAsString(string uid)
        {
            return _row.GetValueAsString(uid);
        }

        public int GetValueAsInteger(string uid)
        {
            return _row.GetValueAsInteger(uid);
        }

        public double GetValueAsDouble(string uid)
        {
            return _row.GetValueAsDouble(uid);
        }

        /// <summary>
        /// Converts the double read by name to decimal, so the value passes through double first,
        /// just as the index overload does.
        /// </summary>
        public decimal GetValueAsDecimal(string uid)
        {
            // ReSharper disable once SpecifyACultureInStringConversionExplicitly
            return Convert.ToDecimal(GetValueAsDouble(uid), CultureInfo.InvariantCulture);
        }

        public DateTime GetValueAsDateTime(string uid)
        {
            return _row.GetValueAsDateTimeEx(uid);
        }

        public bool GetValueAsBoolean(string uid)
        {
            return _row.GetValueAsBoolean(uid);
        }

        public DataLayerColumnType GetColumnType(string uid)
        {
            // The DI field type decides the result. Numeric maps to Integer, Date to DateTime and
            // Float to Double. Every other field type, such as alphanumeric or memo, is reported
            // as String.
            switch (_row[uid].Type)
            {
                case BoFieldTypes.db_Numeric:
                    return DataLayerColumnType.Integer;
                case BoFieldTypes.db_Date:
                    return DataLayerColumnType.DateTime;
                case BoFieldTypes.db_Float:
                    return DataLayerColumnType.Double;
                default:
                    return DataLayerColumnType.String;
            }
        }

        public string GetValueAsString(int index)
        {
            // Index overloads read through the field object at that position instead of calling
            // the row's named accessors.
            return _row[index].GetValueAsString();
        }

        public int GetValueAsInteger(int index)
        {
            return _row[index].GetValueAsInteger();
        }

        public double GetValueAsDouble(int index)
        {
            return _row[index].GetValueAsDouble();
        }

        public decimal GetValueAsDecimal(int index)
        {
            // ReSharper disable once SpecifyACultureInStringConversionExplicitly
            return Convert.ToDecimal(GetValueAsDouble(index), CultureInfo.InvariantCulture);
        }

        public DateTime GetValueAsDateTime(int index)
        {
            return _row[index].GetValueAsDateTime();
        }

        public bool GetValueAsBoolean(int index)
        {
            return _row[index].GetValueAsBoolean();
        }

        public DataLayerColumnType GetColumnType(int index)
        {
            // Uses the same mapping as the name-based overload, so a column reports the same type
            // whether it is looked up by name or by index.
            switch (_row[index].Type)
            {
                case BoFieldTypes.db_Numeric:
                    return DataLayerColumnType.Integer;
                case BoFieldTypes.db_Date:
                    return DataLayerColumnType.DateTime;
                case BoFieldTypes.db_Float:
                    return DataLayerColumnType.Double;
                default:
                    return DataLayerColumnType.String;
            }
        }

        public string GetColumnName(int index)
        {
            return _row[index].Name;
        }

        public string GetColumnName(string uid)
        {
            return _row[uid].Name;
        }
    }
}
