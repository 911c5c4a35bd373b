/*
 * Turns an e-mail action's recipients into address entries for the record a form shows. A direct
 * address gets its keywords filled from the form. The selected contact person is looked up from
 * the partner code and the form's CntctCode field. Every other recipient type is resolved from the
 * business partner. A value that is still SQL syntax is either expanded into several entries or
 * given one SQL replacement before it is added.
 */
using System.Collections.Generic;
using B1Print.Model;
using Elderix.Utilities;
using SBO.UI;

namespace B1Print.Control.UI
{
    /// <summary>
    /// The addresses of an e-mail action's recipients for the record a form shows.
    /// </summary>
    public static class UiEmailMapper
    {
        public static List<EmailElement> GetEmails(B1Form eventForm, IEnumerable<ReportActionEmailRecipient> recipients, string formDataObjectKey, BusinessPartnerModel businessPartnerModel, EventParameters eventParameters)
        {
            var emails = new List<EmailElement>();
            foreach (ReportActionEmailRecipient recipient in recipients)
            {
                string email;
                switch (recipient.EmailType)
                {
                    case RecipientEmailType.Direct:
                        email = UiKeywordMapper.ReplaceKeywords(eventForm, recipient.DirectEmail, formDataObjectKey, businessPartnerModel.Lang, eventParameters);
                        break;
                    case RecipientEmailType.SelectedContactPerson:
                        string table = SBO.ID.Table.GetFromFormType(eventForm.TypeEx);
                        // Without a table for the form type, or without that data source on the
                        // form, the contact code is empty and no lookup is made.
                        string contactCode = table != null && eventForm.DBDatasources.Contains(table) ? eventForm.DBDatasources[table].GetValueAsString("CntctCode").Trim() : string.Empty;
                        // A missing partner code or contact code gives null, and the recipient is
                        // skipped below.
                        email = string.IsNullOrEmpty(businessPartnerModel.BpCode) || contactCode == string.Empty ? null : EmailMapperHelper.GetEmailFromSelectedContactPerson(businessPartnerModel.BpCode, contactCode);
                        break;
                    default:
                        email = EmailMapperHelper.GetEmailFromEmailType(businessPartnerModel, recipient);
                        break;
                }

                // Skipped recipients add nothing, so the result can be empty.
                if (string.IsNullOrEmpty(email))
                {
                    continue;
                }

                if (EmailMapperHelper.IsSqlMultiPrefixed(email))
                {
                    foreach (string mail in EmailMapperHelper.HandleSpecialSqlMultiReplacement(email))
                        EmailMapperHelper.AddEmailToResult(recipient, emails, mail);
                }
                else
                {
                    EmailMapperHelper.AddEmailToResult(recipient, emails, SBO.Businesslogic.B1DynamicSyntax.HandleSpecialSqlReplacement(email));
                }
            }

            return emails;
        }
    }
}
