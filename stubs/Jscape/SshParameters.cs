// Stand-in for the SFTP library's connection settings (Jscape.Ssh.SshParameters): the server and
// the password login that Elderix.Ftp.SftpClient passes on to Jscape.Sftp.Sftp.
namespace Jscape.Ssh
{
    public class SshParameters
    {
        public SshParameters(string host, int port, string userName, string password)
        {
            Host = host;
            Port = port;
            UserName = userName;
            Password = password;
        }

        public string Host { get; }

        public int Port { get; }

        public string UserName { get; }

        public string Password { get; }
    }
}
