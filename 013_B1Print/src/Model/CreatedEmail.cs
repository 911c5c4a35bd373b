using System.Collections.Generic;
using Elderix.Utilities;

namespace B1Print.Model
{
    /// <summary>
    /// An e-mail made by an e-mail action, queued until the run's actions are done: recipients,
    /// texts, exported and additional attachments, the temporary folder of the export, and the run
    /// it belongs to.
    /// </summary>
    public class CreatedEmail
    {
        public CreatedEmail(List<EmailElement> emails, string subject, string body, List<string> attachments, List<string> additionalAttachments, ReportAction reportAction,
            string randomFoldePath, ExternalFormPrintingData externalFormPrintingData, string runGuid, string smtpFromEmail)
        {
            Emails = emails;
            Subject = subject;
            Body = body;
            Attachments = attachments;
            AdditionalAttachments = additionalAttachments;
            ReportAction = reportAction;
            RandomFoldePath = randomFoldePath;
            ExternalFormPrintingData = externalFormPrintingData;
            RunGuid = runGuid;
            SmtpFromEmail = smtpFromEmail;
        }

        public List<EmailElement> Emails { get; private set; }
        public string Subject { get; private set; }
        public string Body { get; private set; }
        public List<string> Attachments { get; private set; }
        public List<string> AdditionalAttachments { get; private set; }
        public ReportAction ReportAction { get; private set; }
        public string RandomFoldePath { get; private set; }
        public ExternalFormPrintingData ExternalFormPrintingData { get; private set; }
        public string RunGuid { get; private set; }
        public string SmtpFromEmail { get; private set; }
    }
}
