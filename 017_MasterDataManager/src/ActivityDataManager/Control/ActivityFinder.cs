/*
 * Builds the SELECT statement that lists activities from OCLG for the result grid. It uses HANA
 * syntax or SQL Server syntax depending on the add-in's connection. The column ids passed to the
 * constructor become the column aliases, so query output lands in the data table columns with the
 * same ids. The caller's WHERE text is appended after the FROM clause.
 */
namespace MasterDataManager.ActivityDataManager.Control
{
    using Elderix.Utilities;
    using MasterDataManager.Shared.Control;

    internal class ActivityFinder : IFinder
    {
        public ActivityFinder(string colInclude, string colNumber, string colDate, string colOwner, string colCardCode, string colCardName, string colRemarks)
        {
            _colInclude = colInclude;
            _colNumber = colNumber;
            _colDate = colDate;
            _colOwner = colOwner;
            _colCardCode = colCardCode;
            _colCardName = colCardName;
            _colRemarks = colRemarks;
        }

        /// <summary>
        /// These aliases must equal the ids of the data table columns that the query result is
        /// loaded into.
        /// </summary>
        private readonly string _colInclude;
        private readonly string _colNumber;
        private readonly string _colDate;
        private readonly string _colOwner;
        private readonly string _colCardCode;
        private readonly string _colCardName;
        private readonly string _colRemarks;

        /// <summary>
        /// Returns the whole statement as one string. whereCondition is appended unchanged after
        /// the FROM clause, so it has to be written in the dialect of the branch taken.
        /// </summary>
        public string GetSql(string whereCondition)
        {
            SqlBuilder sql = new SqlBuilder();

            if (SBO.AddonLogic.Addon.IsHanaConnection)
            {
                #region "Hana SQL"

                sql.AppendFormat("SELECT DISTINCT ");
                // Every returned row starts with the include flag set to 'Y'.
                sql.AppendFormat("'Y' AS {0},", _colInclude);
                sql.AppendFormat("\"OCLG\".\"ClgCode\" AS {0},", _colNumber);
                sql.AppendFormat("\"OCLG\".\"Recontact\" AS {0},", _colDate);
                // The owner falls back in order. It is first the user name from OUSR whose
                // INTERNAL_K matches AttendUser. If that yields null, it is the first and last
                // name from OHEM matched on AttendEmpl.
                sql.AppendFormat("IFNULL(");
                sql.AppendFormat("    (SELECT TS0.\"U_NAME\" FROM \"OUSR\" TS0 WHERE TS0.\"INTERNAL_K\" = \"OCLG\".\"AttendUser\"),");
                sql.AppendFormat("    (SELECT TS0.\"firstName\" || ' ' || TS0.\"lastName\" FROM \"OHEM\" TS0 WHERE TS0.\"empID\" = \"OCLG\".\"AttendEmpl\")");
                sql.AppendFormat(") AS {0},", _colOwner);
                sql.AppendFormat("\"OCLG\".\"CardCode\" AS {0},", _colCardCode);
                // The business partner name comes from a correlated subquery on OCRD, so an
                // activity without a matching card code still appears, with a null name.
                sql.AppendFormat("(SELECT TS0.\"CardName\" FROM \"OCRD\" TS0 WHERE TS0.\"CardCode\" = \"OCLG\".\"CardCode\") AS {0},", _colCardName);
                sql.AppendFormat("\"OCLG\".\"Details\" AS {0}", _colRemarks);
                sql.AppendFormat("FROM \"OCLG\"");
                sql.AppendFormat(whereCondition);

                #endregion "Hana SQL"
            }
            else
            {
                #region "SQL"

                sql.AppendFormat("SELECT DISTINCT ");
                sql.AppendFormat("'Y' AS {0},", _colInclude);
                sql.AppendFormat("OCLG.ClgCode AS {0},", _colNumber);
                sql.AppendFormat("OCLG.Recontact AS {0},", _colDate);
                // This is the same owner fallback as the HANA branch, using ISNULL and + for
                // concatenation instead of IFNULL and ||.
                sql.AppendFormat("ISNULL(");
                sql.AppendFormat("    (SELECT TS0.U_NAME FROM OUSR TS0 WHERE TS0.INTERNAL_K = OCLG.AttendUser),");
                sql.AppendFormat("    (SELECT TS0.firstName + ' '+TS0.lastName FROM OHEM TS0 WHERE TS0.empID = OCLG.AttendEmpl)");
                sql.AppendFormat(") AS {0},", _colOwner);
                sql.AppendFormat("OCLG.CardCode AS {0},", _colCardCode);
                sql.AppendFormat("(SELECT TS0.CardName FROM OCRD TS0 WHERE TS0.CardCode = OCLG.CardCode) AS {0},", _colCardName);
                sql.AppendFormat("OCLG.Details AS {0}", _colRemarks);
                sql.AppendFormat("FROM OCLG");
                sql.AppendFormat(whereCondition);

                #endregion SQL
            }
            return sql.ToString();
        }
    }
}
