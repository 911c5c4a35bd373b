/*
 * Builds the SQL text that lists business partners from the OCRD table. Each row carries a
 * constant 'Y' include flag plus the partner's code, name and type, aliased to the four column
 * names given to the constructor. The caller's condition text is appended unchanged after the FROM
 * clause. The HANA and non-HANA branches differ only in how the column names are quoted.
 */
using MasterDataManager.Shared.Control;
using Elderix.Utilities;
using SBO.AddonLogic;

namespace MasterDataManager.BusinessPartnerMasterDataManager.Control
{
    class BusinessPartnerFinder : IFinder
    {
        /// <summary>
        /// Aliases for the result columns, so the rows can be bound to a grid or data table whose
        /// column names the caller chooses.
        /// </summary>
        private readonly string _colInclude;
        private readonly string _colCode;
        private readonly string _colName;
        private readonly string _colType;

        public BusinessPartnerFinder(string colInclude, string colCode, string colName, string colType)
        {
            _colInclude = colInclude;
            _colCode = colCode;
            _colName = colName;
            _colType = colType;
        }
        
        public string GetSql(string whereCondition)
        {
            var b = new SqlBuilder();

            // On HANA, unquoted identifiers are folded to upper case, so the mixed-case OCRD
            // columns are double-quoted there.
            if (Addon.IsHanaConnection)
            {
                b.AppendFormat("SELECT DISTINCT ");
                b.AppendFormat("'Y' AS {0}, ", _colInclude);
                b.AppendFormat(@"OCRD.""CardCode"" AS {0}, ", _colCode);
                b.AppendFormat(@"OCRD.""CardName"" AS {0}, ", _colName);
                b.AppendFormat(@"OCRD.""CardType"" AS {0} ", _colType);
                b.AppendFormat("FROM OCRD ");
                // Appended directly after "FROM OCRD ", so the text must begin with its own
                // clause, such as WHERE, or be empty to list every partner.
                b.AppendFormat(whereCondition);
            }
            else
            {
                b.AppendFormat("SELECT DISTINCT ");
                b.AppendFormat("'Y' AS {0}, ", _colInclude);
                b.AppendFormat("OCRD.CardCode AS {0}, ", _colCode);
                b.AppendFormat("OCRD.CardName AS {0}, ", _colName);
                b.AppendFormat("OCRD.CardType AS {0} ", _colType);
                b.AppendFormat("FROM OCRD ");
                b.AppendFormat(whereCondition);
            }

            return b.ToString();
        }
    }
}
