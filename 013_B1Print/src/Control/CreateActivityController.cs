using System;
using B1Print.Model;
using SAPbobsCOM;
using SBO;
using SBO.DI;
using SBO.ID;

namespace B1Print.Control
{
    /// <summary>
    /// Makes an activity for a report run (the DI API's activities service).
    /// </summary>
    public static class CreateActivityController
    {
        /// <summary>
        /// Adds the activity for the business partner (remarks as its details, content as its
        /// notes), linked to the record when linkDocumentObjectId is given, with the attachment
        /// entry when given, and assigned to the user or employee assignedTo when set; returns the
        /// activity code.
        /// </summary>
        public static int CreateActivity(BusinessPartnerModel businessPartnerModel, string remarks, string content, BoActivities activity, int activityType, int subject,
            CreateActivityContactPersonType contactPersonType, bool useCpCodeOnCustomer, string linkDocumentObjectId, string linkDocumentObjType, int? attachment,
            bool personal, bool inactive, bool closed, int assignedTo, bool reminder, double reminderPeriod, BoDurations reminderType, CreateActivityUserType userType)
        {
            ActivitiesService service = (ActivitiesService)Connection.SboCompany.GetCompanyService().GetBusinessService(ServiceTypes.ActivitiesService);
            Activity newActivity = (Activity)service.GetDataInterface(ActivitiesServiceDataInterfaces.asActivity);
            newActivity.CardCode = businessPartnerModel.BpCode;
            int contactPersonCode = GetContactPersonCode(businessPartnerModel.BpCode, contactPersonType, useCpCodeOnCustomer, linkDocumentObjectId, linkDocumentObjType);
            if (contactPersonCode > 0)
            {
                newActivity.ContactPersonCode = contactPersonCode;
            }
            newActivity.Details = remarks;
            newActivity.Notes = content;
            newActivity.Activity = activity;
            newActivity.ActivityType = activityType;
            newActivity.Subject = subject;
            if (!string.IsNullOrEmpty(linkDocumentObjectId))
            {
                newActivity.DocType = linkDocumentObjType;
                newActivity.DocEntry = linkDocumentObjectId;
            }
            if (attachment.HasValue)
            {
                newActivity.AttachmentEntry = attachment.Value;
            }
            newActivity.Personalflag = personal ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
            newActivity.Inactiveflag = inactive ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
            newActivity.Closed = closed ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
            if (assignedTo > 0)
            {
                if (userType == CreateActivityUserType.Employee)
                {
                    newActivity.HandledByEmployee = assignedTo;
                }
                else
                {
                    newActivity.HandledBy = assignedTo;
                }
            }
            if (reminder)
            {
                newActivity.Reminder = BoYesNoEnum.tYES;
                newActivity.ReminderPeriod = (decimal)reminderPeriod;
                newActivity.ReminderType = reminderType;
            }

            return service.AddActivity(newActivity).ActivityCode;
        }

        /// <summary>
        /// None: no contact person (0). Selected: the contact person of the linked sales or purchase
        /// document when the customer's code is to be used; otherwise, as with Default, the partner's
        /// default contact person (0 when it has none).
        /// </summary>
        private static int GetContactPersonCode(string bpCode, CreateActivityContactPersonType contactPersonType, bool useCpCodeOnCustomer, string linkDocumentObjectId, string linkDocumentObjType)
        {
            if (contactPersonType == CreateActivityContactPersonType.None)
            {
                return 0;
            }

            B1RecordsetCommand cmd;
            if (contactPersonType == CreateActivityContactPersonType.Selected && useCpCodeOnCustomer && ObjectType.IsSalesOrPurchaseDocument(linkDocumentObjType))
            {
                cmd = new B1RecordsetCommand("SELECT \"CntctCode\" FROM \"" + Table.GetFromObjectType(linkDocumentObjType) + "\" WHERE \"DocEntry\" = @DocEntry", QueryParsingOptions.NoConversion);
                cmd.AddParameter("@DocEntry", Convert.ToInt32(linkDocumentObjectId));
            }
            else
            {
                cmd = new B1RecordsetCommand("SELECT T0.\"CntctCode\" FROM \"OCPR\" T0 INNER JOIN \"OCRD\" T1 ON T1.\"CardCode\" = T0.\"CardCode\" AND T1.\"CntctPrsn\" = T0.\"Name\" WHERE T1.\"CardCode\" = @CardCode",
                    QueryParsingOptions.NoConversion);
                cmd.AddParameter("@CardCode", bpCode);
            }
            return cmd.ExecuteAndGetIntegerValue();
        }
    }
}
