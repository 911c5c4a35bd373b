namespace VELREVIK.Model
{
    /// <summary>
    /// Where the plugin database (VELREVIK, on the company's SQL Server) is reached and as whom.
    /// </summary>
    public class DatabaseInformation
    {
        public string Username { get; private set; }
        public string Password { get; private set; }
        public string Server { get; private set; }
        public bool UseIntegratedSecurity { get; private set; }
        public int Timeout { get; private set; }

        public DatabaseInformation(string username, string password, string server, bool useIntegratedSecurity, int timeout)
        {
            Username = username;
            Password = password;
            Server = server;
            UseIntegratedSecurity = useIntegratedSecurity;
            Timeout = timeout;
        }
    }
}
