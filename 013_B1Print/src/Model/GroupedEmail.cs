/*
 * Builds the list of outgoing emails for a run by merging recipients that should share one
 * message. GroupedEmailCollection.Add takes a batch of recipients with one subject, body,
 * attachment set and form-printing record. For each recipient it either starts a new GroupedEmail
 * or folds the batch into a matching one. The execution source picks the matching rules: External
 * uses the server-side delivery settings of ReportActionEmail and Window uses the client-side
 * ones. In both, the group type decides whether the run GUID must also match. Callers then
 * enumerate the collection to get each message once, with its merged attachments and every
 * printing record that went into it.
 */
using System.Collections.Generic;
using System.Linq;
using Elderix.Utilities;

namespace B1Print.Model
{
    /// <summary>
    /// One outgoing message for one recipient. Its property setters are private, but the three
    /// lists stay mutable, and GroupedEmailCollection.Add appends to them when later batches merge
    /// in. Subject, Body, RunGuid and the other values keep what the first batch that created the
    /// message gave them.
    /// </summary>
    public class GroupedEmail
    {
        /// <summary>
        /// Stores the lists as given, without copying; GroupedEmailCollection passes fresh copies,
        /// so merging never alters the caller's lists.
        /// </summary>
        public GroupedEmail(EmailElement email, string subject, string body, List<string> attachments, List<string> additionalAttachments, ReportActionEmail reportActionEmail, List<ExternalFormPrintingData> externalFormPrintingData, string runGuid, string smtpFromEmail)
        {
            ExternalFormPrintingData = externalFormPrintingData;
            RunGuid = runGuid;
            SmtpFromEmail = smtpFromEmail;
            Email = email;
            Subject = subject;
            Body = body;
            Attachments = attachments;
            ReportActionEmail = reportActionEmail;
            AdditionalAttachments = additionalAttachments;
        }

        public ReportActionEmail ReportActionEmail { get; private set; }
        public EmailElement Email { get; private set; }
        public string Subject { get; private set; }
        public string Body { get; private set; }
        public List<string> Attachments { get; private set; }
        public List<string> AdditionalAttachments { get; private set; }
        /// <summary>
        /// One entry per batch merged into this message, in merge order. An entry is null when its
        /// batch had no printing data. Matching reads only the first entry's BpCardCode.
        /// </summary>
        public List<ExternalFormPrintingData> ExternalFormPrintingData { get; private set; }
        /// <summary>
        /// Compared only by DocLevel matching; BpLevel groups can span runs.
        /// </summary>
        public string RunGuid { get; private set; }
        /// <summary>
        /// Sender address; matching compares it only for SMTP delivery.
        /// </summary>
        public string SmtpFromEmail { get; private set; }
    }

    /// <summary>
    /// Keeps messages in insertion order and exposes them only through Add and enumeration, so
    /// outside code cannot remove or reorder them.
    /// </summary>
    public class GroupedEmailCollection : IEnumerable<GroupedEmail>
    {
        private readonly List<GroupedEmail> _groupedEmails;

        public GroupedEmailCollection()
        {
            _groupedEmails = new List<GroupedEmail>();
        }

        /// <summary>
        /// Handles each recipient in emails on its own, so one batch can create some messages and
        /// extend others. Example: with recipients A and B, where A already has a matching message,
        /// B gets a new message and the batch merges into A's. An empty emails sequence changes
        /// nothing.
        /// </summary>
        public void Add(IEnumerable<EmailElement> emails, string subject, string body, List<string> attachments, List<string> additionalAttachments, ReportActionEmail reportActionEmail, ExternalFormPrintingData externalFormPrintingData, string guid, ExecutionSource executionSource, string fromEmail)
        {
            foreach (EmailElement e in emails)
            {
                // A null printing record is matched as an empty BP code, so it can join a message
                // whose first record has code string.Empty or whose first record is null.
                GroupedEmail existingMatch = GetExistingMatch(executionSource, e, reportActionEmail, externalFormPrintingData == null ? string.Empty : externalFormPrintingData.BpCardCode, guid, fromEmail);

                if (existingMatch == null)
                {
                    // The same attachments lists are passed for every recipient in this loop.
                    // Without these copies, two new messages would share one list, and a later
                    // merge into one of them would also change the other.
                    var attachmentCopy = new List<string>();
                    attachmentCopy.AddRange(attachments);
                    var additionalAttachmentCopy = new List<string>();
                    additionalAttachmentCopy.AddRange(additionalAttachments);

                    // The record is kept even when null, so FirstOrDefault() can later return
                    // null, and the BP check then accepts any code.
                    var externalFormPrintingDatasCopy = new List<ExternalFormPrintingData> { externalFormPrintingData };
                    _groupedEmails.Add(new GroupedEmail(e, subject, body, attachmentCopy, additionalAttachmentCopy, reportActionEmail, externalFormPrintingDatasCopy, guid, fromEmail));
                }
                else
                {
                    // Adds only paths not already present, using case-sensitive string equality,
                    // so merging the same file twice keeps one entry. Duplicates inside the first
                    // batch of a new message are not removed.
                    foreach (string attachment in attachments)
                    {
                        if (!existingMatch.Attachments.Contains(attachment))
                        {
                            existingMatch.Attachments.Add(attachment);
                        }
                    }

                    foreach (string attachment in additionalAttachments)
                    {
                        if (!existingMatch.AdditionalAttachments.Contains(attachment))
                        {
                            existingMatch.AdditionalAttachments.Add(attachment);
                        }
                    }

                    // Unlike attachments, printing records are appended without a duplicate check,
                    // so this list grows by one for each merged batch.
                    existingMatch.ExternalFormPrintingData.Add(externalFormPrintingData);
                }
            }
        }

        /// <summary>
        /// Routes to the server or client matcher; any other ExecutionSource value throws before
        /// the collection is searched.
        /// </summary>
        private GroupedEmail GetExistingMatch(ExecutionSource executionSource, EmailElement emailElement, ReportActionEmail reportActionEmail, string bpCardCode, string guid, string fromEmail)
        {
            switch (executionSource)
            {
                case ExecutionSource.External:
                    return ExistingMatchServer(emailElement, reportActionEmail, bpCardCode, guid, fromEmail);
                case ExecutionSource.Window:
                    return ExistingMatchClient(emailElement, reportActionEmail, bpCardCode, guid, fromEmail);
                default:
                    throw new System.ArgumentOutOfRangeException("executionSource");
            }
        }

        /// <summary>
        /// Returns the first stored message, in insertion order, that uses the same client
        /// DeliveryMethod and passes the checks for the incoming GroupType, or null when none does.
        /// DocLevel also requires the same run GUID and BpLevel does not, so BpLevel can merge
        /// across runs. Every case also requires a matching or absent first BP code and the same
        /// Email by ==. It then checks the delivery-specific setting: OutlookDraftOption for
        /// Outlook, SmtpConfiguration plus the sender for SMTP, and ExchangeConfiguration for
        /// Exchange.
        /// </summary>
        private GroupedEmail ExistingMatchClient(EmailElement emailElement, ReportActionEmail reportActionEmail, string bpCardCode, string guid, string fromEmail)
        {
            // The group type and delivery method switched on below come from the incoming action;
            // this filter ensures the stored message has the same delivery method. If no stored
            // message passes the filter, the loop body never runs, so an unknown group type or
            // method returns null instead of throwing.
            foreach (GroupedEmail groupedEmail in _groupedEmails.Where(groupedEmail => reportActionEmail.DeliveryMethod == groupedEmail.ReportActionEmail.DeliveryMethod))
            {
                switch (reportActionEmail.GroupType)
                {
                    case GroupType.DocLevel:
                        switch (reportActionEmail.DeliveryMethod)
                        {
                            case EmailDeliveryMethod.Outlook:
                                if (groupedEmail.RunGuid == guid)
                                {
                                    // Passes when the stored message has no printing record or its
                                    // first record's BpCardCode equals bpCardCode. Example: a
                                    // stored first code C1 with an incoming C1 passes; an incoming
                                    // C2 fails, so a new message is started.
                                    if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                    {
                                        if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.OutlookDraftOption == reportActionEmail.OutlookDraftOption)
                                        {
                                            return groupedEmail;
                                        }
                                    }
                                }
                                break;
                            case EmailDeliveryMethod.Smtp:
                                if (groupedEmail.RunGuid == guid)
                                {
                                    if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                    {
                                        // SMTP also requires the same sender address, so one
                                        // recipient gets a separate message for each from-address,
                                        // even within a run.
                                        if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.SmtpConfiguration == reportActionEmail.SmtpConfiguration && groupedEmail.SmtpFromEmail == fromEmail)
                                        {
                                            return groupedEmail;
                                        }
                                    }
                                }
                                break;
                            case EmailDeliveryMethod.Exchange:
                                if (groupedEmail.RunGuid == guid)
                                {
                                    if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                    {
                                        if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.ExchangeConfiguration == reportActionEmail.ExchangeConfiguration)
                                        {
                                            return groupedEmail;
                                        }
                                    }
                                }
                                break;
                            default:
                                throw new System.ArgumentOutOfRangeException();
                        }
                        break;

                    // Same checks as DocLevel, without the run GUID test.
                    case GroupType.BpLevel:
                        switch (reportActionEmail.DeliveryMethod)
                        {
                            case EmailDeliveryMethod.Outlook:
                                if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                {
                                    if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.OutlookDraftOption == reportActionEmail.OutlookDraftOption)
                                    {
                                        return groupedEmail;
                                    }
                                }
                                break;
                            case EmailDeliveryMethod.Smtp:
                                if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                {
                                    if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.SmtpConfiguration == reportActionEmail.SmtpConfiguration && groupedEmail.SmtpFromEmail == fromEmail)
                                    {
                                        return groupedEmail;
                                    }
                                }
                                break;
                            case EmailDeliveryMethod.Exchange:
                                if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                {
                                    if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.ExchangeConfiguration == reportActionEmail.ExchangeConfiguration)
                                    {
                                        return groupedEmail;
                                    }
                                }
                                break;
                            default:
                                throw new System.ArgumentOutOfRangeException();
                        }
                        break;

                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of ExistingMatchClient for external runs. It filters on DeliveryMethodServer and
        /// compares OutlookDraftServer, SmtpConfigurationServer and ExchangeConfigurationServer
        /// instead of the client settings. The GUID, BP code, recipient and sender rules are the
        /// same.
        /// </summary>
        private GroupedEmail ExistingMatchServer(EmailElement emailElement, ReportActionEmail reportActionEmail, string bpCardCode, string guid, string fromEmail)
        {
            foreach (GroupedEmail groupedEmail in _groupedEmails.Where(groupedEmail => reportActionEmail.DeliveryMethodServer == groupedEmail.ReportActionEmail.DeliveryMethodServer))
            {
                switch (reportActionEmail.GroupType)
                {
                    case GroupType.DocLevel:
                        switch (reportActionEmail.DeliveryMethodServer)
                        {
                            case EmailDeliveryMethod.Outlook:
                                if (groupedEmail.RunGuid == guid)
                                {
                                    if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                    {
                                        if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.OutlookDraftServer == reportActionEmail.OutlookDraftServer)
                                        {
                                            return groupedEmail;
                                        }
                                    }
                                }
                                break;
                            case EmailDeliveryMethod.Smtp:
                                if (groupedEmail.RunGuid == guid)
                                {
                                    if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                    {
                                        if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.SmtpConfigurationServer == reportActionEmail.SmtpConfigurationServer && groupedEmail.SmtpFromEmail == fromEmail)
                                        {
                                            return groupedEmail;
                                        }
                                    }
                                }
                                break;
                            case EmailDeliveryMethod.Exchange:
                                if (groupedEmail.RunGuid == guid)
                                {
                                    if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                    {
                                        if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.ExchangeConfigurationServer == reportActionEmail.ExchangeConfigurationServer)
                                        {
                                            return groupedEmail;
                                        }
                                    }
                                }
                                break;
                            default:
                                throw new System.ArgumentOutOfRangeException();
                        }
                        break;

                    case GroupType.BpLevel:
                        switch (reportActionEmail.DeliveryMethodServer)
                        {
                            case EmailDeliveryMethod.Outlook:
                                if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                {
                                    if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.OutlookDraftServer == reportActionEmail.OutlookDraftServer)
                                    {
                                        return groupedEmail;
                                    }
                                }
                                break;
                            case EmailDeliveryMethod.Smtp:
                                if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                {
                                    if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.SmtpConfigurationServer == reportActionEmail.SmtpConfigurationServer && groupedEmail.SmtpFromEmail == fromEmail)
                                    {
                                        return groupedEmail;
                                    }
                                }
                                break;
                            case EmailDeliveryMethod.Exchange:
                                if (groupedEmail.ExternalFormPrintingData == null || groupedEmail.ExternalFormPrintingData.FirstOrDefault() == null || groupedEmail.ExternalFormPrintingData.First().BpCardCode == bpCardCode)
                                {
                                    if (groupedEmail.Email == emailElement && groupedEmail.ReportActionEmail.ExchangeConfigurationServer == reportActionEmail.ExchangeConfigurationServer)
                                    {
                                        return groupedEmail;
                                    }
                                }
                                break;
                            default:
                                throw new System.ArgumentOutOfRangeException();
                        }
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
            return null;
        }

        /// <summary>
        /// Enumerates the live list, so calling Add during enumeration makes the List&lt;T&gt;
        /// enumerator throw.
        /// </summary>
        public IEnumerator<GroupedEmail> GetEnumerator()
        {
            return _groupedEmails.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }


}
