using System;
using System.Collections.Generic;
using System.Globalization;
using SAPbobsCOM;

namespace SBO.DI
{
    /// <summary>
    /// A master data UDO entry, found by its Code.
    /// </summary>
    public class B1UserObjectMasterData : B1UserObject
    {
        public B1UserObjectMasterData(string uid) : base(uid)
        {
        }

        public void GetByKey(string code)
        {
            GetByKey("Code", code);
        }
    }

    /// <summary>
    /// A document UDO entry, found by its DocEntry.
    /// </summary>
    public class B1UserObjectDocument : B1UserObject
    {
        public B1UserObjectDocument(string uid) : base(uid)
        {
        }

        public void GetByKey(int docEntry)
        {
            GetByKey("DocEntry", docEntry.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// The header or one line of a UDO entry: its fields by name and its child tables.
    /// </summary>
    public class B1UserObjectLine
    {
        public GeneralData InnerGeneralData { get; private set; }

        public B1UserObjectLine(GeneralData generalData)
        {
            InnerGeneralData = generalData;
        }

        public B1UserObjectField this[string fieldUid] => new B1UserObjectField(InnerGeneralData, fieldUid);
    }

    /// <summary>
    /// One field of a UDO entry or line, read and written as the type the caller asks for.
    /// Empty values read as 0 or DateTime.MinValue.
    /// </summary>
    public class B1UserObjectField
    {
        private readonly GeneralData _generalData;
        private readonly string _fieldUid;

        public B1UserObjectField(GeneralData generalData, string fieldUid)
        {
            _generalData = generalData;
            _fieldUid = fieldUid;
        }

        public object Value
        {
            get { return _generalData.GetProperty(_fieldUid); }
            set { _generalData.SetProperty(_fieldUid, value); }
        }

        public string ValueAsString
        {
            get { return Convert.ToString(Value, CultureInfo.InvariantCulture); }
            set { Value = value; }
        }

        public int ValueAsInteger
        {
            get { return string.IsNullOrEmpty(ValueAsString) ? 0 : Convert.ToInt32(Value, CultureInfo.InvariantCulture); }
            set { Value = value; }
        }

        public double ValueAsDouble
        {
            get { return string.IsNullOrEmpty(ValueAsString) ? 0 : Convert.ToDouble(Value, CultureInfo.InvariantCulture); }
            set { Value = value; }
        }

        public decimal ValueAsDecimal
        {
            get { return string.IsNullOrEmpty(ValueAsString) ? 0 : Convert.ToDecimal(Value, CultureInfo.InvariantCulture); }
            set { Value = value; }
        }

        public DateTime ValueAsDateTime
        {
            get { return string.IsNullOrEmpty(ValueAsString) ? DateTime.MinValue : Convert.ToDateTime(Value, CultureInfo.InvariantCulture); }
            set { Value = value; }
        }
    }

    /// <summary>
    /// The child tables of a UDO entry, by table name.
    /// </summary>
    public class B1UserObjectChildCollection
    {
        private readonly B1UserObjectLine _header;

        public B1UserObjectChildCollection(B1UserObjectLine header)
        {
            _header = header;
        }

        public B1UserObjectChild this[string tableName] => new B1UserObjectChild(_header.InnerGeneralData.Child(tableName));
    }

    /// <summary>
    /// One child table of a UDO entry.
    /// </summary>
    public class B1UserObjectChild
    {
        public B1UserObjectLines Lines { get; private set; }

        public B1UserObjectChild(GeneralDataCollection lines)
        {
            Lines = new B1UserObjectLines(lines);
        }
    }

    /// <summary>
    /// The lines of a child table: counted, read by position, added and removed.
    /// </summary>
    public class B1UserObjectLines
    {
        private readonly GeneralDataCollection _lines;

        public B1UserObjectLines(GeneralDataCollection lines)
        {
            _lines = lines;
        }

        public int Count => _lines.Count;

        public B1UserObjectLine this[int index] => new B1UserObjectLine(_lines.Item(index));

        public B1UserObjectLine Add()
        {
            return new B1UserObjectLine(_lines.Add());
        }

        public void Remove(int index)
        {
            _lines.Remove(index);
        }
    }

    /// <summary>
    /// The keys of every entry of a UDO, as the service lists them.
    /// </summary>
    public class B1UserObjectCollection : List<GeneralDataParams>
    {
        public B1UserObjectCollection(GeneralCollectionParams list)
        {
            for (var i = 0; i < list.Count; i++)
            {
                Add(list.Item(i));
            }
        }
    }
}
