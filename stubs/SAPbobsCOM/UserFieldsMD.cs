// Stand-in for the client's DI API (SAPbobsCOM): UserFieldsMD, the user-defined field
// metadata, and its ValidValuesMD. Add adds the real column U_<Name> to the table (a system
// table such as OUSR, or a user table @NAME) and its rows in CUFD and UFD1.
using System;
using System.Globalization;
using System.Linq;

namespace SAPbobsCOM
{
    public class ValidValuesMD
    {
        internal class Line
        {
            internal string Value = string.Empty;
            internal string Description = string.Empty;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.Value));

        public string Value
        {
            get { return Lines.Current.Value; }
            set { Lines.Current.Value = value ?? string.Empty; }
        }

        public string Description
        {
            get { return Lines.Current.Description; }
            set { Lines.Current.Description = value ?? string.Empty; }
        }

        public int Count => Lines.Count;
        public void Add() => Lines.Add();
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
        public void Delete() => Lines.Delete();
    }

    public class UserFieldsMD
    {
        private readonly Company _company;
        private string _loadedTable;

        internal UserFieldsMD(Company company)
        {
            _company = company;
        }

        /// <summary>A system table (e.g. OCRD) or a user table, with or without its '@'.</summary>
        public string TableName { get; set; } = string.Empty;
        /// <summary>The field name without the "U_" of its column.</summary>
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public BoFieldTypes Type { get; set; } = BoFieldTypes.db_Alpha;
        public BoFldSubTypes SubType { get; set; } = BoFldSubTypes.st_None;
        public int Size { get; set; }
        public int EditSize { get; set; }
        public string DefaultValue { get; set; } = string.Empty;
        public BoYesNoEnum Mandatory { get; set; } = BoYesNoEnum.tNO;
        public string LinkedTable { get; set; } = string.Empty;
        public string LinkedUDO { get; set; } = string.Empty;
        public int FieldID { get; private set; } = -1;
        public ValidValuesMD ValidValues { get; } = new ValidValuesMD();

        public bool GetByKey(string tableName, int fieldID)
        {
            var table = _company.TableId(tableName);
            var rows = _company.Rows("SELECT * FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1", table, fieldID);
            if (rows.Count == 0) return false;
            var r = rows[0];
            _loadedTable = table;
            TableName = table;
            FieldID = fieldID;
            Name = Convert.ToString(r["AliasID"]);
            Description = Convert.ToString(r["Descr"]);
            Type = (BoFieldTypes)Convert.ToString(r["TypeID"])[0];
            var edit = Convert.ToString(r["EditType"]);
            SubType = edit.Length == 0 ? BoFldSubTypes.st_None : (BoFldSubTypes)edit[0];
            Size = Convert.ToInt32(r["SizeID"] ?? 0);
            EditSize = Convert.ToInt32(r["EditSize"] ?? 0);
            DefaultValue = Convert.ToString(r["Dflt"]);
            Mandatory = Company.YN(r["NotNull"]);
            LinkedTable = Convert.ToString(r["RTable"]);
            LinkedUDO = Convert.ToString(r["RelUDO"]);
            ValidValues.Lines.Load(_company.Rows("SELECT \"FldValue\", \"Descr\" FROM \"UFD1\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1 ORDER BY \"IndexID\"", table, fieldID)
                .Select(x => new ValidValuesMD.Line { Value = Convert.ToString(x["FldValue"]), Description = Convert.ToString(x["Descr"]) }));
            return true;
        }

        public int Add()
        {
            _company.ClearError();
            if (_company.RefuseInTransaction() != 0) return _company.GetLastErrorCode();
            var table = _company.TableId(TableName);
            if (string.IsNullOrEmpty(Name) || Name.Length > 18 || string.IsNullOrEmpty(table))
                return _company.Fail(-1029, "Invalid field name '" + Name + "' or table '" + TableName + "'");
            if (Mandatory == BoYesNoEnum.tYES && string.IsNullOrEmpty(DefaultValue))
                return _company.Fail(-1029, "A mandatory field needs a default value: " + Name);
            if (_company.Scalar("SELECT 1 FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"AliasID\" = @p1", table, Name) != null)
                return _company.Fail(-2035, "Field '" + Name + "' already exists in '" + table + "'");
            try
            {
                _company.Exec("ALTER TABLE " + Company.Q(table) + " ADD COLUMN " + Company.Q("U_" + Name) + " " + ColumnType());
                var id = Convert.ToInt32(_company.Scalar("SELECT COALESCE(MAX(\"FieldID\") + 1, 0) FROM \"CUFD\" WHERE \"TableID\" = @p0", table));
                _company.Exec("INSERT INTO \"CUFD\" (\"TableID\", \"FieldID\", \"AliasID\", \"Descr\", \"TypeID\", \"EditType\", \"SizeID\", \"EditSize\", \"Dflt\", \"NotNull\", \"RTable\", \"RelUDO\") "
                              + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                    table, id, Name, Description, ((char)Type).ToString(), EditType(), Size, EditSize, Empty(DefaultValue), Company.YN(Mandatory), Empty(LinkedTable), Empty(LinkedUDO));
                SaveValidValues(table, id);
                FieldID = id;
                _loadedTable = table;
                _company.SetNewObject(table + "\t" + id, "152");
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        /// <summary>Saves description, size, default, mandatory flag, links and valid values of a loaded field.</summary>
        public int Update()
        {
            _company.ClearError();
            if (_loadedTable == null) return _company.Fail(-2028, "No field loaded");
            if (_company.RefuseInTransaction() != 0) return _company.GetLastErrorCode();
            try
            {
                _company.Exec("ALTER TABLE " + Company.Q(_loadedTable) + " MODIFY COLUMN " + Company.Q("U_" + Name) + " " + ColumnType());
                _company.Exec("UPDATE \"CUFD\" SET \"Descr\" = @p2, \"SizeID\" = @p3, \"EditSize\" = @p4, \"Dflt\" = @p5, \"NotNull\" = @p6, \"RTable\" = @p7, \"RelUDO\" = @p8 "
                              + "WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1",
                    _loadedTable, FieldID, Description, Size, EditSize, Empty(DefaultValue), Company.YN(Mandatory), Empty(LinkedTable), Empty(LinkedUDO));
                SaveValidValues(_loadedTable, FieldID);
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
            if (_loadedTable == null) return _company.Fail(-2028, "No field loaded");
            if (_company.RefuseInTransaction() != 0) return _company.GetLastErrorCode();
            try
            {
                _company.Exec("ALTER TABLE " + Company.Q(_loadedTable) + " DROP COLUMN " + Company.Q("U_" + Name));
                _company.Exec("DELETE FROM \"UFD1\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1", _loadedTable, FieldID);
                _company.Exec("DELETE FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1", _loadedTable, FieldID);
                _loadedTable = null;
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }

        private void SaveValidValues(string table, int id)
        {
            _company.Exec("DELETE FROM \"UFD1\" WHERE \"TableID\" = @p0 AND \"FieldID\" = @p1", table, id);
            var i = 0;
            foreach (var v in ValidValues.Lines.Filled)
                _company.Exec("INSERT INTO \"UFD1\" (\"TableID\", \"FieldID\", \"IndexID\", \"FldValue\", \"Descr\") VALUES (@p0, @p1, @p2, @p3, @p4)",
                    table, id, i++, v.Value, v.Description);
        }

        private string EditType() => SubType == BoFldSubTypes.st_None ? string.Empty : ((char)SubType).ToString();

        private static object Empty(string s) => string.IsNullOrEmpty(s) ? null : s;

        /// <summary>The column's SQL type with its default and NOT NULL.</summary>
        private string ColumnType()
        {
            var size = EditSize > 0 ? EditSize : Size;
            string sql;
            switch (Type)
            {
                case BoFieldTypes.db_Memo: sql = "LONGTEXT"; break;
                case BoFieldTypes.db_Numeric: sql = size > 11 ? "BIGINT" : "INT"; break;
                case BoFieldTypes.db_Date: sql = SubType == BoFldSubTypes.st_Time ? "INT" : "DATETIME"; break;
                case BoFieldTypes.db_Float: sql = "DECIMAL(21,6)"; break;
                default:
                    sql = "NVARCHAR(" + (size > 0 ? size : SubType == BoFldSubTypes.st_Phone ? 50 : 254).ToString(CultureInfo.InvariantCulture) + ")";
                    break;
            }
            if (!string.IsNullOrEmpty(DefaultValue) && Type != BoFieldTypes.db_Memo)
                sql += " DEFAULT '" + DefaultValue.Replace("'", "''") + "'";
            return Mandatory == BoYesNoEnum.tYES ? sql + " NOT NULL" : sql;
        }
    }
}
