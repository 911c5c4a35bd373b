/*
 * Adds a PATCH call to HttpClient by building the request message by hand and passing it to
 * SendAsync, which returns the task without awaiting it.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace B1MailChimp.Api
{
    // Extension method to simplify the PatchAsync command
    public static class HttpClientExtensions
    {
        public static Task<HttpResponseMessage> PatchAsync(this HttpClient client, string requestUri, HttpContent content)
        {
            var request = new HttpRequestMessage
            {
                Method = new HttpMethod("PATCH"),
                RequestUri = new System.Uri(client.BaseAddress + requestUri),
                Content = content
            };
            return client.SendAsync(request);
        }
    }
}
