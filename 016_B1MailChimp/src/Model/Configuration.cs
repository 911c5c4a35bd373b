/*
 * Bundles an API key, a secure-connection flag, an IMailChimp instance and a configuration id. The
 * constructor sets all four once, and the private setters mean a changed setting needs a new
 * instance.
 */
namespace B1MailChimp.Model
{
    /// <summary>
    /// Definition of config
    /// </summary>
    public class Configuration
    {
        public string ApiKey { get; private set; }

        public bool SecureConnection { get; private set; }

        public IMailChimp Api { get; private set; }

        public string ConfigurationId { get; private set; }

        public Configuration(
            string apiKey,
            bool secureConnection,
            IMailChimp api,
            string configurationId)
        {
            this.ApiKey = apiKey;

            this.Api = api;

            this.SecureConnection = secureConnection;

            this.ConfigurationId = configurationId;
        }
    }
}
