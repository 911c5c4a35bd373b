using System;
using B1Print.Model;
using SAPbobsCOM;

namespace B1Print.Control
{
    /// <summary>
    /// Makes an activity for a report run (the DI API's activities object).
    /// </summary>
    public static class CreateActivityController
    {
        public static int CreateActivity(BusinessPartnerModel businessPartnerModel, string remarks, string content, BoActivities activity, int activityType, int subject,
            CreateActivityContactPersonType contactPersonType, bool useCpCodeOnCustomer, string linkDocumentObjectId, string linkDocumentObjType, int? attachment,
            bool personal, bool inactive, bool closed, int assignedTo, bool reminder, double reminderPeriod, BoDurations reminderType, CreateActivityUserType userType)
        {
            throw new NotSupportedException("Activities need the DI API's activities object, which the DI stand-in does not have");
        }
    }
}
