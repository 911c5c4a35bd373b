using System;
using System.Collections.Generic;

namespace B1MailChimp.Model
{
    /// <summary>
    /// Parameters for subscribing or updating one member of one list.
    /// </summary>
    public class MemberSubscribeAndUpdate
    {
        /// <summary>
        /// the list id to connect to. Get by calling lists()
        /// </summary>
        public string ListId { get; private set; }
        /// <summary>
        /// the email address to subscribe
        /// </summary>
        public string Email { get; private set; }
        /// <summary>
        /// merge variables
        /// </summary>
        public Dictionary<string, Object> MergeVars { get; private set; }
        /// <summary>
        /// Whether or not the list supports multiple formats for emails or just HTML
        /// </summary>
        public string EmailType { get; set; }
        /// <summary>
        /// defaults to false
        /// </summary>
        public bool SendConfirmation { get; private set; }
        /// <summary>
        /// flag to control whether to update the member if they already exist. defaults to false
        /// </summary>
        public bool UpdateExisting { get; private set; }
        /// <summary>
        /// flag to determine whether we replace the interest groups with the updated groups provided, or we add the provided groups to the member's interest groups (optional, defaults to true)
        /// </summary>
        public bool ReplaceInterests { get; private set; }
        /// <summary>
        /// if "send_welcome" is set to true, a welcome email will be sent
        /// </summary>
        public bool SendWelcome { get; private set; }

        /// <summary>
        /// Defaults are HTML email, no confirmation, updating an existing member, replacing
        /// interest groups, and no welcome email.
        /// </summary>
        public MemberSubscribeAndUpdate(
            string listId, 
            string email, 
            Dictionary<string, Object> mergeVars, 
            string emailType = "Html",
            bool sendConfirmation = false,
            bool updateExisting = true, 
            bool replaceInterests = true,
            bool sendWelcome = false
            )
        {
            this.ListId = listId;
            this.Email = email;
            this.MergeVars = mergeVars;
            // EmailType is the only property that can be changed after construction.
            this.EmailType = emailType;
            this.SendConfirmation = sendConfirmation;
            this.UpdateExisting = updateExisting;
            this.ReplaceInterests = replaceInterests;
            this.SendWelcome = sendWelcome;
        }
    }
}
