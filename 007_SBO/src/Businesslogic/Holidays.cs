/*
 * Decides whether a date falls inside any holiday range read from the HLD1 table. The first
 * IsHoliday call loads every StrDate/EndDate row into a static list of Holiday ranges. Later calls
 * test against that cached list, and nothing in this class reloads it, so rows added after the
 * first call are not seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    /// <summary>
    /// This static class provides methods necessary
    /// to check if a certain date is a holiday.
    /// </summary>
    public static class Holidays
    {
        /// <summary>
        /// Holds one holiday range exactly as read from a single HLD1 row.
        /// </summary>
        private class Holiday
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Holiday(DateTime beginDate, DateTime endDate)
            {
                BeginDate = beginDate;
                EndDate = endDate;
            }

            public DateTime BeginDate { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
            public DateTime EndDate { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
        }

        private static List<Holiday> _cachedHolidays;

        /// <summary>
        /// Checks if the given date is a holiday.
        /// </summary>
        /// <param name="date">Date to check.</param>
        /// <returns><c>true</c> if the date is a holiday, <c>false</c> if not.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHoliday(DateTime date)
        {
            if (_cachedHolidays == null)
            {
                _cachedHolidays = GetFromDatabase();
            }
            // Both ends are inclusive and compared as full DateTime values, times included. If
            // EndDate is stored at midnight, a date at that midnight matches, but noon on the same
            // day does not.
            return (_cachedHolidays.Any(x => x.BeginDate <= date && x.EndDate >= date));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Holiday> GetFromDatabase()
        {
            List<Holiday> returnValue = new List<Holiday>();

            // The using block disposes the reader once all rows are copied into the list.
            using (IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT StrDate, EndDate FROM HLD1", QueryParsingOptions.Default))
            {
                foreach (IDataLayerReaderRow row in reader.Rows)
                {
                    DateTime beginDate = row.GetValueAsDateTime("StrDate");
                    DateTime endDate = row.GetValueAsDateTime("EndDate");

                    returnValue.Add(new Holiday(beginDate, endDate));
                }
            }
            GC.Collect();
            return returnValue;
        }
    }
}
