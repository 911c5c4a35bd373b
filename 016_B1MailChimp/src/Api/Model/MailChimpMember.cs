/*
 * Member and member-page shapes for the MailChimp API; null properties are left out when a member
 * is serialized, so a payload that carries only MergeFields patches just those fields.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace B1MailChimp.Api.Model
{
    public class MailChimpMember
    {
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "email_address", NullValueHandling = NullValueHandling.Ignore)]
        public string EmailAddress { get; set; }

        [JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
        public string Status { get; set; }

        /// <summary>
        /// Values are typed as object, so the sync compares them through ToString.
        /// </summary>
        [JsonProperty(PropertyName = "merge_fields", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, object> MergeFields { get; set; }
    }

    public class MailChimpMembersResult
    {
        [JsonProperty(PropertyName = "members")]
        public List<MailChimpMember> Members { get; set; }

        [JsonProperty(PropertyName = "total_items")]
        public int TotalItems { get; set; }

        /// <summary>
        /// Members starts as an empty list, so a body with no members key still gives a Count of
        /// zero rather than null.
        /// </summary>
        public MailChimpMembersResult()
        {
            Members = new List<MailChimpMember>();
        }
    }
}
