/*
 * Holds the server, database, credentials and server type needed to reach a company database, all
 * fixed at construction because every setter is private. GetConnectionString turns them into a
 * connection string whose format depends on the server type. The older constructor always turns
 * integrated security off, while the newer one takes it as an argument.
 */
using SAPbobsCOM;

namespace SBO.AddonLogic.Model
{
    public class DatabaseInformation
    {
        public bool UseIntegratedSecurity { get; private set; }
        public BoDataServerTypes DataServerType { get; private set; }
        public string Server { get; private set; }
        public string Database { get; private set; }
        public string DatabaseUsername { get; private set; }
        public string DatabasePassword { get; private set; }

        /// <summary>
        /// Works like the newer overload with useIntegratedSecurity false, so every non-HANA string
        /// built from it carries User Id and Password.
        /// </summary>
        [System.Obsolete("20120723 - Use overload that use integrated security")]
        public DatabaseInformation(string databaseUsername, string databasePassword, string server, string database, BoDataServerTypes dataServerType)
        {
            DatabaseUsername = databaseUsername;
            Database = database;
            Server = server;
            DatabasePassword = databasePassword;
            DataServerType = dataServerType;
            UseIntegratedSecurity = false;
        }

        public DatabaseInformation(string databaseUsername, string databasePassword, bool useIntegratedSecurity, string server, string database, BoDataServerTypes dataServerType)
        {
            UseIntegratedSecurity = useIntegratedSecurity;
            DatabaseUsername = databaseUsername;
            Database = database;
            Server = server;
            DatabasePassword = databasePassword;
            DataServerType = dataServerType;
        }

        public string GetConnectionString()
        {
            // DB2, Sybase and MaxDB yield null, so callers must cope with no string. HANA gets a
            // DRIVER-based string, and every other type gets a Data Source/Initial Catalog string.
            switch (DataServerType)
            {
                case BoDataServerTypes.dst_DB_2:
                case BoDataServerTypes.dst_SYBASE:
                case BoDataServerTypes.dst_MAXDB:
                    return null;
                case BoDataServerTypes.dst_HANADB:
                    System.Text.StringBuilder isqlConnect = new System.Text.StringBuilder();
                    // IntPtr.Size is 8 in a 64-bit process, which picks B1CRHPROXY; a 32-bit
                    // process gets B1CRHPROXY32. For example, a 64-bit process with Server
                    // "hana:30015" and Database "DB1" gives
                    // DRIVER={B1CRHPROXY};UID=u;PWD=p;SERVERNODE=hana:30015;CS="DB1".
                    isqlConnect.Append(System.IntPtr.Size == 8 ? "DRIVER={B1CRHPROXY}" : "DRIVER={B1CRHPROXY32}");
                    isqlConnect.AppendFormat(";UID={0};PWD={1};SERVERNODE={2};CS=\"{3}\"", DatabaseUsername, DatabasePassword, Server, Database);
                    return isqlConnect.ToString();
                default:
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    // With integrated security the username and password are left out and the
                    // Windows identity (SSPI) is used. The HANA branch above ignores this flag.
                    if (UseIntegratedSecurity)
                    {
                        sb.AppendFormat("Data Source={0};", Server);
                        sb.AppendFormat("Initial Catalog={0};", Database);
                        sb.AppendFormat(" Integrated Security = SSPI;");
                    }
                    else
                    {
                        sb.AppendFormat("Data Source={0};", Server);
                        sb.AppendFormat("Initial Catalog={0};", Database);
                        sb.AppendFormat("User Id={0};", DatabaseUsername);
                        sb.AppendFormat("Password={0};", DatabasePassword);
                    }
                    return sb.ToString();
            }
        }

    }
}
