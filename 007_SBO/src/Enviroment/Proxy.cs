using System.Net;

namespace SBO.Enviroment
{
    /// <summary>
    /// The web proxy of the machine, for the add-on's web requests.
    /// </summary>
    public static class Proxy
    {
        public static IWebProxy GetWebProxy()
        {
            return WebRequest.DefaultWebProxy;
        }
    }
}
