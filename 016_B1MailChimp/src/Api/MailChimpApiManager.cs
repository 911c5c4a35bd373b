/*
 * Wraps the MailChimp 3.0 REST API. The constructor works out the base URL from the part of the
 * API key after its first dash. Each public method names an endpoint, query fields and verb, then
 * hands them to MakeApiCall. MakeApiCall opens a fresh HttpClient for each request, blocks until
 * the response arrives, throws MailChimpException on a non-success status and deserializes the
 * JSON body into the requested type. Reads fetch one page from offset zero, and writes send a
 * serialized MailChimpMember.
 */
using System;
using System.Collections.Specialized;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;

using B1MailChimp.Api.Model;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace B1MailChimp.Api
{
    public class MailChimpApiManager
    {
        /// <summary>
        /// The full key as passed in, dash suffix included; MakeApiCall sends it as the Basic
        /// authorization value on every request.
        /// </summary>
        private readonly string _apiKey;

        /// <summary>
        /// Base URL ending in /3.0/, worked out once in the constructor; relative endpoints are
        /// joined onto it.
        /// </summary>
        private readonly string _apiUrl;

        public MailChimpApiManager(string apiKey)
        {
            _apiKey = apiKey;
            // BuildUrl throws here unless the key has a non-empty part on each side of the first
            // dash, so a manager never exists without a URL.
            _apiUrl = BuildUrl(apiKey);
        }

        public MailChimpListResult GetLists()
        {
            // Build the parameters
            NameValueCollection parameters = HttpUtility.ParseQueryString(string.Empty);
            // The fields filter trims the response to what MailChimpListResult maps; a field left
            // out here stays at its default after deserializing.
            parameters["fields"] = "total_items,lists.id,lists.name,lists.stats.member_count,lists.stats.unsubscribe_count";
            // A single page of up to 500 lists starting at offset zero; no later page is
            // requested.
            parameters["count"] = "500";
            parameters["offset"] = "0";

            // Make the API call
            var result = MakeApiCall<MailChimpListResult>("lists", MailChimpAction.Get, parameters);
            return result;
        }

        public MailChimpMembersResult GetListMembers(string id)
        {
            // Build the parameters
            NameValueCollection parameters = HttpUtility.ParseQueryString(string.Empty);
            parameters["fields"] = "total_items,members.id,members.email_address,members.status,members.merge_fields";
            // Up to 10000 members from offset zero in one request, which MakeApiCall allows 300
            // seconds to finish.
            parameters["count"] = "10000";
            parameters["offset"] = "0";

            // Make the API call
            var result = MakeApiCall<MailChimpMembersResult>("lists/" + id + "/members", MailChimpAction.Get, parameters);
            return result;
        }

        public MailChimpMember AddMember(string listId, MailChimpMember addRequest)
        {
            // Make the API call
            var result = MakeApiCall<MailChimpMember>("lists/" + listId + "/members/", MailChimpAction.Post, null, addRequest);
            return result;
        }

        public MailChimpMember UpdateMember(string listId, string memberId, MailChimpMember updateRequest)
        {
            // Make the API call
            var result = MakeApiCall<MailChimpMember>("lists/" + listId + "/members/" + memberId, MailChimpAction.Patch, null, updateRequest);
            return result;
        }

        public MailChimpListResult GetList(string id)
        {
            // Fetched as JObject so it can be reshaped; null comes back when the body is empty.
            var list = MakeApiCall<JObject>("lists/" + id, MailChimpAction.Get);
            // Wraps the single list in a one-item array with total_items 1, so callers get the
            // same MailChimpListResult shape that GetLists returns.
            var lists = list == null ? null : new JObject { ["total_items"] = 1, ["lists"] = new JArray(list) }.ToObject<MailChimpListResult>();
            return lists;
        }

        /// <summary>
        /// Blocking helper behind every public method: it sets auth and timeout, dispatches on
        /// action, throws MailChimpException on a non-success status and returns default(T) for an
        /// empty body.
        /// </summary>
        private T MakeApiCall<T>(string endPoint, MailChimpAction action, NameValueCollection parameters = null, object postParameters = null)
        {
            var data = default(T);
            // A new client per call, disposed when the using block ends, so no headers or base
            // address carry over between calls.
            using (var client = new HttpClient()) 
            {
                client.BaseAddress = new Uri(_apiUrl);

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", _apiKey);
                // Turns off the Expect: 100-continue handshake, so POST and PATCH bodies go out
                // together with their headers.
                client.DefaultRequestHeaders.ExpectContinue = false;
                // Hours, minutes and seconds: 300 seconds, which is five minutes.
                client.Timeout = new TimeSpan(0, 0, 300);

                HttpResponseMessage response;
                switch (action)
                {
                    case MailChimpAction.Get:
                        var parametersString = string.Empty;
                        if (parameters != null) parametersString = parameters.ToString();
                        // The query string is appended after "/?", so with no parameters the
                        // address ends in "/?"; .Result blocks the calling thread until the
                        // response arrives.
                        response = client.GetAsync(endPoint + "/?" + parametersString).Result;
                        if (!response.IsSuccessStatusCode)
                            throw new MailChimpException("Could not get data from endpoint: " + endPoint + " | Response: " + response);
                        break;

                    case MailChimpAction.Post:
                        var payload = JsonConvert.SerializeObject(postParameters);
                        // Json.NET serializes the object under its JsonProperty names, so a
                        // MailChimpMember becomes email_address, status and merge_fields keys.
                        response = client.PostAsync(endPoint, new StringContent(payload, Encoding.UTF8, "application/json")).Result;
                        if (!response.IsSuccessStatusCode)
                            throw new MailChimpException("Could post data to endpoint: " + endPoint + " | Response: " + response);
                        break;

                    case MailChimpAction.Patch:
                        var patchPayload = JsonConvert.SerializeObject(postParameters);
                        // Goes through the HttpClientExtensions PATCH helper, which joins
                        // BaseAddress and endPoint by string concatenation.
                        response = client.PatchAsync(endPoint, new StringContent(patchPayload, Encoding.UTF8, "application/json")).Result;
                        if (!response.IsSuccessStatusCode)
                            throw new MailChimpException("Could put data to endpoint: " + endPoint + " | Response: " + response);
                        break;

                    case MailChimpAction.Delete:
                        // Delete exists in MailChimpAction but is rejected here before any request
                        // is sent.
                        throw new NotSupportedException();

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Reached only after a success status, since each failing branch throws above.
                var content = response.Content.ReadAsStringAsync().Result;
                // An empty body skips deserializing and falls through to default(T), which is null
                // for the class types used here.
                if (!string.IsNullOrEmpty(content))
                {
                    return JsonConvert.DeserializeObject<T>(content);
                }
            }

            return data;
        }

        /// <summary>
        /// Builds a URL construct for different dataservers
        /// </summary>
        /// <param name="apiKey"></param>
        /// <returns></returns>
        private string BuildUrl(string apiKey)
        {
            string prefix = string.Empty;

            // Go through the splitter
            var count = 0;
            // Only the first two dash-separated parts are used: for "abc-xy", apiKey becomes "abc"
            // and prefix becomes "xy", and any further parts are ignored.
            foreach (string s in apiKey.Split('-'))
            {
                // Reassigns the parameter only; the _apiKey field keeps the whole key.
                if (count == 0) apiKey = s;
                if (count == 1) prefix = s;
                count++;
            }

            // A key with no dash leaves prefix empty, and "-xy" leaves apiKey empty; both throw.
            if (string.IsNullOrEmpty(apiKey) || string.IsNullOrEmpty(prefix))
                throw new ArgumentException();

            // Build the URL
            var url = ServiceAddress.BaseUrl("https://", prefix) + "/3.0/";

            return url;
        }
    }
}
