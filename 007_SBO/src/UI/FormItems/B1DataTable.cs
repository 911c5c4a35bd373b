/*
 * Wraps a SAP Business One UI data table so the rest of the add-on can run SQL against it, read
 * and write cells as typed values, and move lists of objects in and out of it. The getters turn
 * null or empty cells into 0, DateTime.MinValue or false. The setters turn null into an empty
 * string and decimal into double, and booleans are stored and read as "Y"/"N". Objects
 * implementing IB1Object are loaded either cell by cell through SetValue or as one data-only XML
 * document; both paths use a reflection property map from ObjectGeneratorHelper keyed by column
 * Uid. The nested ObjectGenerator<T> reverses this, building one T per row from the same kind of
 * map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Elderix.TSQLToHANA;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using DataColumn = SAPbouiCOM.DataColumn;
using BoDataTableXmlSelect = SAPbouiCOM.BoDataTableXmlSelect;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Instance members act on the single COM table passed to the constructor, which is held in a
    /// readonly field and never replaced; the static members and ObjectGenerator&lt;T&gt; first
    /// look the wrapper up on a form.
    /// </summary>
    public class B1DataTable
    {
        private readonly SAPbouiCOM.DataTable _innerDataTable;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public B1DataTable(SAPbouiCOM.DataTable dataTable)
        {
            // The thread check runs before the table is stored, so a wrapper only exists once the
            // UI-thread check has been passed.
            ControlManager.ThrowExceptionOnWrongThreadUsage(ControlManager.ControlManagerType.Ui);
            _innerDataTable = dataTable;
        }

        public SAPbouiCOM.DataTable InnerDataTable
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _innerDataTable; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Clear()
        {
            _innerDataTable.Clear();
        }

        /// <summary>
        /// Created on first read of Rows and reused afterwards, so every caller sees the same
        /// B1DataRows instance for this wrapper.
        /// </summary>
        private B1DataRows _cachedRows;

        public B1DataRows Rows
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _cachedRows ?? (_cachedRows = new B1DataRows(this));
            }
        }

        public bool IsEmpty
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return InnerDataTable.IsEmpty; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ExecuteQuery(string sql, QueryParsingOptions options = QueryParsingOptions.Default)
        {
            // Starts as the caller's SQL, so if the HANA translation itself throws, the error
            // message still shows the statement that was passed in.
            string query = sql;
            try
            {
                // Translation runs only on a HANA connection and only when the caller has not
                // asked for NoConversion; on other databases the T-SQL goes to the table
                // unchanged.
                if (Addon.IsHanaConnection && options != QueryParsingOptions.NoConversion)
                {
                    query = QueryCacheController.GetHanaFromTsql(sql);
                }

                _innerDataTable.ExecuteQuery(query);
            }
            catch (Exception e)
            {
                // Callers get a plain Exception whose message is the original message followed by
                // the SQL actually attempted, which is the translated text when translation
                // succeeded.
                throw new Exception(string.Format("{0}: SQL: {1}", e.Message, query));
            }
        }

        /// <summary>
        /// Filled by the first read of UniqueId; later reads return this copy without going back to
        /// the COM table.
        /// </summary>
        private string _cachedUniqueId;

        public string UniqueId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _cachedUniqueId ?? (_cachedUniqueId = _innerDataTable.UniqueID); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>The value of the column in the first row (e.g. of the rows chosen in a choose-from-list).</summary>
        public string GetValueAsString(string columnUid)
        {
            return GetValueAsString(columnUid, 0);
        }

        /// <summary>
        /// Column-position counterpart of the Uid overload above; it also reads row 0.
        /// </summary>
        public string GetValueAsString(int columnIndex)
        {
            return GetValueAsString(columnIndex, 0);
        }

        public string GetValueAsString(string columnUid, int rowIndex)
        {
            // The cell goes through ToString, so numbers and dates come back in the text form
            // ToString gives under the current culture, not the invariant form the numeric getters
            // use.
            return _innerDataTable.GetValue(columnUid, rowIndex).ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetValueAsBoolean(string columnUid, int rowIndex)
        {
            // Only "Y" or "y" gives true; "N", an empty cell, or any other text such as "Yes"
            // gives false. This matches the "Y"/"N" written by the bool setters.
            return _innerDataTable.GetValue(columnUid, rowIndex).ToString().ToUpperInvariant() == "Y";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DateTime GetValueAsDateTime(string columnUid, int rowIndex)
        {
            var result = _innerDataTable.GetValue(columnUid, rowIndex);
            // A null or empty cell reads as DateTime.MinValue. Any other value is passed to
            // Convert.ToDateTime without a culture, so text is parsed under the current culture.
            return result == null || string.IsNullOrEmpty(result.ToString()) ? DateTime.MinValue : Convert.ToDateTime(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetValueAsInteger(string columnUid, int rowIndex)
        {
            var result = _innerDataTable.GetValue(columnUid, rowIndex);
            // A null or empty cell reads as 0, so an empty cell cannot be told apart from a stored
            // zero. Convert.ToInt32 rounds a floating value to the nearest even integer, so 2.5
            // gives 2 and 3.5 gives 4.
            return result == null || string.IsNullOrEmpty(result.ToString()) ? 0 : Convert.ToInt32(result, CultureInfo.InvariantCulture);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double GetValueAsDouble(string columnUid, int rowIndex)
        {
            var result = _innerDataTable.GetValue(columnUid, rowIndex);
            // A null or empty cell reads as 0. Text is parsed with the invariant culture, so "1.5"
            // gives 1.5 whatever the user's locale is.
            return result == null || string.IsNullOrEmpty(result.ToString()) ? 0 : Convert.ToDouble(result, CultureInfo.InvariantCulture);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public decimal GetValueAsDecimal(string columnUid, int rowIndex)
        {
            // The value goes through the double getter, so it carries only what a double holds and
            // shares its rule that an empty cell is 0.
            return Convert.ToDecimal(GetValueAsDouble(columnUid, rowIndex), CultureInfo.InvariantCulture);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetValueAsString(int columnIndex, int rowIndex)
        {
            // The position-based getters below repeat the conversions and empty-cell defaults of
            // the Uid-based ones, addressed by column index instead of Uid.
            return _innerDataTable.GetValue(columnIndex, rowIndex).ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GetValueAsBoolean(int columnIndex, int rowIndex)
        {
            return _innerDataTable.GetValue(columnIndex, rowIndex).ToString().ToUpperInvariant() == "Y";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DateTime GetValueAsDateTime(int columnIndex, int rowIndex)
        {
            var result = _innerDataTable.GetValue(columnIndex, rowIndex);

            return result == null || string.IsNullOrEmpty(result.ToString()) ? DateTime.MinValue : Convert.ToDateTime(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetValueAsInteger(int columnIndex, int rowIndex)
        {
            var result = _innerDataTable.GetValue(columnIndex, rowIndex);

            return result == null || string.IsNullOrEmpty(result.ToString()) ? 0 : Convert.ToInt32(result, CultureInfo.InvariantCulture);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double GetValueAsDouble(int columnIndex, int rowIndex)
        {
            var result = _innerDataTable.GetValue(columnIndex, rowIndex);
            return result == null || string.IsNullOrEmpty(result.ToString()) ? 0 : Convert.ToDouble(result, CultureInfo.InvariantCulture);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public decimal GetValueAsDecimal(int columnIndex, int rowIndex)
        {
            return Convert.ToDecimal(GetValueAsDouble(columnIndex, rowIndex), CultureInfo.InvariantCulture);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetValue(string columnUid, int rowIndex, decimal value)
        {
            // Converted to double here and boxed, so the object overload sees a double; its own
            // decimal branch handles decimals that arrive already boxed as object.
            SetValue(columnUid, rowIndex, (object)Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetValue(string columnUid, int rowIndex, int value)
        {
            // The explicit object cast routes to the general overload, which owns the null/decimal
            // handling and the error wrapping.
            SetValue(columnUid, rowIndex, (object)value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetValue(string columnUid, int rowIndex, double value)
        {
            SetValue(columnUid, rowIndex, (object)value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetValue(string columnUid, int rowIndex, object value)
        {
            try
            {
                // Null becomes an empty string, and a decimal becomes a double, so the COM table
                // is never given null or a decimal through this overload.
                if (value == null)
                {
                    value = string.Empty;
                }
                else if (value is decimal)
                {
                    value = Convert.ToDouble(value, CultureInfo.InvariantCulture);    
                }


                _innerDataTable.SetValue(columnUid, rowIndex, value);
            }
            catch (Exception e)
            {
                // The message shows the value after conversion, so a null shows as empty and a
                // decimal shows in double form; the inner exception's type is not kept, only its
                // message.
                throw new Exception(string.Format("Error setting datatable value for column: '{0}' with value: '{1}' ({2})", columnUid, value, e.Message));
            }
            
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetValue(string columnUid, int rowIndex, bool value)
        {
            try
            {
                // Stores "Y" or "N", the same text GetValueAsBoolean tests for, so a bool written
                // here reads back unchanged.
                _innerDataTable.SetValue(columnUid, rowIndex, value ? "Y" : "N");
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Error setting datatable value for column: '{0}' with value: '{1}' ({2})", columnUid, value ? "Y" : "N", e.Message));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetValue(int columnIndex, int rowIndex, object value)
        {
            try
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                else if (value is decimal)
                {
                    value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }

                // Same null and decimal handling as the Uid-based object setter, addressed by
                // column position.
                _innerDataTable.SetValue(columnIndex, rowIndex, value);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Error setting datatable value for index: '{0}' with value: '{1}' ({2})", columnIndex, value, e.Message));
            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetValue(int columnIndex, int rowIndex, bool value)
        {
            try
            {
                // Position-based form of the "Y"/"N" bool write, with its error message naming the
                // column index.
                _innerDataTable.SetValue(columnIndex, rowIndex, value ? "Y" : "N");
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Error setting datatable value for index: '{0}' with value: '{1}' ({2})", columnIndex, value ? "Y" : "N", e.Message));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CopyFrom(SAPbouiCOM.DataTable source)
        {
            _innerDataTable.CopyFrom(source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string SerializeAsXml(BoDataTableXmlSelect dataTableXmlSelect)
        {
            return InnerDataTable.SerializeAsXML(dataTableXmlSelect);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadSerializedXml(BoDataTableXmlSelect dataTableXmlSelect, string xml)
        {
            InnerDataTable.LoadSerializedXML(dataTableXmlSelect, xml);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetSchema()
        {
            return InnerDataTable.GetSchema();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetAsXml()
        {
            return _innerDataTable.GetAsXML();
        }

        /// <summary>
        /// Returns the COM column collection itself, so changes made through it act on the wrapped
        /// table directly.
        /// </summary>
        public DataColumns Columns {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _innerDataTable.Columns; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadFromXml(string xml)
        {
            _innerDataTable.LoadFromXML(xml);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object GetValue(string columnUid, int rowIndex)
        {
            return _innerDataTable.GetValue(columnUid, rowIndex);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object GetValue(int columnIndex, int rowIndex)
        {
            return _innerDataTable.GetValue(columnIndex, rowIndex);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadData(List<B1DataTableRow> data)
        {
            // Builds the XML with this table's cached Uid and loads it with dxs_DataOnly, so only
            // cell values are sent and the table's existing columns must already match the
            // ColumnUid entries.
            LoadSerializedXml(BoDataTableXmlSelect.dxs_DataOnly, ConvertResultToXml(data, UniqueId));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ConvertResultToXml(IEnumerable<B1DataTableRow> result, string dataTableUid)
        {
            var sb = new StringBuilder();
            // AppendFormat is given fixed strings with no placeholders, so each call just appends
            // its text.
            sb.AppendFormat("<?xml version=\"1.0\" encoding=\"utf-16\" ?>");
            sb.AppendFormat("<DataTable Uid=\"{0}\">", dataTableUid);
            sb.AppendFormat("<Rows>");
            foreach (var row in result)
            {
                sb.AppendFormat("<Row>");
                sb.AppendFormat("<Cells>");
                // Each cell becomes a ColumnUid/Value pair; a row lists only the columns it holds,
                // in the order they are held.
                foreach (var column in row.Columns)
                {
                    sb.AppendFormat("<Cell>");
                    sb.AppendFormat("<ColumnUid>{0}</ColumnUid>", column.Uid);
                    string resultData;

                    switch (column.Type)
                    {
                        case B1DataTableColumn.B1ColumnValueType.String:
                            resultData = column.ValueAsString;
                            break;
                        case B1DataTableColumn.B1ColumnValueType.Integer:
                            resultData = column.ValueAsInteger.ToString(CultureInfo.InvariantCulture);
                            break;
                        case B1DataTableColumn.B1ColumnValueType.Double:
                            resultData = column.ValueAsDouble.ToString(CultureInfo.InvariantCulture);
                            break;
                        case B1DataTableColumn.B1ColumnValueType.Decimal:
                            resultData = column.ValueAsDecimal.ToString(CultureInfo.InvariantCulture);
                            break;
                        case B1DataTableColumn.B1ColumnValueType.Bool:
                            resultData = column.ValueAsBoolean ? "Y" : "N";
                            break;
                        case B1DataTableColumn.B1ColumnValueType.Date:
                            // Dates are written as eight digits, year then month then day, with no
                            // separators and no time part, so any time of day is dropped.
                            resultData = column.ValueAsDate.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                            break;
                        default:
                            // A column type outside the handled set aborts the whole document, so
                            // no row of the batch reaches the table.
                            throw new ArgumentOutOfRangeException();
                    }

                    // Only the cell value is escaped; the ColumnUid and the table Uid are written
                    // as they are.
                    sb.AppendFormat("<Value>{0}</Value>", TransformIllegalXmlChars(resultData));

                    sb.AppendFormat("</Cell>");
                }

                sb.AppendFormat("</Cells>");
                sb.AppendFormat("</Row>");
            }
            sb.AppendFormat("</Rows>");
            sb.AppendFormat("</DataTable>");
            return sb.ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string TransformIllegalXmlChars(string data)
        {
            // Markup characters are first replaced by a "$AND$" placeholder, so the later "&" step
            // does not escape the entities just produced. Only then does the placeholder become
            // "&". Example: "a<b&c" becomes "a$AND$lt;b&c", then "a$AND$lt;b$AND$amp;c", then
            // "a&lt;b&amp;c". Swapping the "&" step ahead of the others would not double-escape,
            // but removing the placeholder step would.
            return data.Replace("<", "$AND$lt;")
                       .Replace(">", "$AND$gt;")
                       .Replace("'", "$AND$apos;")
                       .Replace("\"", "$AND$quot;")
                       .Replace("&", "$AND$amp;")
                       .Replace("$AND$", "&");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static B1DataTable GetDataTableFromObject(B1Form eventForm, Type type)
        {
            // The type must implement IB1Object before its class attribute is read; any other type
            // fails here with an exception.
            if (!typeof(IB1Object).IsAssignableFrom(type))
            {
                throw new Exception("T does not have the correct interface implementation");
            }

            // The data-table Uid comes from the type's class-level attribute and is used as the
            // key into the form's DataTables.
            var objDtInfo = ObjectGeneratorHelper.GetInformationFromClassAttribute(type, B1ClassIdentifierType.Data);
            return eventForm.DataTables[objDtInfo.Uid];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void LoadData(B1Form eventForm, IEnumerable<IB1Object> objects, bool clearBeforeAddingRecords, B1DataTableLoadMethod loadMethod)
        {
            // The first item's runtime type decides which form table is used; an empty sequence
            // does nothing at all, not even the clear.
            var firstOrDefault = objects.FirstOrDefault();
            if (firstOrDefault != null)
            {
                // The sequence is enumerated here and again by the instance LoadData and its
                // helpers, so it should yield the same items each time.
                GetDataTableFromObject(eventForm, firstOrDefault.GetType()).LoadData(objects, clearBeforeAddingRecords, loadMethod);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadData(IEnumerable<IB1Object> objects, bool clearBeforeAddingRecords, B1DataTableLoadMethod loadMethod)
        {
            // The clear happens before the emptiness check, so passing no objects with this flag
            // set still empties the table.
            if (clearBeforeAddingRecords)
            {
                Rows.Clear();
            }

            var firstOrDefault = objects.FirstOrDefault();
            if (firstOrDefault != null)
            {
                // The property map is built from the first object's type and then applied to every
                // object, so all items are expected to share that type's mapped properties.
                var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(firstOrDefault.GetType(), B1PropertyIdentifierType.DataColumn);
                switch (loadMethod)
                {
                    case B1DataTableLoadMethod.Code:
                        LoadDataViaCode(objects, propertyMap);
                        break;
                    case B1DataTableLoadMethod.Xml:
                        LoadDataViaXml(objects, propertyMap);
                        break;
                    default:
                        // Only Code and Xml are handled; any other value throws after the optional
                        // clear has already run.
                        throw new ArgumentOutOfRangeException("loadMethod");
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadDataViaXml(IEnumerable<IB1Object> objects, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap)
        {
            var result = new List<B1DataTableRow>();
            foreach (var obj in objects)
            {
                var columns = new List<B1DataTableColumn>();
                foreach (var map in propertyMap)
                {
                    B1DataTableColumn column;
                    // Each mapped property is read through reflection on the current object, one
                    // map entry per data-table column.
                    var value = map.PropertyInfo.GetValue(obj, null);
                    // A null property produces no cell, so that column is left out of this row's
                    // XML rather than written as empty.
                    if (value != null)
                    {
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                column = new B1DataTableColumn(map.PropertyIdentifier.Uid, (string)value);
                                break;
                            case B1ValueType.Integer:
                                column = new B1DataTableColumn(map.PropertyIdentifier.Uid, (int)value);
                                break;
                            case B1ValueType.Enum:
                                // Enum values are unboxed straight to int, which holds for enums
                                // whose underlying type is int.
                                column = new B1DataTableColumn(map.PropertyIdentifier.Uid, (int)value);
                                break;
                            case B1ValueType.Double:
                                column = new B1DataTableColumn(map.PropertyIdentifier.Uid, (double)value);
                                break;
                            case B1ValueType.Decimal:
                                column = new B1DataTableColumn(map.PropertyIdentifier.Uid, (decimal)value);
                                break;
                            case B1ValueType.DateTime:
                                column = new B1DataTableColumn(map.PropertyIdentifier.Uid, (DateTime)value);
                                break;
                            case B1ValueType.B1Time:
                                // A B1Time property stops the whole load with an exception before
                                // any XML is built.
                                throw new Exception("Could not convert B1DataTableColumn to B1Time as the underlying structure does not support the value type");
                            case B1ValueType.Boolean:
                                column = new B1DataTableColumn(map.PropertyIdentifier.Uid, (bool)value);
                                break;
                            case B1ValueType.Object:
                                // Object-typed properties must hold a string here, or the cast
                                // throws.
                                column = new B1DataTableColumn(map.PropertyIdentifier.Uid, (string)value);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        columns.Add(column);
                    }
                }
                // A row is added even when every property was null, in which case it carries no
                // cells.
                result.Add(new B1DataTableRow(columns));
            }


            LoadData(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadDataViaCode(IEnumerable<IB1Object> objects, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap)
        {
            // New values start right after the existing rows: with 3 rows already present and 2
            // objects, Rows.Add(2) is called once and the values go to rows 3 and 4.
            var addIndex = Rows.Count;
            Rows.Add(objects.Count());
            foreach (var obj in objects)
            {
                foreach (var map in propertyMap)
                {
                    var value = map.PropertyInfo.GetValue(obj, null);
                    if (value != null)
                    {
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                SetValue(map.PropertyIdentifier.Uid, addIndex, (string)value);
                                break;
                            case B1ValueType.Integer:
                                SetValue(map.PropertyIdentifier.Uid, addIndex, (int)value);
                                break;
                            case B1ValueType.Enum:
                                SetValue(map.PropertyIdentifier.Uid, addIndex, (int)value);
                                break;
                            case B1ValueType.Double:
                                SetValue(map.PropertyIdentifier.Uid, addIndex, (double)value);
                                break;
                            case B1ValueType.Decimal:
                                SetValue(map.PropertyIdentifier.Uid, addIndex, (decimal)value);
                                break;
                            case B1ValueType.DateTime:
                                // There is no DateTime overload of SetValue, so this call and the
                                // string case above go through the object overload.
                                SetValue(map.PropertyIdentifier.Uid, addIndex, (DateTime)value);
                                break;
                            case B1ValueType.B1Time:
                                throw new Exception("Could not convert B1DataTableColumn to B1Time as the underlying structure does not support the value type");
                            case B1ValueType.Boolean:
                                SetValue(map.PropertyIdentifier.Uid, addIndex, (bool)value);
                                break;
                            case B1ValueType.Object:
                                // The raw value goes to the object overload unchanged; only null
                                // and decimal are converted there.
                                SetValue(map.PropertyIdentifier.Uid, addIndex, value);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }

                // Advances once per object, even when all of its properties were null, so each
                // object keeps its own added row.
                addIndex++;
            }
        }

        /// <summary>
        /// Reverses the load: each table row becomes a new T whose properties tagged as data
        /// columns are filled from the cells with the matching Uid.
        /// </summary>
        public static class ObjectGenerator<T> where T : new()
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static List<T> GetRecords(B1Form eventForm)
            {
                // The table is found from T's class attribute, so T must implement IB1Object or
                // the lookup throws.
                var dt = GetDataTableFromObject(eventForm, typeof(T));

                return GetRecords(dt);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static List<T> GetRecords(B1DataTable dt)
            {
                // A null table is reported as not found instead of failing later on dt.Rows.
                if (dt == null)
                {
                    throw new Exception("B1DataTable was not found");
                }

                var result = new List<T>();
                var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(typeof(T), B1PropertyIdentifierType.DataColumn);

                // The row count is read once before the loop, so one T is built for each row
                // present at that moment.
                for (int i = 0, c = dt.Rows.Count; i < c; i++)
                {
                    // new T() runs for each row, so each record gets its own instance.
                    var item = new T();
                    GetValues(dt, i, item, propertyMap);
                    result.Add(item);
                }

                return result;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static T GetRecord(B1Form eventForm, int index)
            {
                var dt = GetDataTableFromObject(eventForm, typeof(T));

                return GetRecord(dt, index);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static T GetRecord(B1DataTable dt, int index)
            {
                if (dt == null)
                {
                    throw new Exception("B1DataTable was not found");
                }

                var result = new T();

                var propertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(typeof(T), B1PropertyIdentifierType.DataColumn);
                // No bounds check is done on index; it is passed straight to the typed getters.
                GetValues(dt, index, result, propertyMap);

                return result;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private static void GetValues(B1DataTable dt, int index, T @object, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap)
            {
                // Empty cells fill properties with the getters' defaults: 0, false or
                // DateTime.MinValue, and "" for string columns.
                foreach (var map in propertyMap)
                {
                    switch (map.ValueType)
                    {
                        case B1ValueType.String:
                            map.PropertyInfo.SetValue(@object, dt.GetValueAsString(map.PropertyIdentifier.Uid, index), null);
                            break;
                        case B1ValueType.Integer:
                            map.PropertyInfo.SetValue(@object, dt.GetValueAsInteger(map.PropertyIdentifier.Uid, index), null);
                            break;
                        case B1ValueType.Enum:
                            // The Enum case reads the cell as an integer, using the same getter
                            // and rounding as Integer columns.
                            map.PropertyInfo.SetValue(@object, dt.GetValueAsInteger(map.PropertyIdentifier.Uid, index), null);
                            break;
                        case B1ValueType.Double:
                            map.PropertyInfo.SetValue(@object, dt.GetValueAsDouble(map.PropertyIdentifier.Uid, index), null);
                            break;
                        case B1ValueType.Decimal:
                            // Decimal properties are filled through the double getter, so they get
                            // back only what a double holds.
                            map.PropertyInfo.SetValue(@object, dt.GetValueAsDecimal(map.PropertyIdentifier.Uid, index), null);
                            break;
                        case B1ValueType.DateTime:
                            map.PropertyInfo.SetValue(@object, dt.GetValueAsDateTime(map.PropertyIdentifier.Uid, index), null);
                            break;
                        case B1ValueType.B1Time:
                            // A B1Time property stops the read with an exception, matching both
                            // load paths.
                            throw new Exception("Could not convert B1DataTableColumn to B1Time as the underlying structure does not support the value type");
                        case B1ValueType.Boolean:
                            map.PropertyInfo.SetValue(@object, dt.GetValueAsBoolean(map.PropertyIdentifier.Uid, index), null);
                            break;
                        case B1ValueType.Object:
                            // Object-typed properties are filled with the cell's string form, the
                            // same as String properties.
                            map.PropertyInfo.SetValue(@object, dt.GetValueAsString(map.PropertyIdentifier.Uid, index), null);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }
    }
}
