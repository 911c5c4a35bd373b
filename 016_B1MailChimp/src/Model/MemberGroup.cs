using System.Collections.Generic;

namespace B1MailChimp.Model
{
    /// <summary>
    /// Unlike most models here, these properties have public setters.
    /// </summary>
    public class MemberGroup
    {
        /// <summary>
        /// Group's bit
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Group name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// List of gruops
        /// </summary>
        public List<string> Groups { get; set; }

        public MemberGroup(int id, string name, List<string> groups)
        {
            // The list reference is stored as passed, so later changes to it show through this
            // object.
            this.Groups = groups;
            this.Id = id;
            this.Name = name;
        }
    }
}
