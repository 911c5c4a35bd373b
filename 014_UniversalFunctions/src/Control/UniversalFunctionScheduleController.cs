using System.Collections.Generic;
using SBO.DI;
using UniversalFunctions.Model;

namespace UniversalFunctions.Control
{
    /// <summary>
    /// The schedules of universal-function batches kept in the company (@BOY_41_UFSCHEDULES).
    /// </summary>
    public static class UniversalFunctionScheduleController
    {
        /// <summary>
        /// Every schedule, read from the database.
        /// </summary>
        public static List<UniversalFunctionCompanySchedule> GetSchedules()
        {
            return B1Recordset.ObjectGenerator<UniversalFunctionCompanySchedule>.GetRecords();
        }
    }
}
