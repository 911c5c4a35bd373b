using System;

namespace B1MailChimp.Api
{
    /// <summary>
    /// Where the mailing-list service is reached. By default the host is picked by the data
    /// centre of the API key ("…-us5" gives us5.api.mailchimp.com); the environment variable
    /// B1_MAILCHIMP_URL (e.g. "http://127.0.0.1:8095") points both APIs at another address.
    /// </summary>
    public static class ServiceAddress
    {
        public const string Setting = "B1_MAILCHIMP_URL";

        /// <summary>
        /// The address without trailing slash, such as "https://us5.api.mailchimp.com".
        /// </summary>
        public static string BaseUrl(string scheme, string dataCenter)
        {
            string url = Environment.GetEnvironmentVariable(Setting);
            return String.IsNullOrEmpty(url) ? scheme + dataCenter + ".api.mailchimp.com" : url.TrimEnd('/');
        }
    }
}
