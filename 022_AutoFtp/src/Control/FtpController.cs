/*
 * Routes a configuration by its Operation: the two download operations go to
 * DownloadController.HandleDownload and the three upload operations go to
 * UploadController.HandleUpload. Any other value, such as an unmatched number cast from
 * Config.xml, throws ArgumentOutOfRangeException.
 */
using System;
using AutoFtp.Model;

namespace AutoFtp.Control
{
    internal class FtpController
    {
        public static void Execute(FtpConfiguration config)
        {
            switch(config.Operation)
            {
                case OperationType.Download:

                case OperationType.DownloadWithDelete:

                    DownloadController.HandleDownload(config);

                    break;

                case OperationType.Upload:

                case OperationType.UploadWithDelete:

                case OperationType.UploadAndArchive:

                    UploadController.HandleUpload(config);

                    break;

                default:                
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
