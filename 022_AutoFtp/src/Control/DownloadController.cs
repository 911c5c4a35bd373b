/*
 * Downloads the files in one remote FTP folder into a local folder and can delete each remote file
 * afterwards. It checks the required settings, tests the connection, lists remote files matching
 * the filter, and copies them one at a time, logging each step through LogController. Exceptions
 * go to the caller instead of being caught here.
 */
using Elderix.Ftp;
using System;
using System.IO;
using AutoFtp.Model;

namespace AutoFtp.Control
{
    internal class DownloadController
    {
        /// <summary>
        /// Validation runs before any connection or log entry, in the order server, username,
        /// password, local folder; the first empty value throws.
        /// </summary>
        public static void HandleDownload(FtpConfiguration config)
        {
            if (string.IsNullOrEmpty(config.Server))
                throw new Exception("Please provide a server address");

            if (string.IsNullOrEmpty(config.Username))
                throw new Exception("Please provide a username");

            if (string.IsNullOrEmpty(config.Password))
                throw new Exception("Please provide a password");            

            if (string.IsNullOrEmpty(config.LocalFolder))
                throw new Exception("Please provide a local folder");

            LogController.WriteDefaultLogEntry("Starting FTP operation (Download)");

            FtpClient client = new FtpClient(config.Server, config.Username, config.Password, false, config.UsePassive)
            {
                CurrentDirectory = config.RemoteFolder,
                Port = config.Port
            };

            if (!client.TestConnection())
                throw new Exception("Could not connect to the server: " + client.LastError);
            
            var filter = config.Filter;

            LogController.WriteDefaultLogEntry(string.Format("Checking for files with extension: {0}", filter));

            // ".*" and "*.*" are replaced with an empty string before listing. The log line above
            // still shows the filter as configured.
            if (filter == @".*" || filter == @"*.*")
                filter = string.Empty;
            
            var remoteFiles = client.ListDirectory(config.RemoteFolder, filter);

            var localFolder = config.LocalFolder;

            // The trailing backslash lets file names be appended directly, and localRoot becomes
            // the prefix that every target path must start with.
            if (!localFolder.EndsWith(@"\"))
                localFolder += @"\";

            var localRoot = Path.GetFullPath(localFolder);

            var remoteDirectory = config.RemoteFolder;
            
            // A null remote folder stays null, so remotePath is then just the file name.
            if (remoteDirectory != null && !remoteDirectory.EndsWith(@"/"))
                remoteDirectory += @"/";

            try
            {
                // Any failure while creating the folder is swallowed here.
                if (!Directory.Exists(localFolder))
                    Directory.CreateDirectory(localFolder);

            }
            catch { }

            LogController.WriteDefaultLogEntry(string.Format("Found {0} files to download", remoteFiles.Length));
            
            foreach (var remoteFile in remoteFiles)
            {
                var remotePath = remoteDirectory + remoteFile;
                var localPath = localFolder + remoteFile;

                // GetFullPath resolves ".." segments. A listed name such as "..\x.txt" under
                // "C:\in\" resolves to "C:\x.txt", fails the prefix test and is skipped. The
                // trailing backslash keeps "C:\inbox\a" from matching the root "C:\in\".
                if (!Path.GetFullPath(localPath).StartsWith(localRoot, StringComparison.OrdinalIgnoreCase))
                {
                    LogController.WriteDefaultLogEntry(string.Format("Skipped {0}: it does not resolve to a path inside {1}", remotePath, localFolder));
                    continue;
                }

                switch(config.Operation)
                {
                    case OperationType.Download:

                        client.DownloadFile(remotePath, localPath, true);

                        LogController.WriteDefaultLogEntry(string.Format("Downloaded {0} to {1}", remotePath, localPath));

                        break;

                    case OperationType.DownloadWithDelete:

                        client.DownloadFile(remotePath, localPath, true);
                        // The delete is reached only after DownloadFile returns. If the download
                        // throws, the remote file stays and the loop stops.
                        client.DeleteFile(remotePath);

                        LogController.WriteDefaultLogEntry(string.Format("Downloaded {0} to {1} and removed the remote file", remotePath, localPath));

                        break;

                    // An upload operation reaches this case if HandleDownload is called directly
                    // with it.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
