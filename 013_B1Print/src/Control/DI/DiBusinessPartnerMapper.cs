/*
 * Works out the business partner and contact person for an external print event from its form type
 * and print data. GetBpModel returns the card code, and also the language code when the company
 * has multi-language support. For form types it does not handle, both values are null.
 * GetContactPersonCode reads the contact from custom print data, or, for document printing, from
 * the printed row through the read-only data layer.
 */
using B1Print.Model;
using SBO.Businesslogic;
using SBO.DataAccess;

namespace B1Print.Control.DI
{
    public static class DiBusinessPartnerMapper
    {
        /// <summary>
        /// Document, account balance, account balance preview and dunning wizard form types get a
        /// filled model. So does any print whose source is custom printing, whatever its form type.
        /// </summary>
        public static BusinessPartnerModel GetBpModel(string eventFromType, ExternalFormPrintingData externalFormPrintingData)
        {
            if(ExternalFormPrintingController.IsFormTypeDocumentPrinting(eventFromType) ||
                ExternalFormPrintingController.IsFormTypeAccountBalancePrinting(eventFromType) ||
                ExternalFormPrintingController.IsFormTypeAccountBalancePreviewPrinting(eventFromType) ||
                ExternalFormPrintingController.IsFormTypeDunningWizard(eventFromType) ||
                externalFormPrintingData.ExternalPrintSource == ExternalPrintSource.CustomPrinting)
            {
                var bpCode = externalFormPrintingData.BpCardCode;
                // The language code stays null unless the company has multi-language support, so a
                // model built without that support carries no language.
                int? titleBp = null;
                if(B1CompanyInfo.GetCompanyInfo().MultiLanguageSupport)
                {
                    titleBp = externalFormPrintingData.LangCode;
                }
                return new BusinessPartnerModel(bpCode, titleBp);
            }
            return new BusinessPartnerModel(null, null);
        }

        public static int? GetContactPersonCode(string eventFormType, ExternalFormPrintingData externalFormPrintingData)
        {
            // Custom printing is checked first, so its contact code wins even when the form type
            // is a document-printing one. An empty or non-numeric code such as "12a" yields null
            // rather than an error.
            if(externalFormPrintingData.ExternalPrintSource == ExternalPrintSource.CustomPrinting)
            {
                var contactCodeAsString = externalFormPrintingData.CustomPrintingData.ContactCode;
                int? contactCode = null;
                if(!string.IsNullOrEmpty(contactCodeAsString))
                {
                    int tryParseInt;
                    if(int.TryParse(contactCodeAsString, out tryParseInt))
                    {
                        contactCode = tryParseInt;
                    }
                }
                return contactCode;
            }
            if(ExternalFormPrintingController.IsFormTypeDocumentPrinting(eventFormType))
            {
                // The contact column is named differently in some tables. Any table not listed
                // below uses CntctCode.
                var contactField = "CntctCode";
                switch(externalFormPrintingData.Table)
                {
                    case "OOPR":
                        contactField = "CprCode";
                        break;
                    case "OSCL":
                        contactField = "ContctCode";
                        break;
                    case "OINS":
                        contactField = "contactCod";
                        break;
                }

                // Reads one column of the printed row, matching the table's primary key against
                // the document's DocEntry, and returns what GetValueAsInteger gives.
                var primaryKeyUid = SBO.ID.TableFields.GetPrimaryKeyFromTable(externalFormPrintingData.Table);
                var contactId = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(
                    $"SELECT {contactField} FROM {externalFormPrintingData.Table} WHERE {primaryKeyUid} = {externalFormPrintingData.DocumentData.DocEntry}");
                return contactId;
            }
            // Form types other than document printing have no contact person lookup and give null.
            return null;
        }
    }
}
