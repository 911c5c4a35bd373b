/*
 * Produces the SELECT that lists service calls from OSCL. Every column is aliased to a name
 * supplied by the caller, and a constant 'Y' fills the include column. The caller's condition text
 * is appended after the FROM clause.
 */
using Elderix.Utilities;
using MasterDataManager.Shared.Control;
using SBO.AddonLogic;

namespace MasterDataManager.ServiceCallDataManager.Control
{
	/// <summary>
	/// Holds only the column aliases given at construction and builds the query text on demand.
	/// </summary>
	internal class ServiceCallFinder : IFinder
	{
        private readonly string _colInclude;
        private readonly string _colDocEntry;
        private readonly string _colNumber;
        private readonly string _colDate;
        private readonly string _colCardCode;
        private readonly string _colCardName;
	    private readonly string _colRemarks;

        /// <summary>
        /// Each argument becomes a column alias in GetSql. They are inserted verbatim into the SQL,
        /// so they must be valid identifiers for the connected database.
        /// </summary>
        public ServiceCallFinder(string colInclude, string colDocEntry, string colNumber, string colDate, string colCardCode, string colCardName, string colRemarks)
        {
            _colInclude = colInclude;
            _colDocEntry = colDocEntry;
            _colNumber = colNumber;
            _colDate = colDate;
            _colCardCode = colCardCode;
            _colCardName = colCardName;
	        _colRemarks = colRemarks;
        }

        /// <summary>
        /// The HANA and SQL Server branches append identical text. Each row returns callID as the
        /// document entry, plus DocNum, createDate, customer code and name, and subject as remarks.
        /// </summary>
        public string GetSql(string whereCondition)
        {
            var sql = new SqlBuilder();

            // Hana
            if (Addon.IsHanaConnection)
            {
                sql.AppendFormat("SELECT DISTINCT ");
                // Every returned row starts with 'Y' in the include column, so all found calls
                // begin marked as included.
                sql.AppendFormat("'Y' AS {0},", _colInclude);
                sql.AppendFormat("OSCL.callID AS {0},", _colDocEntry);
                sql.AppendFormat("OSCL.DocNum AS {0},", _colNumber);
                sql.AppendFormat("OSCL.createDate AS {0},", _colDate);
                sql.AppendFormat("OSCL.customer AS {0},", _colCardCode);
                sql.AppendFormat("OSCL.custmrName AS {0},", _colCardName);
                sql.AppendFormat("OSCL.subject AS {0}", _colRemarks);
                sql.AppendFormat("FROM OSCL");
                // The condition is appended right after "FROM OSCL", so it must carry its own
                // WHERE keyword; an empty string selects every service call.
                sql.AppendFormat(whereCondition);
            }
            // Microsoft SQL Server
            else
            {
                sql.AppendFormat("SELECT DISTINCT ");
                sql.AppendFormat("'Y' AS {0},", _colInclude);
                sql.AppendFormat("OSCL.callID AS {0},", _colDocEntry);
                sql.AppendFormat("OSCL.DocNum AS {0},", _colNumber);
                sql.AppendFormat("OSCL.createDate AS {0},", _colDate);
                sql.AppendFormat("OSCL.customer AS {0},", _colCardCode);
                sql.AppendFormat("OSCL.custmrName AS {0},", _colCardName);
                sql.AppendFormat("OSCL.subject AS {0}", _colRemarks);
                sql.AppendFormat("FROM OSCL");
                sql.AppendFormat(whereCondition);
            }

            return sql.ToString();
        }
	}
}
