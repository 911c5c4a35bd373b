/*
 * Both request methods build their HttpWebRequest in CreateRequest, which applies the method,
 * content type, timeout, credentials and proxy. SendRequest then reads only the response, while
 * SendPostRequest first writes a UTF-8 body and then reads the response.
 */
using System.IO;
using System.Net;
using System.Text;
using SBO.Enviroment;

namespace SBO.AddonLogic.Control
{
    /// <summary>
    /// Requests to the maker's portal over HTTP(S); a request that cannot reach the portal throws
    /// a WebException.
    /// </summary>
    public static class HttpElderixPortalServiceHelper
    {
        /// <summary>
        /// Sends a request (GET when no method is given) and returns the response body.
        /// </summary>
        public static string SendRequest(string url, string method, out HttpStatusCode statusCode, string contentType, ICredentials credentials)
        {
            var request = CreateRequest(url, method ?? "GET", contentType, credentials);
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // HttpWebRequest throws a WebException for error statuses such as 404 or 500, so
                // statusCode is only set for a successful response.
                statusCode = response.StatusCode;
                return reader.ReadToEnd();
            }
        }

        public static void SendPostRequest(string url, string method, string data, string contentType, ICredentials credentials)
        {
            string response;
            SendPostRequest(url, method, data, contentType, credentials, out response);
        }

        /// <summary>
        /// Sends the data as the request body and returns the response body.
        /// </summary>
        public static void SendPostRequest(string url, string method, string data, string contentType, ICredentials credentials, out string response)
        {
            var request = CreateRequest(url, method, contentType, credentials);
            // A null data string is sent as an empty body with a length of 0.
            var body = Encoding.UTF8.GetBytes(data ?? string.Empty);
            // ContentLength counts bytes, not characters: "é" is one character but two UTF-8
            // bytes. It has to be set before GetRequestStream.
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            // The response is requested only after the using block has closed the request stream,
            // which completes the body.
            using (var webResponse = request.GetResponse())
            using (var reader = new StreamReader(webResponse.GetResponseStream()))
            {
                response = reader.ReadToEnd();
            }
        }

        private static HttpWebRequest CreateRequest(string url, string method, string contentType, ICredentials credentials)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.ContentType = contentType;
            // The content type is also sent as Accept, so the portal is asked to reply in the same
            // format.
            request.Accept = contentType;
            // The timeout is in milliseconds (30 seconds) and applies to both GetRequestStream and
            // GetResponse.
            request.Timeout = 30000;
            if (credentials != null)
                request.Credentials = credentials;
            // The request keeps its default proxy unless a proxy is configured.
            var webProxy = Proxy.GetWebProxy();
            if (webProxy != null)
                request.Proxy = webProxy;
            return request;
        }
    }
}
