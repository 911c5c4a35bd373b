using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace Elderix.Ftp
{
    /// <summary>
    /// A plain FTP client over .NET's FtpWebRequest. Every call is one request on its own
    /// connection. The server may carry a port ("host:port") or a scheme ("ftp://host").
    /// Remote paths starting with "/" are taken from the login directory, others from
    /// CurrentDirectory.
    /// </summary>
    public class FtpClient
    {
        private readonly Uri _server;
        private readonly NetworkCredential _credential;
        private readonly bool _enableSsl;
        private readonly bool _usePassive;

        public FtpClient(string server, string userName, string password, bool enableSsl, bool usePassive)
        {
            _server = new Uri((server.Contains("://") ? server : "ftp://" + server).TrimEnd('/') + "/");
            _credential = new NetworkCredential(userName, password);
            _enableSsl = enableSsl;
            _usePassive = usePassive;
            CurrentDirectory = "/";
        }

        /// <summary>
        /// The remote directory that relative paths start from.
        /// </summary>
        public string CurrentDirectory { get; set; }

        /// <summary>
        /// The server's port; 0 keeps the port of the server text (21 when it names none).
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// The message of the last failed TestConnection.
        /// </summary>
        public string LastError { get; private set; }

        /// <summary>
        /// Logs in and lists CurrentDirectory; false (with LastError) when either fails.
        /// </summary>
        public bool TestConnection()
        {
            try
            {
                Request(Path(CurrentDirectory ?? string.Empty).TrimEnd('/') + "/", WebRequestMethods.Ftp.ListDirectory).Dispose();
                LastError = null;
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The names of the files (not directories) in a remote directory that match the filter
        /// ('*' and '?' wildcards; empty or "*.*" for all).
        /// </summary>
        public string[] ListDirectory(string directory, string filter)
        {
            var names = new List<string>();
            using (var response = Request(Path(directory ?? string.Empty).TrimEnd('/') + "/", WebRequestMethods.Ftp.ListDirectoryDetails))
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var name = FileName(line);
                    if (name != null && Matches(name, filter))
                        names.Add(name);
                }
            }
            return names.ToArray();
        }

        /// <summary>
        /// Fetches a remote file; an existing local file is replaced only when overwrite is set.
        /// </summary>
        public void DownloadFile(string remoteFile, string localFile, bool overwrite)
        {
            if (!overwrite && File.Exists(localFile))
                throw new IOException("The local file exists already: " + localFile);

            using (var response = Request(remoteFile, WebRequestMethods.Ftp.DownloadFile))
            using (var stream = response.GetResponseStream())
            using (var target = File.Create(localFile))
                stream.CopyTo(target);
        }

        public void DeleteFile(string remoteFile)
        {
            Request(remoteFile, WebRequestMethods.Ftp.DeleteFile).Dispose();
        }

        /// <summary>
        /// Makes each missing level of a remote directory; levels that exist are left as they are.
        /// </summary>
        public void CreateDirectoryIfNotExist(string directory)
        {
            var path = Path(directory);
            var level = string.Empty;
            foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                level += "/" + part;
                try
                {
                    Request(level, WebRequestMethods.Ftp.MakeDirectory).Dispose();
                }
                catch (WebException ex) when ((ex.Response as FtpWebResponse)?.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    // 550: the level exists already (or may not be made, which the next call shows).
                }
            }
        }

        /// <summary>
        /// Sends a local file into CurrentDirectory under the given name.
        /// </summary>
        public void Upload(string localFile, string remoteName)
        {
            var request = Create(remoteName, WebRequestMethods.Ftp.UploadFile);
            using (var source = File.OpenRead(localFile))
            using (var stream = request.GetRequestStream())
                source.CopyTo(stream);
            request.GetResponse().Dispose();
        }

        private FtpWebResponse Request(string path, string method)
        {
            return (FtpWebResponse)Create(path, method).GetResponse();
        }

        private FtpWebRequest Create(string path, string method)
        {
            var request = (FtpWebRequest)WebRequest.Create(new Uri(Port > 0 ? new UriBuilder(_server) { Port = Port }.Uri : _server, Path(path).TrimStart('/')));
            request.Method = method;
            request.Credentials = _credential;
            request.EnableSsl = _enableSsl;
            request.UsePassive = _usePassive;
            request.UseBinary = true;
            request.KeepAlive = false;
            return request;
        }

        /// <summary>
        /// A remote path from the login directory, with '/' separators.
        /// </summary>
        private string Path(string path)
        {
            path = path.Replace('\\', '/');
            if (path.StartsWith("/"))
                return path;
            var current = (CurrentDirectory ?? string.Empty).Replace('\\', '/').TrimEnd('/');
            return (current.StartsWith("/") ? current : "/" + current) + "/" + path;
        }

        /// <summary>
        /// The file name of one line of a detailed listing (Unix or DOS style); null for a
        /// directory or another entry that is not a plain file.
        /// </summary>
        private static string FileName(string line)
        {
            var unix = Regex.Match(line, @"^(\S)\S*(\s+\S+){7}\s(.+)$");
            if (unix.Success)
                return unix.Groups[1].Value == "-" ? unix.Groups[3].Value : null;

            var dos = Regex.Match(line, @"^\S+\s+\S+\s+(<DIR>|\d+)\s+(.+)$");
            if (dos.Success)
                return dos.Groups[1].Value == "<DIR>" ? null : dos.Groups[2].Value;

            return line.Length > 0 && !line.StartsWith("total ") ? line : null;
        }

        private static bool Matches(string name, string filter)
        {
            if (string.IsNullOrEmpty(filter) || filter == "*.*")
                return true;
            var regex = "^" + Regex.Escape(filter).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(name, regex, RegexOptions.IgnoreCase);
        }
    }
}
