// Stand-in for the client's UI API (SAPbouiCOM): the company the client is signed in to, the
// single sign-on to the DI API stand-in, and the company database reads of data sources and data
// tables (run through a DI recordset).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbouiCOM
{
    /// <summary>The client's company: names from its DI session; GetDICompany signs on with the same user.</summary>
    public class Company
    {
        private readonly Application _application;

        internal Company(Application application) { _application = application; }

        public string Name => _application.Session.CompanyName;
        public string DatabaseName => _application.Session.CompanyDB;
        public string ServerName => _application.Session.Server;
        public string UserName => _application.Session.UserName;
        /// <summary>The client's installation number: env B1_INSTALLATION, else 0000000001.</summary>
        public string InstallationId => Environment.GetEnvironmentVariable("B1_INSTALLATION") ?? "0000000001";
        /// <summary>The hardware key of the licence server: env B1_SYSTEMID, else the machine's name.</summary>
        public string SystemId => Environment.GetEnvironmentVariable("B1_SYSTEMID") ?? Environment.MachineName;

        /// <summary>A new DI company, already connected as the client's user (single sign-on).</summary>
        public SAPbobsCOM.Company GetDICompany() => CompanyDb.Connect(_application.Session.UserName);
    }

    internal static class CompanyDb
    {
        internal sealed class Result
        {
            internal readonly List<string> Names = new List<string>();
            internal readonly List<BoFieldsType> Types = new List<BoFieldsType>();
            internal readonly List<object[]> Rows = new List<object[]>();
        }

        /// <summary>A connected DI company for the user (null: the default user of the DI stand-in).</summary>
        internal static SAPbobsCOM.Company Connect(string userName)
        {
            var company = new SAPbobsCOM.Company();
            if (!string.IsNullOrEmpty(userName)) company.UserName = userName;
            if (company.Connect() != 0)
                throw Errors.Com("Company - Unable to connect to the company database: " + company.GetLastErrorDescription());
            return company;
        }

        /// <summary>Runs SQL on the company database; values come back as text, int, double or DateTime (null when empty).</summary>
        internal static Result Query(Application application, string sql)
        {
            var recordset = (SAPbobsCOM.Recordset)application.Session.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            recordset.DoQuery(sql);
            var result = new Result();
            var fields = recordset.Fields;
            for (var i = 0; i < fields.Count; i++)
            {
                result.Names.Add(fields.Item(i).Name);
                result.Types.Add(TypeOf(fields.Item(i).Type));
            }
            while (!recordset.EoF)
            {
                var row = new object[fields.Count];
                for (var i = 0; i < row.Length; i++)
                {
                    var value = recordset.Fields.Item(i).Value;
                    row[i] = value is DateTime d && d <= new DateTime(1900, 1, 1) ? null : value;
                }
                result.Rows.Add(row);
                recordset.MoveNext();
            }
            return result;
        }

        /// <summary>The columns of a table, as data source fields.</summary>
        internal static IEnumerable<Field> Columns(Application application, string table)
        {
            var result = Query(application, "SELECT * FROM \"" + table.Replace("\"", "\"\"") + "\" WHERE 1 = 0");
            return result.Names.Select((n, i) => new Field(n, result.Types[i], result.Types[i] == BoFieldsType.ft_AlphaNumeric ? 254 : 0)).ToList();
        }

        private static BoFieldsType TypeOf(SAPbobsCOM.BoFieldTypes type)
        {
            switch (type)
            {
                case SAPbobsCOM.BoFieldTypes.db_Numeric: return BoFieldsType.ft_Integer;
                case SAPbobsCOM.BoFieldTypes.db_Float: return BoFieldsType.ft_Float;
                case SAPbobsCOM.BoFieldTypes.db_Date: return BoFieldsType.ft_Date;
                case SAPbobsCOM.BoFieldTypes.db_Memo: return BoFieldsType.ft_Text;
                default: return BoFieldsType.ft_AlphaNumeric;
            }
        }
    }
}
