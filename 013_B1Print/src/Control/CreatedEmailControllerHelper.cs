/*
 * Sends report e-mails through Outlook, SMTP or Exchange and removes the temporary files behind
 * them. Both entry points feed the private SendEmail: one handles a single created e-mail and the
 * other a grouped one. That method merges the attachment lists, applies the forced-recipient
 * setting from the base configuration, then picks a sender by execution source and delivery
 * method. A single e-mail deletes its attachments and random folder right after sending, whether
 * or not sending succeeded. Grouped e-mails keep their files until CleanupAfterGroupEmail runs for
 * the whole collection. AddExecutionError turns a failure into an execution-error entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using B1Print.Model;
using Elderix.Utilities;
using Elderix.Utilities.Smtp;

namespace B1Print.Control
{
    public static class CreatedEmailControllerHelper
    {
        /// <summary>
        /// Keeps the first occurrence of each path in input order, using exact, case-sensitive
        /// string comparison, so {a, b, a} gives {a, b}. The Where filter is evaluated lazily
        /// during the foreach, so each check sees the items already added to result.
        /// </summary>
        private static IEnumerable<string> RemoveDuplicateAdditionalAttachments(IEnumerable<string> additionalAttachments)
        {
            var result = new List<string>();
            foreach (string additionalAttachment in additionalAttachments.Where(additionalAttachment => !result.Contains(additionalAttachment)))
            {
                result.Add(additionalAttachment);
            }

            return result;
        }

        /// <summary>
        /// The emails argument is the caller's own list, and the forced-recipient branch clears and
        /// refills it, so afterwards the caller's list holds the recipient actually used.
        /// </summary>
        private static void SendEmail(ExecutionSource executionSource, ReportActionEmail reportActionEmail, IEnumerable<string> attachments, IEnumerable<string> additionalAttachmentsList, List<EmailElement> emails, string subject, string body, string fromEmail)
        {
            var attachmentsList = new List<string>(attachments);
            // Generated attachments come first, then the additional ones; no duplicates are
            // removed at this point.
            attachmentsList.AddRange(additionalAttachmentsList);

            // When forcing is on, the message goes only to the configured force address, and the
            // real recipients are written at the top of the body instead.
            if (BaseConfigurationController.GetBaseConfiguration().ForceEmailEnabled)
            {
                StringBuilder sb = new StringBuilder();
                foreach (EmailElement emailElement in emails)
                {
                    if (reportActionEmail.BodyFormat == EmailBodyFormat.Html)
                    {
                        // HTML bodies ignore plain line breaks, so each recipient also gets a
                        // <br/>; AppendLine's newline serves plain text. The list ends with a
                        // newline, which is the only separator before the original body.
                        sb.AppendLine(emailElement + "<br/>");
                    }
                    else
                    {
                        sb.AppendLine(emailElement.ToString());
                    }
                }

                body = "Original emails: " + sb + body;
                
                // Clearing changes the list passed in, so the recipient text returned by the
                // public methods reports the forced address as a single entry of type To.
                emails.Clear();
                emails.Add(new EmailElement(EmailType.To, BaseConfigurationController.GetBaseConfiguration().ForceEmail));
            }

            // Window runs read DeliveryMethod and the client-side configurations, and Server runs
            // read DeliveryMethodServer and the configurations ending in Server; any other source
            // throws.
            switch (executionSource)
            {
                case ExecutionSource.Window:
                    {
                        switch (reportActionEmail.DeliveryMethod)
                        {
                            case EmailDeliveryMethod.Outlook:
                                // The base configuration chooses between the two Outlook senders,
                                // and both get the same arguments.
                                if (BaseConfigurationController.GetBaseConfiguration().OutlookSendUsingNewApi)
                                {
                                    Functions.Outlook2013EmailSender.CreateEmail(emails,
                                                                         subject,
                                                                         body,
                                                                         attachmentsList,
                                                                         reportActionEmail.OutlookDraftOption,
                                                                         reportActionEmail.BodyFormat);
                                }
                                else
                                {
                                    Functions.OutlookEmailSender.CreateEmail(emails,
                                                                             subject,
                                                                             body,
                                                                             attachmentsList,
                                                                             reportActionEmail.OutlookDraftOption,
                                                                             reportActionEmail.BodyFormat);
                                }
                                break;
                            case EmailDeliveryMethod.Smtp:
                                // HTML is requested for every body format other than PlainText.
                                // The sender address is the fromEmail argument taken from the
                                // e-mail object, unlike the server branch below.
                                SmtpEmailSender.SendEmail(emails,
                                                          subject,
                                                          body,
                                                          reportActionEmail.BodyFormat != EmailBodyFormat.PlainText,
                                                          attachmentsList,
                                                          fromEmail,
                                                          reportActionEmail.SmtpConfiguration.UseAuthentication,
                                                          reportActionEmail.SmtpConfiguration.UseSsl,
                                                          reportActionEmail.SmtpConfiguration.Server,
                                                          reportActionEmail.SmtpConfiguration.Port,
                                                          reportActionEmail.SmtpConfiguration.Domain,
                                                          reportActionEmail.SmtpConfiguration.Username,
                                                          reportActionEmail.SmtpConfiguration.Password);
                                break;
                                
                            case EmailDeliveryMethod.Exchange:
                                ExchangeController.SendEmail(reportActionEmail.ExchangeConfiguration,
                                                             emails, subject, body, attachmentsList, 
                                                             reportActionEmail.ExchangeDraft,
                                                             reportActionEmail.BodyFormat);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    break;

                case ExecutionSource.Server:
                    {
                        // There is no Outlook case here, so a server run set to Outlook reaches
                        // the default branch and throws.
                        switch (reportActionEmail.DeliveryMethodServer)
                        {
                            case EmailDeliveryMethod.Smtp:
                                // Server SMTP takes its sender address from
                                // SmtpConfigurationServer.FromEmail rather than from the fromEmail
                                // argument.
                                SmtpEmailSender.SendEmail(emails,
                                                           subject,
                                                           body,
                                                           reportActionEmail.BodyFormat != EmailBodyFormat.PlainText,
                                                           attachmentsList,
                                                           reportActionEmail.SmtpConfigurationServer.FromEmail,
                                                           reportActionEmail.SmtpConfigurationServer.UseAuthentication,
                                                           reportActionEmail.SmtpConfigurationServer.UseSsl,
                                                           reportActionEmail.SmtpConfigurationServer.Server,
                                                           reportActionEmail.SmtpConfigurationServer.Port,
                                                           reportActionEmail.SmtpConfigurationServer.Domain,
                                                           reportActionEmail.SmtpConfigurationServer.Username,
                                                           reportActionEmail.SmtpConfigurationServer.Password);
                                break;

                            case EmailDeliveryMethod.Exchange:
                                ExchangeController.SendEmail(reportActionEmail.ExchangeConfigurationServer,
                                                             emails, subject, body, attachmentsList,
                                                             reportActionEmail.ExchangeDraft,
                                                             reportActionEmail.BodyFormat);
                                break;

                            default:
                                throw new ArgumentOutOfRangeException("DeliveryMethodServer", "No Server Delivery Method defined on Report Action Email");
                        }
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException("executionSource");
            }
        }

        /// <summary>
        /// Appends one error keyed by the run GUID. The label is the first recipient's address, or
        /// the subject when there are no recipients. When external form data carries a business
        /// partner card code, the label becomes "[code - address]" instead of "[address]".
        /// </summary>
        internal static void AddExecutionError(Exception e, List<KeyValuePair<string, ExecutionError>> executionErrors, CreatedEmail createdEmail)
        {
            string emailAddress = createdEmail.Subject;
            EmailElement emailElement = createdEmail.Emails.FirstOrDefault();
            if (emailElement != null)
            {
                emailAddress = emailElement.Address;
            }

            if (createdEmail.ExternalFormPrintingData != null && !String.IsNullOrEmpty(createdEmail.ExternalFormPrintingData.BpCardCode))
            {
                executionErrors.Add(new KeyValuePair<string, ExecutionError>(createdEmail.RunGuid, new ExecutionError(string.Format("Error performing action: [{0}] Could not send email: [{1} - {2}] ({3})", createdEmail.ReportAction, createdEmail.ExternalFormPrintingData.BpCardCode, emailAddress, e.Message), e)));
            }
            else
            {
                executionErrors.Add(new KeyValuePair<string, ExecutionError>(createdEmail.RunGuid, new ExecutionError(string.Format("Error performing action: [{0}] Could not send email: [{1}] ({2})", createdEmail.ReportAction, emailAddress, e.Message), e)));
            }
        }

        /// <summary>
        /// Sends the message, then in finally deletes the generated attachments and the random
        /// folder recursively, so the files are removed even when sending throws; the exception
        /// still reaches the caller. Additional attachments are not deleted. The result lists every
        /// final recipient as "[address (Type)] ", so two recipients give two bracketed parts, each
        /// followed by a space.
        /// </summary>
        internal static string SendEmail(CreatedEmail createdEmail, ExecutionSource executionSource)
        {
            try
            {
                SendEmail(executionSource, createdEmail.ReportAction.ReportActionEmail, createdEmail.Attachments, createdEmail.AdditionalAttachments, createdEmail.Emails, createdEmail.Subject, createdEmail.Body, createdEmail.SmtpFromEmail);
            }
            finally
            {
                //Clean up after generation email attachments
                foreach (string attachment in createdEmail.Attachments)
                {
                    System.IO.File.Delete(attachment);
                }
                //Clean up after random created folder
                if (System.IO.Directory.Exists(createdEmail.RandomFoldePath))
                {
                    System.IO.Directory.Delete(createdEmail.RandomFoldePath, true);
                }
            }
            return createdEmail.Emails.Aggregate(String.Empty, (current, emailElement) => (current + String.Format("[{0} ({1})] ", emailElement.Address, emailElement.Type)));
        }

        /// <summary>
        /// Sends one message to the group's single recipient, with duplicate additional attachments
        /// removed. Nothing is deleted here, so CleanupAfterGroupEmail must only run after the
        /// grouped e-mails of the collection have been sent, or their attachments would already be
        /// gone.
        /// </summary>
        internal static string SendGroupedEmail(GroupedEmail groupedEmail, ExecutionSource executionSource)
        {
            List<EmailElement> emails = new List<EmailElement> { groupedEmail.Email};

            ReportActionEmail reportActionEmail = groupedEmail.ReportActionEmail;

            SendEmail(executionSource, reportActionEmail, groupedEmail.Attachments, RemoveDuplicateAdditionalAttachments(groupedEmail.AdditionalAttachments), emails, groupedEmail.Subject, groupedEmail.Body, groupedEmail.SmtpFromEmail);
            return emails.Aggregate(String.Empty, (current, emailElement) => (current + String.Format("[{0} ({1})] ", emailElement.Address, emailElement.Type)));
        }

        /// <summary>
        /// Recursively deletes the folder of each generated attachment that still exists. Because
        /// the Where runs lazily inside the foreach, a later attachment whose folder was already
        /// deleted fails File.Exists and is skipped. Any exception is swallowed and ends the
        /// cleanup of the remaining e-mails.
        /// </summary>
        internal static void CleanupAfterGroupEmail(IEnumerable<GroupedEmail> groupedEmailCollection)
        {
            //Clean up after generation email attachments
            try
            {
                foreach (GroupedEmail groupedEmail in groupedEmailCollection)
                {
                    // create the folder path that points to the folder inside the temp - outlook folder
                    IEnumerable<string> foldersToDelete = groupedEmail.Attachments.Where(System.IO.File.Exists).Select(System.IO.Path.GetDirectoryName).Where(folder => folder != null);
                    foreach (string subFolder in foldersToDelete)
                    {
                        System.IO.Directory.Delete(subFolder, true);
                    }
                }
            }
            catch
            {
                // ignored
            }
        }
    }
}
