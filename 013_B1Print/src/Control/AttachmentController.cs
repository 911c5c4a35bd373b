using System;
using CrystalDecisions.CrystalReports.Engine;
using B1Print.Model;

namespace B1Print.Control
{
    /// <summary>
    /// Stores a report as an attachment of the client (the DI API's attachments object).
    /// </summary>
    public static class AttachmentController
    {
        public static int? CreateAttachment(ReportDocument reportDocument, string attachmentName, ReportExportType reportExportType)
        {
            throw new NotSupportedException("Attachments need the DI API's attachments object, which the DI stand-in does not have");
        }
    }
}
