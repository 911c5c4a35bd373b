/*
 * A derived class calls the protected SendEmails with a run's created e-mails. Each e-mail flagged
 * for grouping that has at least one address is queued in a grouped collection, and any other is
 * sent at once. A failure is recorded against the e-mail instead of ending the loop. After the
 * loop the queued groups are sent and cleaned up. Subscribers to Notify get a warning when sending
 * starts and a clear when it ends. The derived class decides how AddDeliveryLogEntry writes each
 * delivery-log row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1Print.Model;
using SBO.Enviroment;
using SBO.Logging;

namespace B1Print.Control
{
    /// <summary>
    /// Sends created e-mails, gathering grouped ones per recipient and sending them after the
    /// single ones; each sent e-mail gets a delivery-log row when the log is used. A run from a
    /// form and a run without one differ only in that row.
    /// </summary>
    public abstract class CreatedEmailController
    {
        /// <summary>
        /// Name put into the begin and end log entries, for example "B1P&amp;D: DiSendEmails -
        /// Begin" for the controller without a form.
        /// </summary>
        private readonly string _logName;
        private readonly ExtendedLogCategory _logCategory;
        /// <summary>
        /// Rebuilt by every SendEmails call and then read by SendGroupedEmails, so the two steps
        /// share it through the instance rather than through a parameter.
        /// </summary>
        private GroupedEmailCollection _groupedEmailCollection;

        public event NotificationDelegate Notify;

        public delegate void NotificationDelegate(NotificationEventArgs e);
        
        protected CreatedEmailController(string logName, ExtendedLogCategory logCategory)
        {
            _logName = logName;
            _logCategory = logCategory;
        }

        /// <summary>
        /// Writes the delivery-log row of a sent e-mail (of the run's form or, without one, of its
        /// form type).
        /// </summary>
        protected abstract void AddDeliveryLogEntry(string notes, ExternalFormPrintingData externalFormPrintingData);

        protected List<KeyValuePair<string, ExecutionError>> SendEmails(IEnumerable<CreatedEmail> createdEmails, ExecutionSource executionSource)
        {
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + _logName + "SendEmails - Begin", _logCategory);

            var executionErrors = new List<KeyValuePair<string, ExecutionError>>();
            // A fresh collection per call keeps groups queued by an earlier call from being sent
            // again.
            _groupedEmailCollection = new GroupedEmailCollection();

            // With no created e-mails, nothing is sent and no notification is raised; only the log
            // entries are written, and an empty error list is returned.
            if (createdEmails.Count() > 0)
            {
                CreateNotification(LRF.Translation.Emailing, NotificationType.Warning);

                foreach (var createdEmail in createdEmails)
                {
                    try
                    {
                        var reportActionEmail = createdEmail.ReportAction.ReportActionEmail;

                        // A grouped e-mail with no addresses has nothing to gather under, so it
                        // takes the single-send path.
                        if (reportActionEmail.GroupEmails && createdEmail.Emails.Count() > 0)
                        {
                            _groupedEmailCollection.Add(
                                createdEmail.Emails, 
                                createdEmail.Subject,
                                createdEmail.Body, 
                                createdEmail.Attachments,
                                createdEmail.AdditionalAttachments, 
                                reportActionEmail, 
                                createdEmail.ExternalFormPrintingData,
                                createdEmail.RunGuid,
                                executionSource,
                                createdEmail.SmtpFromEmail
                                );
                        }
                        else
                        {
                            var sentEmail = CreatedEmailControllerHelper.SendEmail(createdEmail, executionSource);

                            // The configuration is read again for each sent e-mail, so a change
                            // made during the run takes effect for the e-mails that follow.
                            if (BaseConfigurationController.GetBaseConfiguration().UseDeliveryLog)
                            {
                                var executionInformation = new PerformActionResult(string.Format(LRF.Translation.ToSubjectAttachments, sentEmail, createdEmail.Subject, createdEmail.Attachments.Count));
                                AddDeliveryLogEntry(executionInformation.Notes, createdEmail.ExternalFormPrintingData);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is recorded against this e-mail and the loop moves on to the
                        // next one.
                        CreatedEmailControllerHelper.AddExecutionError(ex, executionErrors, createdEmail);
                    }
                }

                // Groups are sent even after single sends have failed, and their errors go into
                // the same list.
                SendGroupedEmails(executionErrors, executionSource);

                // The clear is raised only when sending actually started, which pairs it with the
                // earlier warning.
                CreateNotification(string.Empty, NotificationType.Clear);
            }

            Log.WriteExtendedDefaultLogEntry("B1P&D: " + _logName + "SendEmails - End", _logCategory);
            
            return executionErrors;
        }

        private void SendGroupedEmails(List<KeyValuePair<string, ExecutionError>> executionErrors, ExecutionSource executionSource)
        {
            Log.WriteExtendedDefaultLogEntry("B1P&D: " + _logName + "SendGroupedEmails - Begin", _logCategory);

            foreach (var groupedEmail in _groupedEmailCollection)
            {
                try
                {
                    var sentEmail = CreatedEmailControllerHelper.SendGroupedEmail(groupedEmail, executionSource);

                    if(_groupedEmailCollection.Count() > 0 && BaseConfigurationController.GetBaseConfiguration().UseDeliveryLog)
                    {
                        var executionInformation = new PerformActionResult(string.Format(LRF.Translation.ToSubjectAttachments, sentEmail, groupedEmail.Subject, groupedEmail.Attachments.Count));
                        // A group can span several records, so its single log row is written
                        // against the first record's printing data, or null if the group has none.
                        AddDeliveryLogEntry(executionInformation.Notes, groupedEmail.ExternalFormPrintingData.FirstOrDefault());
                    }
                }
                catch (Exception ex)
                {
                    // Errors are keyed by the group's run GUID, and the message names the failing
                    // recipient's address.
                    executionErrors.Add(new KeyValuePair<string, ExecutionError>(groupedEmail.RunGuid,
                        new ExecutionError(string.Format("Error sending grouped email: [{0}] ({1})", groupedEmail.Email.Address, ex.Message), ex)));
                }
            }

            // Cleanup runs once, after every group has been tried, whether or not any of them
            // failed.
            CreatedEmailControllerHelper.CleanupAfterGroupEmail(_groupedEmailCollection);

            Log.WriteExtendedDefaultLogEntry("B1P&D: " + _logName + "SendGroupedEmails - End", _logCategory);
        }

        /// <summary>
        /// With no subscriber attached, notifications are dropped.
        /// </summary>
        private void CreateNotification(string message, NotificationType type)
        {
            if (Notify != null)
            {
                Notify(new NotificationEventArgs(message, type));
            }
        }
    }
}
