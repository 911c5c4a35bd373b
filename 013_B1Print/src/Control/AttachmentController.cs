using System;
using System.IO;
using B1Print.Control.Functions;
using CrystalDecisions.CrystalReports.Engine;
using B1Print.Model;
using SAPbobsCOM;
using SBO.DI;

namespace B1Print.Control
{
    /// <summary>
    /// Stores a report as an attachment of the client (the DI API's attachments object).
    /// </summary>
    public static class AttachmentController
    {
        /// <summary>
        /// Exports the report to a temporary file named after the attachment name and adds it as an
        /// attachment (a file of the same name is replaced); returns the attachment entry.
        /// </summary>
        public static int? CreateAttachment(ReportDocument reportDocument, string attachmentName, ReportExportType reportExportType)
        {
            string exportFolder = Path.Combine(Path.GetTempPath(), "B1PRINT_" + Guid.NewGuid());
            Directory.CreateDirectory(exportFolder);
            try
            {
                string exportFile = CrystalReportFileExporter.Export(reportDocument, reportExportType, exportFolder + "\\" + FileMapper.MakeFileSafe(attachmentName, "_"));

                Attachments2 attachments = (Attachments2)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oAttachments2);
                attachments.Lines.SourcePath = exportFolder;
                attachments.Lines.FileName = Path.GetFileNameWithoutExtension(exportFile);
                attachments.Lines.FileExtension = Path.GetExtension(exportFile).TrimStart('.');
                attachments.Lines.Override = BoYesNoEnum.tYES;
                if (attachments.Add() != 0)
                {
                    throw new Exception("Could not create the attachment: " + GetLastError.ErrorNumberAndDescription);
                }
                return Convert.ToInt32(GetNewObjectKey.KeyAsString);
            }
            finally
            {
                Directory.Delete(exportFolder, true);
            }
        }
    }
}
