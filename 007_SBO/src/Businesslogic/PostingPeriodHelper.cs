/*
 * Looks up the accounting period in OFPR whose F_RefDate to T_RefDate range contains a document
 * date, returning either its status as a PostingPeriodStatus or its AbsEntry key. Both queries
 * bind the date as date-only, so the time of day does not change which period matches.
 */
using System;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    public static class PostingPeriodHelper
    {
        public static bool IsPostingPeriodLocked(DateTime docDate)
        {
            // Only the Y status counts as locked, so periods reported as UnlockedExceptSales or
            // ClosingPeriod return false here.
            return GetPostingPeriodStatus(docDate) == PostingPeriodStatus.Locked;
        }

        public static PostingPeriodStatus GetPostingPeriodStatus(DateTime docDate)
        {
            #region SQL
            string sqlQry = "SELECT PeriodStat FROM OFPR WHERE @DocDate BETWEEN F_RefDate AND T_RefDate";
            #endregion

            IDataLayerCommand command = new DataLayerCommand(sqlQry);
            command.AddParameter("@DocDate", docDate, DateTimeParameterOptions.DateOnly);

            // Upper-casing lets lowercase status codes map the same way; any code not listed,
            // including an empty value, falls through to Unknown.
            string periodStatus = DataLayer.GetValueAsString(command).ToUpperInvariant();
            switch (periodStatus)
            {
                case "N":
                    return PostingPeriodStatus.Unlocked;
                case "S":
                    return PostingPeriodStatus.UnlockedExceptSales;
                case "C":
                    return PostingPeriodStatus.ClosingPeriod;
                case "Y":
                    return PostingPeriodStatus.Locked;
                default:
                    return PostingPeriodStatus.Unknown;
            }
        }

        public static int GetPostingPeriodFromDate(DateTime docDate)
        {
            #region SQL
            string sqlQry = "SELECT AbsEntry FROM OFPR WHERE @DocDate BETWEEN F_RefDate AND T_RefDate";
            #endregion

            IDataLayerCommand command = new DataLayerCommand(sqlQry);
            command.AddParameter("@DocDate", docDate, DateTimeParameterOptions.DateOnly);
            return DataLayer.GetValueAsInteger(command);
        }
    }
}
