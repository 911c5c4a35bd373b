/*
 * Writes one delivery-log record for a report action. AddDeliveryLogEntry first skips custom
 * report types. It then gets an object id, an entry and an id from the form type through three
 * private helpers, and the business partner code from DiBusinessPartnerMapper. It stores these
 * with today's date, the current time and the current user's internal key. The entry and id
 * helpers throw for an unrecognised form type, so such a call fails before anything is saved. The
 * object-id helper instead falls back to a Crystal report object id.
 */
using SBO.Businesslogic;
using SBO.DataAccess;
using SBO.Enviroment;
using B1Print.Model;
using Elderix.Utilities;

namespace B1Print.Control.DI
{
    public static class DiDeliveryLogController
    {
        public static void AddDeliveryLogEntry(string eventFormType, ReportActionType reportActionType, string notes,
            ExternalFormPrintingData externalFormPrintingData, EventParameters eventParameters)
        {
            // Do not add log entries from custom extensions
            if(eventParameters != null)
            {
                // When eventParameters is null, this filter is skipped and the entry is always
                // logged. The report type with code "00000035" is skipped along with custom types.
                if(eventParameters.ReportConfiguration.Type.IsCustom ||
                    eventParameters.ReportConfiguration.Type.Code == "00000035")
                {
                    return;
                }
            }

            var objectId = GetObjectIdFromFormAndTable(eventFormType, externalFormPrintingData);
            var entry = GetEntryFromFormAndExternalPrintdata(eventFormType, externalFormPrintingData);
            var id = GetIdFromFormAndExternalPrintdata(eventFormType, externalFormPrintingData);
            var businessPartner = DiBusinessPartnerMapper.GetBpModel(eventFormType, externalFormPrintingData);
            // The first two constructor arguments are passed as null. Date and time come from two
            // separate clock reads.
            var entryToSave = new DeliveryLogEntry(null, null, System.DateTime.Today, new B1Time(System.DateTime.Now),
                UserInformation.CurrentUser.InternalKey, reportActionType, objectId, entry, id, notes, businessPartner.BpCode);
            // The record is added with the SilentWhenOutDated option.
            DataLayer.GetConfiguredReadOnlyInstance().UserTable.AddRecord(entryToSave, UserTableAddOption.SilentWhenOutDated);
        }

        /// <summary>
        /// Returns the record's key value: DocEntry for documents, the card code for account
        /// balance and its preview, the wizard id for dunning, and a translated label for internal
        /// prints. Document printing is tested first and also covers the pick list generation
        /// wizard.
        /// </summary>
        static string GetEntryFromFormAndExternalPrintdata(string eventFormType, ExternalFormPrintingData externalFormPrintingData)
        {
            var formType = eventFormType;
            if(ExternalFormPrintingController.IsFormTypeDocumentPrinting(formType))
            {
                return externalFormPrintingData.DocumentData.DocEntry.ToString();
            }
            if(ExternalFormPrintingController.IsFormTypeAccountBalancePrinting(formType) ||
                ExternalFormPrintingController.IsFormTypeAccountBalancePreviewPrinting(formType))
            {
                return externalFormPrintingData.BpCardCode;
            }
            if(ExternalFormPrintingController.IsFormTypeDunningWizard(formType))
            {
                return externalFormPrintingData.DunningWizardData.WizardId.ToString();
            }
            if(ExternalFormPrintingController.IsFormTypeInternal(formType))
            {
                return B1Print.LRF.Translation.InternalPrint;
            }
            throw new System.Exception("FormType not found as valid External Source");
        }

        /// <summary>
        /// Follows the same branches as the entry helper but returns the visible number. It gives
        /// DocNum instead of DocEntry, and the wizard name passed through
        /// StringHelper.ShortenString with a limit of 50 instead of the wizard id.
        /// </summary>
        static string GetIdFromFormAndExternalPrintdata(string eventFormType, ExternalFormPrintingData externalFormPrintingData)
        {
            var formType = eventFormType;
            if(ExternalFormPrintingController.IsFormTypeDocumentPrinting(formType))
            {
                return externalFormPrintingData.DocumentData.DocNum.ToString();
            }
            if(ExternalFormPrintingController.IsFormTypeAccountBalancePrinting(formType) ||
                ExternalFormPrintingController.IsFormTypeAccountBalancePreviewPrinting(formType))
            {
                return externalFormPrintingData.BpCardCode;
            }
            if(ExternalFormPrintingController.IsFormTypeDunningWizard(formType))
            {
                return StringHelper.ShortenString(externalFormPrintingData.DunningWizardData.WizardName, 50);
            }
            if(ExternalFormPrintingController.IsFormTypeInternal(formType))
            {
                return B1Print.LRF.Translation.InternalPrint;
            }
            throw new System.Exception("FormType not found as valid External Source");
        }

        /// <summary>
        /// Unlike the other two helpers, this one never throws. Document, account balance and pick
        /// list form types map the print table to an object type. Dunning and internal prints get
        /// fixed ids. Any other form type is looked up as a Crystal report keyword.
        /// </summary>
        static string GetObjectIdFromFormAndTable(string eventFormType, ExternalFormPrintingData externalFormPrintingData)
        {
            var formType = eventFormType;
            if(ExternalFormPrintingController.IsFormTypeDocumentPrinting(formType) ||
                ExternalFormPrintingController.IsFormTypeAccountBalancePreviewPrinting(formType) ||
                ExternalFormPrintingController.IsFormTypeAccountBalancePrinting(formType) ||
                ExternalFormPrintingController.IsFormTypePickListGenerationWizard(formType))
            {
                return SBO.ID.ObjectType.GetFromTable(externalFormPrintingData.Table);
            }
            if(ExternalFormPrintingController.IsFormTypeDunningWizard(formType))
            {
                return "BOY_DUN";
            }
            if(ExternalFormPrintingController.IsFormTypeInternal(formType))
            {
                return "BOY_INT";
            }
            return B1CrystalReportKeywords.GetCrystalReportObjectId(formType).ToString();
        }
    }
}
