/*
 * JSON shapes for the lists endpoint, mapped by Json.NET property names: a result holds a total
 * and a list of entries, and each entry has nested member and unsubscribe counts.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace B1MailChimp.Api.Model
{
    public class MailChimpList
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "stats")]
        public MailChimpListStats Stats { get; set; }
    }

    public class MailChimpListResult
    {
        [JsonProperty(PropertyName = "lists")]
        public List<MailChimpList> Lists { get; set; }

        /// <summary>
        /// GetList sets this to one itself when it wraps a single list.
        /// </summary>
        [JsonProperty(PropertyName = "total_items")]
        public int TotalItems { get; set; }
    }

    public class MailChimpListStats
    {
        [JsonProperty(PropertyName = "member_count")]
        public int MemberCount { get; set; }

        [JsonProperty(PropertyName = "unsubscribe_count")]
        public int UnsubscribeCount { get; set; }
    }
}
