// Stand-in for the client's UI API (SAPbouiCOM): a form's data tables (typed columns and rows in
// memory, filled by SQL on the company database or from the client's data table XML).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace SAPbouiCOM
{
    public class DataTables : IEnumerable
    {
        private readonly Form _form;
        internal readonly Keyed<DataTable> List = new Keyed<DataTable>(d => d.UniqueID, "DataTable");

        internal DataTables(Form form) { _form = form; }

        public int Count => List.Count;

        public DataTable Add(string UID) => List.Add(new DataTable(_form.Application, UID));

        public DataTable Item(object Index) => List.Get(Index);

        public void Remove(object Index) => List.Remove(List.Get(Index));

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    /// <summary>Rows of typed cells: texts for alphanumeric columns, int, double, DateTime (or "" when empty).</summary>
    public class DataTable
    {
        private readonly Application _application;
        internal readonly List<object[]> Data = new List<object[]>();

        internal DataTable(Application application, string uid)
        {
            _application = application;
            UniqueID = uid;
            Columns = new DataColumns(this);
            Rows = new DataRows(this);
        }

        public string UniqueID { get; }
        public DataColumns Columns { get; }
        public IDataRows Rows { get; }
        public bool IsEmpty => Data.Count == 0;

        public object GetValue(object Column, int rowIndex)
        {
            return Data[Row(rowIndex)][Columns.IndexOf(Column)] ?? string.Empty;
        }

        public void SetValue(object Column, int rowIndex, object Value)
        {
            var column = Columns.IndexOf(Column);
            Data[Row(rowIndex)][column] = Columns.Item(column).Coerce(Value);
        }

        /// <summary>Runs the SQL on the company database; the result's columns and rows replace the table's (a failed query leaves none).</summary>
        public void ExecuteQuery(string Query)
        {
            Clear();
            var result = CompanyDb.Query(_application, Query);
            for (var i = 0; i < result.Names.Count; i++)
                Columns.Add(result.Names[i], result.Types[i], result.Types[i] == BoFieldsType.ft_AlphaNumeric ? 254 : 0);
            foreach (var row in result.Rows)
                Data.Add(row.Select((v, i) => Columns.Item(i).Coerce(v)).ToArray());
        }

        /// <summary>Removes all columns and rows.</summary>
        public void Clear()
        {
            Data.Clear();
            Columns.List.Clear();
        }

        public void CopyFrom(DataTable DataTable)
        {
            LoadSerializedXML(BoDataTableXmlSelect.dxs_All, DataTable.SerializeAsXML(BoDataTableXmlSelect.dxs_All));
        }

        public string SerializeAsXML(BoDataTableXmlSelect XmlSelect)
        {
            var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-16\"?>");
            xml.AppendFormat("<DataTable Uid=\"{0}\">", XmlText.Escape(UniqueID));
            if (XmlSelect == BoDataTableXmlSelect.dxs_All) AppendColumns(xml);
            xml.Append("<Rows>");
            foreach (var row in Data)
            {
                xml.Append("<Row><Cells>");
                for (var i = 0; i < row.Length; i++)
                    xml.AppendFormat("<Cell><ColumnUid>{0}</ColumnUid><Value>{1}</Value></Cell>", XmlText.Escape(Columns.Item(i).Name), XmlText.Escape(Values.Text(row[i])));
                xml.Append("</Cells></Row>");
            }
            return xml.Append("</Rows></DataTable>").ToString();
        }

        /// <summary>Loads rows (and columns, when the XML has them); with columns missing the table keeps its own.</summary>
        public void LoadSerializedXML(BoDataTableXmlSelect XmlSelect, string Xml)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(Xml);
            var columns = doc.SelectSingleNode("/DataTable/Columns");
            if (columns != null && XmlSelect == BoDataTableXmlSelect.dxs_All)
            {
                Clear();
                foreach (XmlElement column in columns.SelectNodes("Column"))
                    Columns.Add(column.GetAttribute("Uid"), (BoFieldsType)Values.Int(column.GetAttribute("Type"), 1), Values.Int(column.GetAttribute("MaxLength")));
            }
            Data.Clear();
            foreach (XmlElement row in doc.SelectNodes("/DataTable/Rows/Row"))
            {
                var cells = Columns.NewRow();
                foreach (XmlElement cell in row.SelectNodes("Cells/Cell"))
                {
                    var column = Columns.IndexOf(cell.SelectSingleNode("ColumnUid")?.InnerText ?? string.Empty);
                    cells[column] = Columns.Item(column).Coerce(cell.SelectSingleNode("Value")?.InnerText ?? string.Empty);
                }
                Data.Add(cells);
            }
        }

        public string GetSchema()
        {
            var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-16\"?>");
            xml.AppendFormat("<DataTable Uid=\"{0}\">", XmlText.Escape(UniqueID));
            AppendColumns(xml);
            return xml.Append("</DataTable>").ToString();
        }

        public string GetAsXML() => SerializeAsXML(BoDataTableXmlSelect.dxs_All);

        public void LoadFromXML(string XmlData) => LoadSerializedXML(BoDataTableXmlSelect.dxs_All, XmlData);

        private void AppendColumns(StringBuilder xml)
        {
            xml.Append("<Columns>");
            foreach (DataColumn column in Columns)
                xml.AppendFormat("<Column Uid=\"{0}\" Type=\"{1}\" MaxLength=\"{2}\"/>", XmlText.Escape(column.Name), (int)column.Type, column.MaxLength);
            xml.Append("</Columns>");
        }

        private int Row(int index)
        {
            if (index < 0 || index >= Data.Count) throw Errors.Com("DataTable - Row index out of range (" + index + ") in " + UniqueID);
            return index;
        }
    }

    public class DataColumns : IEnumerable
    {
        private readonly DataTable _table;
        internal readonly Keyed<DataColumn> List = new Keyed<DataColumn>(c => c.Name, "Column");

        internal DataColumns(DataTable table) { _table = table; }

        public int Count => List.Count;

        public DataColumn Add(string Uid, BoFieldsType ColFieldType, int MaxLength = 0)
        {
            var column = List.Add(new DataColumn(Uid, ColFieldType, MaxLength));
            for (var i = 0; i < _table.Data.Count; i++)
                _table.Data[i] = _table.Data[i].Concat(new[] { column.Coerce(null) }).ToArray();
            return column;
        }

        public DataColumn Item(object Index) => List.Get(Index);

        public void Remove(object Index)
        {
            var at = IndexOf(Index);
            List.Remove(List[at]);
            for (var i = 0; i < _table.Data.Count; i++)
                _table.Data[i] = _table.Data[i].Where((_, c) => c != at).ToArray();
        }

        internal int IndexOf(object index) => List.IndexOf(List.Get(index));

        internal object[] NewRow() => List.Select(c => c.Coerce(null)).ToArray();

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    public class DataColumn
    {
        internal DataColumn(string name, BoFieldsType type, int maxLength)
        {
            Name = name;
            Type = type;
            MaxLength = maxLength;
        }

        public string Name { get; }
        public BoFieldsType Type { get; }
        public int MaxLength { get; }

        /// <summary>The cell value for this column's type; an empty value gives "", 0 or an empty date ("").</summary>
        internal object Coerce(object value)
        {
            var text = Values.Text(value).Trim();
            switch (Type)
            {
                case BoFieldsType.ft_Integer:
                case BoFieldsType.ft_ShortNumber:
                    return text.Length == 0 ? 0 : Convert.ToInt32(decimal.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture));
                case BoFieldsType.ft_Float:
                case BoFieldsType.ft_Sum:
                    return text.Length == 0 ? 0d : double.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture);
                case BoFieldsType.ft_Date:
                    return (object)Values.Date(value) ?? string.Empty;
                default:
                    var s = value is string str ? str : Values.Text(value);
                    return MaxLength > 0 && s.Length > MaxLength && Type == BoFieldsType.ft_AlphaNumeric ? s.Substring(0, MaxLength) : s;
            }
        }
    }

    public interface IDataRows
    {
        int Count { get; }
        int Offset { get; set; }
        void Add(int Count = 1);
        void Remove(int RowIndex);
        void Clear();
    }

    internal class DataRows : IDataRows
    {
        private readonly DataTable _table;
        private int _offset;

        internal DataRows(DataTable table) { _table = table; }

        public int Count => _table.Data.Count;

        public int Offset
        {
            get => _offset;
            set => _offset = value;
        }

        public void Add(int Count = 1)
        {
            for (var i = 0; i < Count; i++) _table.Data.Add(_table.Columns.NewRow());
        }

        /// <summary>
        /// A bad row index here surfaces as the .NET ArgumentOutOfRangeException, not the
        /// COMException that GetValue and SetValue raise through Row() and that the UI API, being
        /// COM, gives for its errors.
        /// </summary>
        public void Remove(int RowIndex) => _table.Data.RemoveAt(RowIndex);

        public void Clear() => _table.Data.Clear();
    }
}
