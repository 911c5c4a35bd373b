/*
 * Holds one FTP job's settings as mutable properties. The full constructor is used when loading
 * Config.xml and sets every property, while the single-argument constructor gives a new entry with
 * starting values. ToString returns Name, so controls that display the object through ToString
 * show its name.
 */
using AutoFtp.Control;

namespace AutoFtp.Model
{
    public class FtpConfiguration : IConfiguration
    {
        /// <summary>
        /// Gets or sets the id of the configuration
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the type of the configuration
        /// </summary>
        public ConfigurationType Type { get; set; }

        public string Server { get; set; }

        public int Port { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string RemoteFolder { get; set; }

        public string LocalFolder { get; set; }

        public string UploadArchiveFolder { get; set; }

        public string UploadErrorFolder { get; set; }

        public string Filter { get; set; }

        public bool LogEnabled { get; set; }

        public OperationType Operation { get; set; }

        public string Name { get; set; }

        public bool UsePassive { get; set; }

        /// <summary>
        /// Assigns each argument unchanged with no checks; DownloadController and UploadController
        /// test the values they require.
        /// </summary>
        public FtpConfiguration(int id, 
            ConfigurationType type,
            string server,
            int port,
            string username,
            string password,
            string remoteFolder,
            string localFolder,
            string uploadArchiveFolder,
            string uploadErrorFolder,
            string filter,
            bool logEnabled,
            OperationType operation,
            string name,
            bool usePassive)
        {
            Id = id;
            Type = type;
            Server = server;
            Port = port;
            Username = username;
            Password = password;
            RemoteFolder = remoteFolder;
            LocalFolder = localFolder;
            UploadArchiveFolder = uploadArchiveFolder;
            UploadErrorFolder = uploadErrorFolder;
            Filter = filter;
            LogEnabled = logEnabled;
            Operation = operation;
            Name = name;
            UsePassive = usePassive;
        }

        /// <summary>
        /// Properties not set here keep their defaults: Port is 0, UsePassive and LogEnabled are
        /// false, and Server, Username, Password, LocalFolder and the two upload folders are null.
        /// </summary>
        public FtpConfiguration(int id)
        {
            Id = id;
            Type = ConfigurationType.Ftp;
            Operation = OperationType.Download;
            Name = "New connection";
            RemoteFolder = "/";
            Filter = "*.*";
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
