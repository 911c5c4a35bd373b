/*
 * Wraps a single SFTP component so that each public operation opens its own connection, works on
 * one remote directory, and disconnects when done. Each call uploads, downloads, deletes or lists
 * files. Every method shares the one `_sftp` instance. Its `RemoteDir` and `LocalDir` stay set on
 * that object, so an overload that takes no directory acts on whatever the component holds at that
 * moment. Handlers attached in the constructor turn the component's connect, disconnect, upload
 * and download events into timestamped lines appended to the log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jscape.Sftp;
using Jscape.Sftp.Packets;
using Jscape.Ssh;

namespace Elderix.Ftp
{
    public class SftpClient
    {
        private const string _license = "<SSH_FACTORY_LICENSE_KEY>";

        /// <summary>
        /// Three-valued status whose zero value, `NotSet`, is what an uninitialised field of this
        /// type holds.
        /// </summary>
        public enum Result
        {
            NotSet = 0,
            OK = 1,
            NotOK = 2
        }

        /// <summary>
        /// Public, so callers can also change the component's directories or settings between
        /// calls; every method here relies on that same instance.
        /// </summary>
        public readonly Sftp _sftp;
        private readonly string _logPath;

        /// <summary>
        /// Only builds the component and attaches the four logging handlers. No connection is
        /// opened until an operation method runs.
        /// </summary>
        public SftpClient(string host, int port, string userName, string password, string logPath)
        {
            _logPath = logPath;

            var sshParams = new SshParameters(host, port, userName, password);
            _sftp = new Sftp(sshParams) 
            {
                LicenseKey = _license
            };

            _sftp.SftpConnectedEvent += OnConnected;
            _sftp.SftpDisconnectedEvent += OnDisconnected;
            _sftp.SftpUploadEvent += OnUpload;
            _sftp.SftpDownloadEvent += OnDownload;
        }

        /// <summary>
        /// Uploads into the component's current remote directory. The `finally` still disconnects
        /// if `Upload` throws.
        /// </summary>
        public void UploadFile(string path)
        {
            _sftp.Connect();
            try
            {
                _sftp.Upload(path);
            }
            finally
            {
                _sftp.Disconnect();
            }
        }

        /// <summary>
        /// `RemoteDir` is set after `Connect` and before the upload, so the file lands in
        /// `remoteDir`.
        /// </summary>
        public void UploadFile(string path, string remoteDir)
        {
            _sftp.Connect();
            _sftp.RemoteDir = remoteDir;
            try
            {
                _sftp.Upload(path);
            }
            finally
            {
                _sftp.Disconnect();
            }
        }

        /// <summary>
        /// Sends every local file matching `*.*` to the current remote directory in one `Mupload`
        /// call.
        /// </summary>
        public void UploadFiles(string localDir)
        {
            _sftp.Connect();
            _sftp.LocalDir = new DirectoryInfo(localDir);
            _sftp.Mupload("*.*");
            _sftp.Disconnect();
        }

        public void UploadFiles(string localDir, string remoteDir)
        {  
            _sftp.Connect();
            _sftp.LocalDir = new DirectoryInfo(localDir);
            _sftp.RemoteDir = remoteDir;
            _sftp.Mupload("*.*");
            _sftp.Disconnect();
        }

        /// <summary>
        /// Fetches every file matching `*.*` from the current remote directory into `localDir`.
        /// </summary>
        public void DownloadFiles(string localDir)
        {
            _sftp.Connect();
            _sftp.LocalDir = new DirectoryInfo(localDir);            
            _sftp.Mdownload("*.*");
            _sftp.Disconnect();
        }

        public void DownloadFiles(string localDir, string remoteDir)
        {            
            _sftp.Connect();
            _sftp.LocalDir = new DirectoryInfo(localDir);
            _sftp.RemoteDir = remoteDir;
            _sftp.Mdownload("*.*");
            _sftp.Disconnect();
        }

        /// <summary>
        /// `filter` is handed to `Mdownload` as the match pattern, for example `*.csv` to fetch
        /// only files ending in `.csv`.
        /// </summary>
        public void DownloadFiles(string localDir, string remoteDir, string filter)
        {            
            _sftp.Connect();
            _sftp.LocalDir = new DirectoryInfo(localDir);
            _sftp.RemoteDir = remoteDir;            
            _sftp.Mdownload(filter);
            _sftp.Disconnect();
        }

        /// <summary>
        /// Opens a connection only for this one delete, then closes it.
        /// </summary>
        public void DeleteFile(string path)
        {            
            _sftp.Connect();
            _sftp.DeleteFile(path);
            _sftp.Disconnect();
        }

        /// <summary>
        /// Clears the plain files out of `remoteDir` on one connection, deleting them one by one.
        /// </summary>
        public void DeleteFiles(string remoteDir)
        {            
            _sftp.Connect();
            _sftp.RemoteDir = remoteDir;            
            // The listing is taken from the remote directory set just above, and each file is
            // deleted by its bare name relative to that directory; directories stay.
            try
            {
                var allFiles = _sftp.GetDirListing();
                while (allFiles.MoveNext())
                {
                    var file = (Jscape.Sftp.Packets.FileInfo)allFiles.Current;
                    if (!file.IsDirectory)
                        _sftp.DeleteFile(file.Name);
                }
            }
            finally
            {
                _sftp.Disconnect();
            }
        }

        /// <summary>
        /// The same as the overload above, except that the listing comes from
        /// `GetDirListing(filter)`.
        /// </summary>
        public void DeleteFiles(string remoteDir, string filter)
        {            
            _sftp.Connect();
            _sftp.RemoteDir = remoteDir;            
            // Only files matching the filter are listed and deleted; files outside the filter
            // stay in place.
            try
            {
                var allFiles = _sftp.GetDirListing(filter);
                while (allFiles.MoveNext())
                {
                    var file = (Jscape.Sftp.Packets.FileInfo)allFiles.Current;
                    if (!file.IsDirectory)
                        _sftp.DeleteFile(file.Name);
                }
            }
            finally
            {
                _sftp.Disconnect();
            }
        }

        /// <summary>
        /// Removes the remote directory named by `remoteDir` over a connection opened only for this
        /// call.
        /// </summary>
        public void DeleteDir(string remoteDir)
        {
            _sftp.Connect();            
            _sftp.DeleteDir(remoteDir);
            _sftp.Disconnect();
        }

        /// <summary>
        /// All four handlers route through `WriteToLog`, so each logged event costs one
        /// open-append-close of the log file.
        /// </summary>
        public void OnConnected(object sender, SftpConnectedEventArgs e)
        {
            WriteToLog("Connected to hostname " + e.Hostname);
        }

        public void OnDisconnected(object sender, SftpDisconnectedEventArgs e)
        {
            WriteToLog("Disconnected from hostname " + e.Hostname);
        }

        public void OnUpload(object sender, SftpUploadEventArgs e)
        {
            WriteToLog("Uploaded file : " + e.File.ToString());
        }

        public void OnDownload(object sender, SftpDownloadEventArgs e)
        {
            WriteToLog("Downloaded file : " + e.File.ToString());
        }

        /// <summary>
        /// Opens `_logPath` in append mode, so earlier lines are kept and the file is created if
        /// absent. Each line is prefixed with a day-month-year, 24-hour timestamp and " - ".
        /// </summary>
        public void WriteToLog(string message)  
        {            
            var logWriter = new StreamWriter(_logPath, true);            
            logWriter.WriteLine(DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + " - " + message);            
            logWriter.Flush();
            logWriter.Close();            
        }

        /// <summary>
        /// Returns the name of every listed entry. Directories are included, because unlike
        /// `DeleteFiles` there is no `IsDirectory` check here.
        /// </summary>
        public List<String> GetListOfFilesFromDir(string remoteDir)
        {
            var fileList = new List<string>();
            _sftp.Connect();
            _sftp.RemoteDir = remoteDir;            
            var allFiles = _sftp.GetDirListing();
            while (allFiles.MoveNext())
            {
                var file = (Jscape.Sftp.Packets.FileInfo)allFiles.Current;
                fileList.Add(file.Name);                
            }
            _sftp.Disconnect();
            return fileList;
        }

        /// <summary>
        /// Like the overload above, but only entries matching `filter` are listed and returned.
        /// </summary>
        public List<String> GetListOfFilesFromDir(string remoteDir, string filter)
        {
            var fileList = new List<string>();
            _sftp.Connect();
            _sftp.RemoteDir = remoteDir;            
            var allFiles = _sftp.GetDirListing(filter);
            while (allFiles.MoveNext())
            {
                var file = (Jscape.Sftp.Packets.FileInfo)allFiles.Current;
                fileList.Add(file.Name);                
            }
            _sftp.Disconnect();
            return fileList;
        }

        /// <summary>
        /// Passes `fileName` as both arguments to `Download`, so the same name is used on both
        /// sides of the transfer, between `remoteDir` and `localDir`.
        /// </summary>
        public void DownloadFile(string fileName, string localDir, string remoteDir)
        {
            _sftp.Connect();
            _sftp.LocalDir = new DirectoryInfo(localDir);
            _sftp.RemoteDir = remoteDir;
            _sftp.Download(fileName, fileName);
            _sftp.Disconnect();
        }
    }
}
