using System.Collections.Generic;

namespace B1MailChimp.Model
{
    /// <summary>
    /// One member's status within one list, identified by ListId.
    /// </summary>
    public class MemberInfo
    {
        /// <summary>
        /// the email id for the record (not the same as leid, which is specific to the list
        /// </summary>
        public string Id { get; private set; }
        /// <summary>
        /// the email address we're getting information on (useful for a lookup that only sends a list as a param)
        /// </summary>
        public string Email { get; private set; }
        /// <summary>
        /// the subscription status for the email - if the value is not one of the existing values, 'subscribed' will be assumed
        /// </summary>
        public string Status { get; private set; }

        /// <summary>
        /// for list members, the star rating from 1-5 (5 being highest)
        /// </summary>
        public int MemberRating { get; private set; }

        /// <summary>
        /// the id for list that the results are from
        /// </summary>
        public string ListId { get; private set; }

        /// <summary>
        /// Unlike the other fields here, this one has no comment of its own; the constructor
        /// describes it as the person's first and last name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// List of Groups for members
        /// </summary>
        public List<MemberGroup> Groups { get; private set; }
        /// <summary>
        /// Class init
        /// </summary>
        /// <param name="id">the email id for the record (not the same as leid, which is specific to the list)</param>
        /// <param name="email">the email address we're getting information on (useful for a lookup that only sends a list as a param)</param>
        /// <param name="status">the subscription status for the email - if the value is not one of the existing values, 'subscribed' will be assumed</param>
        /// <param name="memberRating">for list members, the star rating from 1-5 (5 being highest)</param>
        /// <param name="listId">the id for list that the results are from</param>
        /// <param name="name">Person First + Last Name</param>
        public MemberInfo(string id, string email, string status, int memberRating, string listId, string name, List<MemberGroup> groups)
        {
            // Values are stored as given; Status is not checked against known values, and
            // MemberRating not against 1 to 5.
            this.Id = id;
            this.Email = email;
            this.Status = status;
            this.MemberRating = memberRating;
            this.ListId = listId;
            this.Name = name;
            // The groups list is stored by reference, as passed.
            this.Groups = groups;
        }
    }
}
