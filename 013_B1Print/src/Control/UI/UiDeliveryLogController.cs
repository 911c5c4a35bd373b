/*
 * Writes a delivery log record to a user table for a report action run from a form. Custom report
 * types and one fixed type code are skipped. For the rest, the object id, document key, document
 * number or key field and business partner are taken from the form and stored with today's date,
 * the current time and the current user's key. Private helpers map the form type to a data source
 * table and key field.
 */
using System;
using B1Print.Model;
using SBO;
using SBO.Businesslogic;
using SBO.DataAccess;
using SBO.Enviroment;
using SBO.Logging;
using SBO.UI;

namespace B1Print.Control.UI
{
    public static class UiDeliveryLogController
    {
        public static void AddDeliveryLogEntry(ReportActionType reportActionType, string notes, B1Form eventForm, EventParameters eventParameters)
        {
            Log.WriteExtendedDefaultLogEntry("B1P&D: UiAddDeliveryLogEntry - Begin", ExtendedLogCategory.GuiControl);

            // Returns without logging and without reading anything from the form.
            if (eventParameters.ReportConfiguration.Type.IsCustom || eventParameters.ReportConfiguration.Type.Code == "00000035")
            {
                return;
            }
            
            // If the object id cannot be found an exception is thrown here, so nothing is logged.
            var id = GetObjectIdFromFormAndTable(eventForm);
            var entry = GetEntryFromFormAndExternalPrintdata(eventForm);
            var docNum = GetIdFromFormAndExternalPrintdata(eventForm);
            var bpModel = UiBusinessPartnerMapper.GetBpModel(eventForm, eventParameters);

            var entity = new DeliveryLogEntry(
                code: null,
                name: null,
                docDate: System.DateTime.Today,
                docTime: new B1Time(System.DateTime.Now),
                username: UserInformation.CurrentUser.InternalKey,
                reportActionType: reportActionType,
                id: id,
                entry: entry,
                docNum: docNum,
                notes: notes,
                cardCode: bpModel.BpCode
                );

            // UseNextId lets the table assign the record key, so code and name stay null in the
            // entity.
            DataLayer.GetConfiguredReadOnlyInstance().UserTable.AddRecord(entity, UserTableAddOption.UseNextId);

            Log.WriteExtendedDefaultLogEntry("B1P&D: UiAddDeliveryLogEntry - End", ExtendedLogCategory.GuiControl);
        }

        private static string GetEntryFromFormAndExternalPrintdata(B1Form eventForm)
        {
            return B1CrystalReportKeywords.GetCrystalReportDocKey(eventForm).ToString();
        }

        /// <summary>
        /// For form types GetDocNumFromEventForm does not list, it returns null, and calling
        /// ToString on null throws NullReferenceException.
        /// </summary>
        private static string GetIdFromFormAndExternalPrintdata(B1Form eventForm)
        {
            return GetDocNumFromEventForm(eventForm).ToString();
        }

        /// <summary>
        /// Returns a boxed integer or string, depending on the form type. Sales and purchase
        /// documents read DocNum from the table mapped to their form type, and all other types are
        /// listed below.
        /// </summary>
        private static object GetDocNumFromEventForm(B1Form eventForm)
        {
            var formtype = eventForm.TypeEx;

            if (SBO.ID.FormType.IsSalesOrPurchaseDocument(formtype))
            {
                var tableName = SBO.ID.Table.GetFromFormType(formtype);
                
                // The form type passes the sales or purchase check but has no mapped table.
                if (tableName == null)
                {
                    throw new Exception("Error getting tablename from method GetTableNameFromFormType (Formtype " + formtype + " is not yet implemented)");
                }

                return eventForm.DBDatasources[tableName].GetValueAsInteger("DocNum");
            }

            // Each listed form type reads its own table and key field. For example, "150" yields
            // the ItemCode string from OITM, and "60100" yields the empType integer from OHEM.
            switch (formtype)
            {
                case "170":
                    return eventForm.DBDatasources["ORCT"].GetValueAsInteger("DocNum");
                case "426":
                    return eventForm.DBDatasources["OVPM"].GetValueAsInteger("DocNum");
                case "392":
                case "390":
                    return eventForm.DBDatasources["OJDT"].GetValueAsInteger("DocNum");
                case "60100":
                    return eventForm.DBDatasources["OHEM"].GetValueAsInteger("empID");
                case "150":
                    return eventForm.DBDatasources["OITM"].GetValueAsString("ItemCode");
                case "940":
                    return eventForm.DBDatasources["OWTR"].GetValueAsInteger("DocNum");
                case "85":
                case "60020":
                    return eventForm.DBDatasources["OPKL"].GetValueAsInteger("AbsEntry");
                case "65201":
                    return eventForm.DBDatasources["OFCT"].GetValueAsInteger("Code");
                case "672":
                    return eventForm.DBDatasources["OITT"].GetValueAsString("Code");
                case "65213":
                case "720":
                    return eventForm.DBDatasources["OIGE"].GetValueAsInteger("DocNum");
                case "65211":
                    return eventForm.DBDatasources["OWOR"].GetValueAsInteger("DocNum");
                case "721":
                case "65214":
                    return eventForm.DBDatasources["OIGN"].GetValueAsInteger("DocNum");
                case "992":
                    return eventForm.DBDatasources["OIPF"].GetValueAsInteger("DocNum");
                case "320":
                    return eventForm.DBDatasources["OOPR"].GetValueAsInteger("OpprId");
                case "60150":
                    return eventForm.DBDatasources["OINS"].GetValueAsInteger("insID");
                case "60110":
                    return eventForm.DBDatasources["OSCL"].GetValueAsInteger("callID");
                case "60126":
                    return eventForm.DBDatasources["OCTR"].GetValueAsInteger("ContractID");
                case "60120":
                    return eventForm.DBDatasources["OSLT"].GetValueAsInteger("SltCode");
                case "134":
                    return eventForm.DBDatasources["OCRD"].GetValueAsString("CardCode");
                case "651":
                    return eventForm.DBDatasources["OCLG"].GetValueAsInteger("ClgCode");
                default:
                    return null;
            }
        }

        /// <summary>
        /// Resolves the report object id for the form type and throws when it is null.
        /// </summary>
        private static string GetObjectIdFromFormAndTable(B1Form eventForm)
        {
            var formType = B1CrystalReportKeywords.GetCrystalReportObjectId(eventForm.TypeEx);
            
            if (formType == null) 
            {
                throw new Exception(string.Format("Could not get ObjectId from {0} (GetObjectIdFromFormAndTable)", eventForm));
            }

            return formType.ToString();
        }
    }
}
