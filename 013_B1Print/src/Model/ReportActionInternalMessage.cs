/*
 * Holds the settings of an internal-message report action. These cover the recipient users,
 * subject, text and DI API priority, an optional internal link with title and description, and
 * whether the report is attached and with which format and file template. Values are set once in
 * the constructor.
 */
using SAPbobsCOM;

namespace B1Print.Model
{
    public class ReportActionInternalMessage
    {
        /// <summary>
        /// All recipient users in one string, not a list.
        /// </summary>
        public string Users { get; private set; }
        public string Subject { get; private set; }
        public string Message { get; private set; }
        public BoMsgPriorities Priority { get; private set; }
        /// <summary>
        /// InternalLinkTitle and InternalLinkDescription belong to this link option.
        /// </summary>
        public bool AddInternalLink { get; private set; }
        public string InternalLinkTitle { get; private set; }
        public string InternalLinkDescription { get; private set; }
        public bool AttachReport { get; private set; }
        public ReportExportType AttachReportType { get; private set; }
        public string AttachReportTemplate { get; private set; }

        public ReportActionInternalMessage(string users, string subject, string message, BoMsgPriorities priority, bool addInternalLink, string internalLinkTitle, string internalLinkDescription, bool attachReport, string attachReportTemplate, ReportExportType attachReportType)
        {
            AddInternalLink = addInternalLink;
            AttachReport = attachReport;
            AttachReportTemplate = attachReportTemplate;
            AttachReportType = attachReportType;
            InternalLinkDescription = internalLinkDescription;
            InternalLinkTitle = internalLinkTitle;
            Message = message;
            Priority = priority;
            Subject = subject;
            Users = users;
        }
    }
}
