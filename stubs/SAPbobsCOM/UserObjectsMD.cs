// Stand-in for the client's DI API (SAPbobsCOM): UserObjectsMD, the user-defined object
// (UDO) metadata with its child tables and find columns, kept in OUDO, UDO1 and UDO2.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    public class UserObjectMD_ChildTables
    {
        internal class Line
        {
            internal string TableName = string.Empty;
            internal string LogTableName = string.Empty;
            internal string ObjectName = string.Empty;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.TableName));

        public string TableName
        {
            get { return Lines.Current.TableName; }
            set { Lines.Current.TableName = value ?? string.Empty; }
        }

        public string LogTableName
        {
            get { return Lines.Current.LogTableName; }
            set { Lines.Current.LogTableName = value ?? string.Empty; }
        }

        public string ObjectName
        {
            get { return Lines.Current.ObjectName; }
            set { Lines.Current.ObjectName = value ?? string.Empty; }
        }

        public int Count => Lines.Count;
        public void Add() => Lines.Add();
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
    }

    public class UserObjectMD_FindColumns
    {
        internal class Line
        {
            internal string ColumnAlias = string.Empty;
            internal string ColumnDescription = string.Empty;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.ColumnAlias));

        public string ColumnAlias
        {
            get { return Lines.Current.ColumnAlias; }
            set { Lines.Current.ColumnAlias = value ?? string.Empty; }
        }

        public string ColumnDescription
        {
            get { return Lines.Current.ColumnDescription; }
            set { Lines.Current.ColumnDescription = value ?? string.Empty; }
        }

        public int Count => Lines.Count;
        public void Add() => Lines.Add();
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
    }

    public class UserObjectsMD
    {
        private readonly Company _company;
        private bool _loaded;

        internal UserObjectsMD(Company company)
        {
            _company = company;
        }

        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        /// <summary>The main table, without its '@'.</summary>
        public string TableName { get; set; } = string.Empty;
        public BoUDOObjType ObjectType { get; set; } = BoUDOObjType.boud_MasterData;
        public BoYesNoEnum CanCancel { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum CanClose { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum CanDelete { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum CanFind { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum CanLog { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum CanYearTransfer { get; set; } = BoYesNoEnum.tNO;
        public BoYesNoEnum ManageSeries { get; set; } = BoYesNoEnum.tNO;
        public string LogTableName { get; set; } = string.Empty;
        public UserObjectMD_ChildTables ChildTables { get; } = new UserObjectMD_ChildTables();
        public UserObjectMD_FindColumns FindColumns { get; } = new UserObjectMD_FindColumns();

        public bool GetByKey(string code)
        {
            var rows = _company.Rows("SELECT * FROM \"OUDO\" WHERE \"Code\" = @p0", code);
            if (rows.Count == 0) return false;
            var r = rows[0];
            Code = (string)r["Code"];
            Name = Convert.ToString(r["Name"]);
            TableName = Convert.ToString(r["TableName"]);
            ObjectType = (BoUDOObjType)Convert.ToInt32(r["TYPE"]);
            CanCancel = Company.YN(r["CanCancel"]);
            CanClose = Company.YN(r["CanClose"]);
            CanDelete = Company.YN(r["CanDelete"]);
            CanFind = Company.YN(r["CanFind"]);
            CanLog = Company.YN(r["CanLog"]);
            CanYearTransfer = Company.YN(r["CanYrTrnsf"]);
            ManageSeries = Company.YN(r["MngSeries"]);
            LogTableName = Convert.ToString(r["LogTable"]);
            ChildTables.Lines.Load(_company.Rows("SELECT * FROM \"UDO1\" WHERE \"Code\" = @p0 ORDER BY \"SonNum\"", Code).Select(x => new UserObjectMD_ChildTables.Line
            {
                TableName = Convert.ToString(x["TableName"]), LogTableName = Convert.ToString(x["LogName"]), ObjectName = Convert.ToString(x["ObjectName"])
            }));
            FindColumns.Lines.Load(_company.Rows("SELECT * FROM \"UDO2\" WHERE \"Code\" = @p0 ORDER BY \"ColumnNum\"", Code).Select(x => new UserObjectMD_FindColumns.Line
            {
                ColumnAlias = Convert.ToString(x["ColAlias"]), ColumnDescription = Convert.ToString(x["ColumnDesc"])
            }));
            _loaded = true;
            return true;
        }

        public int Add()
        {
            _company.ClearError();
            if (string.IsNullOrEmpty(Code) || Code.Length > 50 || string.IsNullOrEmpty(Name))
                return _company.Fail(-1029, "A user-defined object needs a code (50 characters at most) and a name");
            if (_company.Scalar("SELECT 1 FROM \"OUDO\" WHERE \"Code\" = @p0", Code) != null)
                return _company.Fail(-2035, "User-defined object '" + Code + "' already exists");
            var main = ObjectType == BoUDOObjType.boud_Document ? BoUTBTableType.bott_Document : BoUTBTableType.bott_MasterData;
            var lines = ObjectType == BoUDOObjType.boud_Document ? BoUTBTableType.bott_DocumentLines : BoUTBTableType.bott_MasterDataLines;
            if (TableTypeOf(TableName) != main)
                return _company.Fail(-5002, "Table '" + TableName + "' is not a " + main + " table");
            var child = ChildTables.Lines.Filled.FirstOrDefault(x => TableTypeOf(x.TableName) != lines);
            if (child != null)
                return _company.Fail(-5002, "Child table '" + child.TableName + "' is not a " + lines + " table");
            try
            {
                _company.Exec("INSERT INTO \"OUDO\" (\"Code\", \"TYPE\") VALUES (@p0, @p1)", Code, (int)ObjectType);
                Save();
                _company.SetNewObject(Code, "206");
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        public int Update()
        {
            _company.ClearError();
            if (!_loaded) return _company.Fail(-2028, "No user-defined object loaded");
            try
            {
                Save();
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        public int Remove()
        {
            _company.ClearError();
            if (!_loaded) return _company.Fail(-2028, "No user-defined object loaded");
            try
            {
                _company.Exec("DELETE FROM \"UDO2\" WHERE \"Code\" = @p0", Code);
                _company.Exec("DELETE FROM \"UDO1\" WHERE \"Code\" = @p0", Code);
                _company.Exec("DELETE FROM \"OUDO\" WHERE \"Code\" = @p0", Code);
                _loaded = false;
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        private BoUTBTableType? TableTypeOf(string table)
        {
            var t = _company.Scalar("SELECT \"ObjectType\" FROM \"OUTB\" WHERE \"TableName\" = @p0", (table ?? string.Empty).TrimStart('@'));
            return t == null ? (BoUTBTableType?)null : (BoUTBTableType)Convert.ToInt32(t);
        }

        /// <summary>Writes the header settings and replaces the child table and find column rows.</summary>
        private void Save()
        {
            _company.Exec("UPDATE \"OUDO\" SET \"Name\" = @p1, \"TableName\" = @p2, \"LogTable\" = @p3, \"MngSeries\" = @p4, \"CanDelete\" = @p5, \"CanClose\" = @p6, "
                          + "\"CanCancel\" = @p7, \"CanFind\" = @p8, \"CanYrTrnsf\" = @p9, \"CanLog\" = @p10 WHERE \"Code\" = @p0",
                Code, Name, TableName.TrimStart('@'), string.IsNullOrEmpty(LogTableName) ? null : LogTableName, Company.YN(ManageSeries), Company.YN(CanDelete),
                Company.YN(CanClose), Company.YN(CanCancel), Company.YN(CanFind), Company.YN(CanYearTransfer), Company.YN(CanLog));
            _company.Exec("DELETE FROM \"UDO1\" WHERE \"Code\" = @p0", Code);
            var son = 0;
            foreach (var c in ChildTables.Lines.Filled)
                _company.Exec("INSERT INTO \"UDO1\" (\"Code\", \"SonNum\", \"TableName\", \"LogName\", \"ObjectName\") VALUES (@p0, @p1, @p2, @p3, @p4)",
                    Code, son++, c.TableName.TrimStart('@'), c.LogTableName, string.IsNullOrEmpty(c.ObjectName) ? c.TableName.TrimStart('@') : c.ObjectName);
            _company.Exec("DELETE FROM \"UDO2\" WHERE \"Code\" = @p0", Code);
            var col = 0;
            foreach (var f in FindColumns.Lines.Filled)
                _company.Exec("INSERT INTO \"UDO2\" (\"Code\", \"ColumnNum\", \"ColAlias\", \"ColumnDesc\") VALUES (@p0, @p1, @p2, @p3)", Code, col++, f.ColumnAlias, f.ColumnDescription);
            var tables = new List<string> { TableName.TrimStart('@') }.Concat(ChildTables.Lines.Filled.Select(x => x.TableName.TrimStart('@'))).ToArray();
            foreach (var t in tables)
                _company.Exec("UPDATE \"OUTB\" SET \"UsedInObj\" = 'Y' WHERE \"TableName\" = @p0", t);
            _loaded = true;
        }
    }
}
