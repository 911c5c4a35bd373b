// Stand-in for the client's DI API (SAPbobsCOM): CompanyService and the GeneralService of a
// user-defined object, reading and writing the rows of its main and child tables.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    public interface ICompanyService
    {
        GeneralService GetGeneralService(string udoCode);
    }

    public partial class CompanyService : ICompanyService
    {
        private readonly Company _company;

        internal CompanyService(Company company)
        {
            _company = company;
        }

        /// <summary>The company's administration defaults (OADM).</summary>
        public AdminInfo GetAdminInfo()
        {
            var row = _company.Rows("SELECT \"DfltCustPT\", \"DfltVendPT\" FROM \"OADM\"").First();
            // The stub fills only the two payment-term defaults, while the DI API's AdminInfo
            // carries many more company settings.
            return new AdminInfo { DefaultCustomerPaymentTerms = Convert.ToInt32(row["DfltCustPT"]), DefaultVendorPaymentTerms = Convert.ToInt32(row["DfltVendPT"]) };
        }

        public GeneralService GetGeneralService(string udoCode)
        {
            var rows = _company.Rows("SELECT \"Code\", \"TableName\", \"TYPE\", \"CanDelete\", \"CanCancel\", \"CanClose\" FROM \"OUDO\" WHERE \"Code\" = @p0", udoCode);
            if (rows.Count == 0) throw _company.Error(-2028, "User-defined object not found: " + udoCode);
            return new GeneralService(_company, rows[0]);
        }
    }

    /// <summary>Property values by name; the base of GeneralData and GeneralDataParams.</summary>
    public abstract class GeneralValues
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal List<Tuple<string, BoFieldTypes>> Columns;

        public object GetProperty(string name)
        {
            var c = Column(name);
            return Field.FromDb(Values.TryGetValue(c.Item1, out var v) ? v : null, c.Item2);
        }

        public void SetProperty(string name, object value)
        {
            Values[Column(name).Item1] = value;
        }

        private Tuple<string, BoFieldTypes> Column(string name)
        {
            if (Columns == null) return Tuple.Create(name, BoFieldTypes.db_Alpha);
            return Columns.FirstOrDefault(c => string.Equals(c.Item1, name, StringComparison.OrdinalIgnoreCase))
                   ?? throw new System.Runtime.InteropServices.COMException("Invalid field name: " + name, -1);
        }
    }

    public class GeneralDataParams : GeneralValues
    {
    }

    public class GeneralData : GeneralValues
    {
        internal readonly Dictionary<string, GeneralDataCollection> Children = new Dictionary<string, GeneralDataCollection>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The lines of a child table (name without '@').</summary>
        public GeneralDataCollection Child(string name)
        {
            if (!Children.TryGetValue(name.TrimStart('@'), out var c)) throw new System.Runtime.InteropServices.COMException("Invalid child table: " + name, -1);
            return c;
        }
    }

    public class GeneralDataCollection
    {
        internal readonly List<GeneralData> Lines = new List<GeneralData>();
        internal List<Tuple<string, BoFieldTypes>> Columns;

        public int Count => Lines.Count;

        public GeneralData Item(object index) => Lines[Convert.ToInt32(index)];

        public GeneralData Add()
        {
            var line = new GeneralData { Columns = Columns };
            Lines.Add(line);
            return line;
        }

        public void Remove(object index) => Lines.RemoveAt(Convert.ToInt32(index));
    }

    public class GeneralCollectionParams
    {
        internal readonly List<GeneralDataParams> Items = new List<GeneralDataParams>();

        public int Count => Items.Count;

        public GeneralDataParams Item(object index) => Items[Convert.ToInt32(index)];
    }

    public class InvokeParams
    {
        public string Value { get; set; } = string.Empty;
    }

    /// <summary>
    /// The service of one user-defined object. Its methods throw a COMException on failure.
    /// Master data are keyed by Code, documents by DocEntry.
    /// </summary>
    public class GeneralService
    {
        private readonly Company _company;
        private readonly string _code;
        private readonly string _table;
        private readonly bool _document;
        private readonly Dictionary<string, object> _udo;
        private readonly List<string> _children;

        internal GeneralService(Company company, Dictionary<string, object> udo)
        {
            _company = company;
            _udo = udo;
            _code = (string)udo["Code"];
            _table = "@" + udo["TableName"];
            _document = Convert.ToInt32(udo["TYPE"]) == (int)BoUDOObjType.boud_Document;
            _children = company.Rows("SELECT \"TableName\" FROM \"UDO1\" WHERE \"Code\" = @p0 ORDER BY \"SonNum\"", _code).Select(r => (string)r["TableName"]).ToList();
        }

        private string Key => _document ? "DocEntry" : "Code";

        public object GetDataInterface(GeneralServiceDataInterfaces dataInterface)
        {
            switch (dataInterface)
            {
                case GeneralServiceDataInterfaces.gsGeneralData: return NewData();
                case GeneralServiceDataInterfaces.gsGeneralDataParams: return new GeneralDataParams { Columns = _company.Columns(_table) };
                default: return new InvokeParams();
            }
        }

        public GeneralData GetByParams(GeneralDataParams generalDataParams)
        {
            var where = string.Join(" AND ", generalDataParams.Values.Keys.Select((k, i) => Company.Q(k) + " = @p" + i));
            if (where.Length == 0) throw _company.Error(-2028, "No key given");
            var rows = _company.Rows("SELECT * FROM " + Company.Q(_table) + " WHERE " + where + " LIMIT 1", generalDataParams.Values.Values.ToArray());
            if (rows.Count == 0) throw _company.Error(-2028, "No matching records found (" + _code + ")");
            var data = NewData();
            foreach (var kv in rows[0]) data.Values[kv.Key] = kv.Value;
            var key = rows[0][Key];
            foreach (var child in data.Children)
                foreach (var r in _company.Rows("SELECT * FROM " + Company.Q("@" + child.Key) + " WHERE " + Company.Q(Key) + " = @p0 ORDER BY \"LineId\"", key))
                {
                    var line = child.Value.Add();
                    foreach (var kv in r) line.Values[kv.Key] = kv.Value;
                }
            return data;
        }

        public GeneralDataParams Add(GeneralData generalData)
        {
            _company.ClearError();
            var v = generalData.Values;
            if (!_document && (!v.TryGetValue("Code", out var c) || string.IsNullOrEmpty(Convert.ToString(c)))) throw _company.Error(-5002, "Code is missing");
            var entry = _company.NextNumber(_table, "DocEntry");
            v["DocEntry"] = entry;
            if (_document)
            {
                v["DocNum"] = _company.NextNumber(_table, "DocNum");
                v["Status"] = "O";
                v["Creator"] = _company.UserName;
            }
            v["Object"] = _code;
            v["Canceled"] = "N";
            v["UserSign"] = _company.UserSignature;
            v["CreateDate"] = DateTime.Today;
            v["CreateTime"] = DateTime.Now.Hour * 100 + DateTime.Now.Minute;
            v["DataSource"] = "I";
            Write(generalData, true);
            var result = new GeneralDataParams { Columns = _company.Columns(_table) };
            result.Values[Key] = v[Key];
            _company.SetNewObject(Convert.ToString(v[Key]), _code);
            return result;
        }

        public void Update(GeneralData generalData)
        {
            _company.ClearError();
            generalData.Values["UpdateDate"] = DateTime.Today;
            generalData.Values["UpdateTime"] = DateTime.Now.Hour * 100 + DateTime.Now.Minute;
            Write(generalData, false);
        }

        public void Delete(GeneralDataParams generalDataParams)
        {
            Allowed("CanDelete", "delete");
            var key = Load(generalDataParams);
            foreach (var child in _children) _company.Exec("DELETE FROM " + Company.Q("@" + child) + " WHERE " + Company.Q(Key) + " = @p0", key);
            _company.Exec("DELETE FROM " + Company.Q(_table) + " WHERE " + Company.Q(Key) + " = @p0", key);
        }

        public void Cancel(GeneralDataParams generalDataParams)
        {
            Allowed("CanCancel", "cancel");
            _company.Exec("UPDATE " + Company.Q(_table) + " SET \"Canceled\" = 'Y'" + (_document ? ", \"Status\" = 'C'" : string.Empty) + " WHERE " + Company.Q(Key) + " = @p0", Load(generalDataParams));
        }

        public void Close(GeneralDataParams generalDataParams)
        {
            if (!_document) throw _company.Error(-5006, "Only documents can be closed (" + _code + ")");
            Allowed("CanClose", "close");
            _company.Exec("UPDATE " + Company.Q(_table) + " SET \"Status\" = 'C' WHERE \"DocEntry\" = @p0", Load(generalDataParams));
        }

        public GeneralCollectionParams GetList()
        {
            var list = new GeneralCollectionParams();
            var cols = _company.Columns(_table);
            foreach (var r in _company.Rows("SELECT " + (_document ? "\"DocEntry\", \"DocNum\"" : "\"Code\", \"Name\"") + " FROM " + Company.Q(_table) + " ORDER BY 1"))
            {
                var p = new GeneralDataParams { Columns = cols };
                foreach (var kv in r) p.Values[kv.Key] = kv.Value;
                list.Items.Add(p);
            }
            return list;
        }

        /// <summary>A user-defined object here has no implementation of its own to invoke.</summary>
        public InvokeParams InvokeMethod(InvokeParams invokeParams, GeneralData generalData)
        {
            throw _company.Error(-5006, "User-defined object '" + _code + "' has no method implementation");
        }

        private GeneralData NewData()
        {
            var data = new GeneralData { Columns = _company.Columns(_table) };
            foreach (var child in _children)
                data.Children[child] = new GeneralDataCollection { Columns = _company.Columns("@" + child) };
            return data;
        }

        private void Allowed(string flag, string what)
        {
            if (Convert.ToString(_udo[flag]) != "Y") throw _company.Error(-5006, "User-defined object '" + _code + "' cannot " + what);
        }

        /// <summary>The key of the row the parameters name.</summary>
        private object Load(GeneralDataParams p) => GetByParams(p).Values[Key];

        /// <summary>Inserts or updates the header and writes the child lines anew (kept LineIds stay, new lines get the next).</summary>
        private void Write(GeneralData data, bool insert)
        {
            var v = data.Values;
            if (!v.TryGetValue(Key, out var key) || key == null) throw _company.Error(-2028, "No key in the data (" + Key + ")");
            var header = v.Keys.ToList();
            try
            {
                if (insert)
                    _company.Exec("INSERT INTO " + Company.Q(_table) + " (" + string.Join(", ", header.Select(Company.Q)) + ") VALUES ("
                                  + string.Join(", ", header.Select((h, i) => "@p" + i)) + ")", header.Select(h => v[h]).ToArray());
                else if (_company.Exec("UPDATE " + Company.Q(_table) + " SET " + string.Join(", ", header.Select((h, i) => Company.Q(h) + " = @p" + (i + 1)))
                                       + " WHERE " + Company.Q(Key) + " = @p0", new[] { key }.Concat(header.Select(h => v[h])).ToArray()) == 0)
                    throw _company.Error(-2028, "No matching records found (" + _code + ")");
                foreach (var child in data.Children)
                {
                    var table = Company.Q("@" + child.Key);
                    _company.Exec("DELETE FROM " + table + " WHERE " + Company.Q(Key) + " = @p0", key);
                    var next = child.Value.Lines.Select(l => l.Values.TryGetValue("LineId", out var id) && id != null ? Convert.ToInt32(id) : 0).DefaultIfEmpty(0).Max() + 1;
                    var order = 0;
                    foreach (var line in child.Value.Lines)
                    {
                        var lv = new Dictionary<string, object>(line.Values, StringComparer.OrdinalIgnoreCase);
                        lv[Key] = key;
                        if (!lv.TryGetValue("LineId", out var id) || id == null) lv["LineId"] = next++;
                        lv["VisOrder"] = order++;
                        lv["Object"] = _code;
                        var cols = lv.Keys.ToList();
                        _company.Exec("INSERT INTO " + table + " (" + string.Join(", ", cols.Select(Company.Q)) + ") VALUES ("
                                      + string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")", cols.Select(c => lv[c]).ToArray());
                        foreach (var kv in lv) line.Values[kv.Key] = kv.Value;
                    }
                }
            }
            catch (MySqlConnector.MySqlException e)
            {
                throw _company.Error(-e.Number, e.Message);
            }
        }
    }

    /// <summary>The administration defaults the add-on reads.</summary>
    public class AdminInfo
    {
        public int DefaultCustomerPaymentTerms { get; set; }
        public int DefaultVendorPaymentTerms { get; set; }
    }
}
