using System.Collections.Generic;

namespace B1MailChimp.Model
{
    /// <summary>
    /// An interest grouping holding its groups and the kind of form field used to show them.
    /// </summary>
    public class InterestGroup
    {
        /// <summary>
        /// Gruop ID
        /// </summary>
        public int Id { get; private set; }

        public string Name { get; private set; }
        /// <summary>
        /// the field type for how these will be presented to a user
        /// </summary>
        public GroupFormField FormField { get; private set; }

        /// <summary>
        /// the groups that are in this group.
        /// </summary>
        public List<Group> Groups { get; private set; }

        /// <summary>
        /// Values are stored as given; the groups list is kept by reference.
        /// </summary>
        public InterestGroup(
            int id,
            string name,
            GroupFormField formField,
            List<Group> groups
            )
        {
            this.Id = id;
            this.Name = name;
            this.FormField = formField;
            this.Groups = groups;
        }
    }
}
