/*
 * Groups a plugin database's connection settings: credentials, server address, trusted-connection
 * flag and timeout. The timeout is 30 when the constructor call omits it.
 */
namespace Config.Model
{
    public class PluginDatabaseInformation
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string ServerUrl { get; set; }
        public bool TrustedConnection { get; set; }
        public int Timeout { get; set; }

        public PluginDatabaseInformation(string username, string password, string serverUrl, bool trustedConnection, int timeout = 30)
        {
            Username = username;
            Password = password;
            ServerUrl = serverUrl;
            TrustedConnection = trustedConnection;
            Timeout = timeout;
        }
    }
}
