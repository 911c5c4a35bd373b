using SBO;

namespace UniversalFunctions.Model
{
    /// <summary>
    /// A schedule of a universal-function batch in the company (one record of UDO
    /// BOY_41_UFSCHEDULE, table @BOY_41_UFSCHEDULES); its recurrence is kept by the
    /// RecurringScheduleController.
    /// </summary>
    [B1Table("@BOY_41_UFSCHEDULES")]
    public class UniversalFunctionCompanySchedule : IB1Object
    {
        /// <summary>
        /// The schedule name.
        /// </summary>
        [B1Field("U_BOY_NAME")]
        public string Name { get; set; }

        /// <summary>
        /// The code of the batch the schedule runs.
        /// </summary>
        [B1Field("U_BOY_UNI")]
        public string BatchConfiguration { get; set; }
    }
}
