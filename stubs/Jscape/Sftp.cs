// Stand-in for the SFTP library's session class (Jscape.Sftp.Sftp), its event arguments and its
// listing entry (Jscape.Sftp.Packets.FileInfo): only the members Elderix.Ftp.SftpClient calls,
// handing on to the served SSH.NET (Renci.SshNet.SftpClient).
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Jscape.Ssh;

namespace Jscape.Sftp.Packets
{
    /// <summary>One entry of a remote directory listing.</summary>
    public class FileInfo
    {
        public FileInfo(string name, bool isDirectory)
        {
            Name = name;
            IsDirectory = isDirectory;
        }

        public string Name { get; }

        public bool IsDirectory { get; }
    }
}

namespace Jscape.Sftp
{
    public class SftpConnectedEventArgs : EventArgs
    {
        public SftpConnectedEventArgs(string hostname) { Hostname = hostname; }

        public string Hostname { get; }
    }

    public class SftpDisconnectedEventArgs : EventArgs
    {
        public SftpDisconnectedEventArgs(string hostname) { Hostname = hostname; }

        public string Hostname { get; }
    }

    public class SftpUploadEventArgs : EventArgs
    {
        public SftpUploadEventArgs(string file) { File = file; }

        /// <summary>The local file that was sent.</summary>
        public string File { get; }
    }

    public class SftpDownloadEventArgs : EventArgs
    {
        public SftpDownloadEventArgs(string file) { File = file; }

        /// <summary>The local file that was written.</summary>
        public string File { get; }
    }

    /// <summary>
    /// One SFTP session at a time, opened by Connect and closed by Disconnect. Relative local paths
    /// are taken from LocalDir; relative remote paths from the session's directory (RemoteDir), which
    /// starts at the login directory on each Connect. Password login only. The licence key is kept
    /// but not needed: the library behind it (SSH.NET) takes none.
    /// </summary>
    public class Sftp
    {
        private readonly SshParameters _parameters;
        private Renci.SshNet.SftpClient _client;

        public Sftp(SshParameters parameters)
        {
            _parameters = parameters;
            LocalDir = new DirectoryInfo(Environment.CurrentDirectory);
        }

        public event EventHandler<SftpConnectedEventArgs> SftpConnectedEvent;
        public event EventHandler<SftpDisconnectedEventArgs> SftpDisconnectedEvent;
        public event EventHandler<SftpUploadEventArgs> SftpUploadEvent;
        public event EventHandler<SftpDownloadEventArgs> SftpDownloadEvent;

        public string LicenseKey { get; set; }

        public DirectoryInfo LocalDir { get; set; }

        /// <summary>
        /// The session's remote directory. Setting a directory that does not exist makes it (each
        /// missing level), so files can be uploaded to a new place.
        /// </summary>
        public string RemoteDir
        {
            get { return Client.WorkingDirectory; }
            set
            {
                var path = value.StartsWith("/") ? "/" : string.Empty;
                foreach (var part in value.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    path += part;
                    if (!Client.Exists(path))
                        Client.CreateDirectory(path);
                    path += "/";
                }
                Client.ChangeDirectory(value);
            }
        }

        private Renci.SshNet.SftpClient Client
        {
            get { return _client ?? throw new InvalidOperationException("Not connected: call Connect first."); }
        }

        public void Connect()
        {
            _client = new Renci.SshNet.SftpClient(_parameters.Host, _parameters.Port, _parameters.UserName, _parameters.Password);
            _client.Connect();
            SftpConnectedEvent?.Invoke(this, new SftpConnectedEventArgs(_parameters.Host));
        }

        public void Disconnect()
        {
            if (_client == null)
                return;
            _client.Disconnect();
            _client.Dispose();
            _client = null;
            SftpDisconnectedEvent?.Invoke(this, new SftpDisconnectedEventArgs(_parameters.Host));
        }

        /// <summary>Sends one local file into the remote directory under its own name.</summary>
        public void Upload(string path)
        {
            var local = Path.Combine(LocalDir.FullName, path);
            using (var stream = File.OpenRead(local))
                Client.UploadFile(stream, Path.GetFileName(local), true);
            SftpUploadEvent?.Invoke(this, new SftpUploadEventArgs(local));
        }

        /// <summary>Sends every file of LocalDir that matches the pattern (e.g. "*.*").</summary>
        public void Mupload(string pattern)
        {
            foreach (var file in LocalDir.GetFiles(pattern))
                Upload(file.FullName);
        }

        /// <summary>Fetches every remote file of the remote directory that matches the pattern.</summary>
        public void Mdownload(string pattern)
        {
            foreach (var file in Client.ListDirectory(".").Where(f => f.IsRegularFile && Matches(f.Name, pattern)))
                Download(file.Name, file.Name);
        }

        /// <summary>Fetches one remote file to a local path, replacing a file that is there.</summary>
        public void Download(string remoteFile, string localFile)
        {
            var local = Path.Combine(LocalDir.FullName, localFile);
            using (var stream = File.Create(local))
                Client.DownloadFile(remoteFile, stream);
            SftpDownloadEvent?.Invoke(this, new SftpDownloadEventArgs(local));
        }

        public void DeleteFile(string remoteFile)
        {
            Client.DeleteFile(remoteFile);
        }

        /// <summary>Removes a remote directory; it must be empty.</summary>
        public void DeleteDir(string remoteDir)
        {
            Client.DeleteDirectory(remoteDir);
        }

        /// <summary>The entries (files and directories, without "." and "..") of the remote directory.</summary>
        public IEnumerator GetDirListing()
        {
            return GetDirListing("*");
        }

        /// <summary>The entries of the remote directory whose names match the pattern.</summary>
        public IEnumerator GetDirListing(string pattern)
        {
            return Client.ListDirectory(".")
                .Where(f => f.Name != "." && f.Name != ".." && Matches(f.Name, pattern))
                .Select(f => new Packets.FileInfo(f.Name, f.IsDirectory))
                .ToList()
                .GetEnumerator();
        }

        /// <summary>Wildcards as on Windows: '*' any run of characters, '?' one; "*.*" is every name.</summary>
        private static bool Matches(string name, string pattern)
        {
            if (string.IsNullOrEmpty(pattern) || pattern == "*.*")
                return true;
            var regex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(name, regex, RegexOptions.IgnoreCase);
        }
    }
}
