/*
 * Builds the list of email addresses for a report action's recipients. GetEmails picks a source by
 * each recipient's email type. Direct addresses are resolved per form type by GetDirectEmail. The
 * selected contact person is looked up from the business partner and contact code. Other types go
 * to EmailMapperHelper. A non-null result carrying the SQL multi prefix is expanded into several
 * addresses; otherwise it is added as one. Direct addresses get keyword replacement before dynamic
 * syntax, so keywords are resolved before field values are read from the database.
 */
using System.Collections.Generic;
using B1Print.Model;
using Elderix.Utilities;
using SBO.Businesslogic;
using SBO.DataAccess;

namespace B1Print.Control.DI
{
    public static class DiEmailMapper
    {
        public static List<EmailElement> GetEmails(string eventFormType, IEnumerable<ReportActionEmailRecipient> recipients, ExternalFormPrintingData externalFormPrintingData, BusinessPartnerModel businessPartnerModel, ExecutionSource executionSource)
        {
            var emails = new List<EmailElement>();
            foreach(var recipient in recipients)
            {
                // A recipient whose lookup gives null adds nothing, so the result can be shorter
                // than the recipient list, or empty.
                var email = (string)null;
                if(recipient.EmailType == RecipientEmailType.Direct)
                {
                    email = GetDirectEmail(eventFormType, externalFormPrintingData, recipient, executionSource);
                }
                else if(recipient.EmailType == RecipientEmailType.SelectedContactPerson)
                {
                    // Both a business partner code and a contact code are required; if either is
                    // missing, the recipient is skipped.
                    var contactCode = DiBusinessPartnerMapper.GetContactPersonCode(eventFormType, externalFormPrintingData);
                    if(!string.IsNullOrEmpty(businessPartnerModel.BpCode) && contactCode != null)
                    {
                        email = EmailMapperHelper.GetEmailFromSelectedContactPerson(businessPartnerModel.BpCode, contactCode);
                    }
                }
                else
                {
                    email = EmailMapperHelper.GetEmailFromEmailType(businessPartnerModel, recipient);
                }
                if(email != null)
                {
                    // A multi-prefixed value can produce several entries for one recipient, and
                    // each is added through AddEmailToResult.
                    if(EmailMapperHelper.IsSqlMultiPrefixed(email))
                    {
                        var emailList = EmailMapperHelper.HandleSpecialSqlMultiReplacement(email);
                        foreach(var mail in emailList)
                            EmailMapperHelper.AddEmailToResult(recipient, emails, mail);
                    }
                    else
                        EmailMapperHelper.AddEmailToResult(recipient, emails, email);
                }
            }
            return emails;
        }

        /// <summary>
        /// Branches are tried in a fixed order: document printing, account balance and its preview,
        /// dunning wizard, internal, then the custom printing source. Because the form-type checks
        /// come first, a custom print with a document form type takes the document branch. If
        /// nothing matches, null is returned and the recipient yields no email.
        /// </summary>
        static string GetDirectEmail(string eventFormType, ExternalFormPrintingData externalFormPrintingData, ReportActionEmailRecipient recipient,
            ExecutionSource executionSource)
        {
            string email = null;
            string formType = eventFormType;
            #region DocumentPrinting
            if(ExternalFormPrintingController.IsFormTypeDocumentPrinting(formType))
            {
                email = GetEmailFromDocumentPrinting(recipient, formType, externalFormPrintingData, executionSource);
            }
            #endregion
            #region AccountBalancePrinting
            else if(ExternalFormPrintingController.IsFormTypeAccountBalancePrinting(formType)
                || ExternalFormPrintingController.IsFormTypeAccountBalancePreviewPrinting(formType))
            {
                email = GetEmailFromAccountBalancePrinting(recipient, formType, externalFormPrintingData, executionSource);
            }
            #endregion
            #region DunningWizard
            else if(ExternalFormPrintingController.IsFormTypeDunningWizard(formType))
            {
                email = GetEmailFromDunningWizard(recipient, formType, externalFormPrintingData, executionSource);
            }
            #endregion
            #region Internal Print
            else if(ExternalFormPrintingController.IsFormTypeInternal(formType))
            {
                // Internal prints only get company keywords replaced. No keyword mapping or record
                // lookup is done here.
                email = ExternalFormPrintingController.TransformSpecialCompanyKeywords(recipient.DirectEmail);
            }
            #endregion
            else if(externalFormPrintingData.ExternalPrintSource == ExternalPrintSource.CustomPrinting)
            {
                // Custom printing uses the form type stored in its own print data, not the
                // event's, for both steps.
                email = DiKeywordMapper.ReplaceKeywords(externalFormPrintingData.CustomPrintingData.FormType, recipient.DirectEmail, externalFormPrintingData, executionSource);
                email = ExternalFormPrintingController.TransformDynamicSyntax(externalFormPrintingData.CustomPrintingData.FormType, email, externalFormPrintingData);
            }
            return email;
        }

        /// <summary>
        /// Keywords are replaced using the event form type. Dynamic syntax uses the form type
        /// derived from the print table, which falls back to the event form type when the table has
        /// no mapping.
        /// </summary>
        static string GetEmailFromAccountBalancePrinting(ReportActionEmailRecipient recipient, string formType, ExternalFormPrintingData externalFormPrintingData,
            ExecutionSource executionSource)
        {
            var formTypeFromTable = ExternalFormPrintingController.GetFormTypeFromTable(formType, externalFormPrintingData);
            var email = DiKeywordMapper.ReplaceKeywords(formType, recipient.DirectEmail, externalFormPrintingData, executionSource);
            email = ExternalFormPrintingController.TransformDynamicSyntax(formTypeFromTable, email, externalFormPrintingData);
            return email;
        }

        /// <summary>
        /// For documents, the dynamic-syntax form type comes from
        /// CorrectFormTypeForExternalPrinting, which maps the print table to its form type.
        /// </summary>
        static string GetEmailFromDocumentPrinting(ReportActionEmailRecipient recipient, string formType, ExternalFormPrintingData externalFormPrintingData,
            ExecutionSource executionSource)
        {
            var info = ExternalFormPrintingController.CorrectFormTypeForExternalPrinting(formType, externalFormPrintingData);
            var email = DiKeywordMapper.ReplaceKeywords(formType, recipient.DirectEmail, externalFormPrintingData, executionSource);
            email = ExternalFormPrintingController.TransformDynamicSyntax(info, email, externalFormPrintingData);
            return email;
        }

        /// <summary>
        /// Uses the same two steps as account balance: keyword mapping with the event form type,
        /// then dynamic syntax with the table-derived one.
        /// </summary>
        static string GetEmailFromDunningWizard(ReportActionEmailRecipient recipient, string formType, ExternalFormPrintingData externalFormPrintingData,
            ExecutionSource executionSource)
        {
            string email;
            var formTypeFromTable = ExternalFormPrintingController.GetFormTypeFromTable(formType, externalFormPrintingData);
            email = DiKeywordMapper.ReplaceKeywords(formType, recipient.DirectEmail, externalFormPrintingData, executionSource);
            email = ExternalFormPrintingController.TransformDynamicSyntax(formTypeFromTable, email, externalFormPrintingData);
            return email;
        }
    }
}
