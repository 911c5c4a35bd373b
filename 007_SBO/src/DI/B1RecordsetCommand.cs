using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;

namespace SBO.DI {
    /// <summary>
    /// A recordset query with named parameters (@Name). The DI recordset takes no parameters, so
    /// the values are written into the statement, quoted and escaped by type; on HANA the T-SQL
    /// is converted first, so the values are never converted.
    /// </summary>
    public class B1RecordsetCommand {
        private readonly string _sql;
        private readonly QueryParsingOptions _options;

        public List<B1RecordsetCommandParameter> Parameters { get; set; }

        public B1RecordsetCommand(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            _sql = sql;
            _options = options;
            Parameters = new List<B1RecordsetCommandParameter>();
        }

        public B1RecordsetCommand(StringBuilder sql, QueryParsingOptions options = QueryParsingOptions.Default)
            : this(sql.ToString(), options) {
        }

        public void AddParameter(string name, string value) {
            Parameters.Add(new B1RecordsetCommandParameter(name, value, B1RecordsetCommandParameterType.String));
        }

        public void AddParameter(string name, int value) {
            Parameters.Add(new B1RecordsetCommandParameter(name, value, B1RecordsetCommandParameterType.Integer));
        }

        public void AddParameter(string name, double value) {
            Parameters.Add(new B1RecordsetCommandParameter(name, value, B1RecordsetCommandParameterType.Double));
        }

        public void AddParameter(string name, decimal value) {
            Parameters.Add(new B1RecordsetCommandParameter(name, value, B1RecordsetCommandParameterType.Decimal));
        }

        public void AddParameter(string name, DateTime value) {
            Parameters.Add(new B1RecordsetCommandParameter(name, value, B1RecordsetCommandParameterType.DateTime));
        }

        /// <summary>
        /// The statement as it runs: converted for HANA where the options ask for it, then with
        /// every parameter written in at once, longest names first so @Doc never eats part of @DocEntry
        /// and no value written in is read again as a parameter.
        /// </summary>
        public StringBuilder GetSqlToExecute() {
            var sql = Addon.IsHanaConnection && _options != QueryParsingOptions.NoConversion
                ? QueryCacheController.GetHanaFromTsql(_sql)
                : _sql;
            var parameters = Parameters.OrderByDescending(x => x.Name.Length)
                .Select(x => new { Name = x.Name.StartsWith("@") ? x.Name : "@" + x.Name, x.ValueAsSql }).ToList();
            if (parameters.Count > 0)
                sql = Regex.Replace(sql, string.Join("|", parameters.Select(x => Regex.Escape(x.Name))), m => parameters.First(x => x.Name == m.Value).ValueAsSql);
            return new StringBuilder(sql);
        }

        public B1Recordset Execute() {
            return new B1Recordset(GetSqlToExecute().ToString(), QueryParsingOptions.NoConversion);
        }

        /// <summary>
        /// The first column of the first row, or an empty string when there is no row.
        /// </summary>
        public string ExecuteAndGetStringValue() {
            var rs = Execute();
            return rs.EoF ? string.Empty : rs[0].Value.ToString();
        }

        public int ExecuteAndGetIntegerValue() {
            var value = ExecuteAndGetStringValue();
            return string.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public double ExecuteAndGetDoubleValue() {
            var value = ExecuteAndGetStringValue();
            return string.IsNullOrEmpty(value) ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public DateTime ExecuteAndGetDateTimeValue() {
            var rs = Execute();
            return rs.EoF || string.IsNullOrEmpty(rs[0].Value.ToString()) ? DateTime.MinValue : Convert.ToDateTime(rs[0].Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The value type of a recordset command parameter.
    /// </summary>
    public enum B1RecordsetCommandParameterType {
        String,
        Integer,
        Double,
        Decimal,
        DateTime
    }

    /// <summary>
    /// A named value of a recordset command.
    /// </summary>
    public class B1RecordsetCommandParameter {
        public string Name { get; private set; }
        public object Value { get; private set; }
        public B1RecordsetCommandParameterType Type { get; private set; }

        public B1RecordsetCommandParameter(string name, object value, B1RecordsetCommandParameterType type) {
            Name = name;
            Value = value;
            Type = type;
        }

        /// <summary>
        /// The value as an SQL literal: text as N'...' with quotes doubled, numbers in invariant
        /// notation, dates as 'yyyyMMdd'.
        /// </summary>
        internal string ValueAsSql {
            get {
                switch (Type) {
                    case B1RecordsetCommandParameterType.String:
                        return "N'" + (Value ?? string.Empty).ToString().Replace("'", "''") + "'";
                    case B1RecordsetCommandParameterType.DateTime:
                        return "'" + ((DateTime)Value).ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'";
                    default:
                        return Convert.ToString(Value, CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
