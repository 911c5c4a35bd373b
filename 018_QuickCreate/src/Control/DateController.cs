using System;
using System.Globalization;

namespace QuickCreate.Control
{
    /// <summary>
    /// Dates as quick create stores them.
    /// </summary>
    public static class DateController
    {
        /// <summary>The date and time as "yyyy-MM-dd HH:mm:ss".</summary>
        public static string ConvertToQuickCreateDateTimeStandard(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
