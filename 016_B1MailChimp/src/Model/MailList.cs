namespace B1MailChimp.Model
{
    /// <summary>
    /// Mailing lists are a fundamental part of MailChimp. They are the "who" we are sending to. 
    /// Before you can do anything fun, you need to start with at least one.
    /// 
    /// These can look a little strange, but that allows for all the features and integrations that follow.
    /// </summary>
    public class MailList
    {
        /// <summary>
        /// the list id
        /// </summary>
        public string Id { get; private set; }
        /// <summary>
        /// the list web_id, used in a few places in the web app (Campaign Archive for one)
        /// </summary>
        public int WebId { get; private set; }
        /// <summary>
        /// the Mailing List name
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// the date that the list was created
        /// </summary>
        public string DateCreated { get; private set; }
        /// <summary>
        /// Whether or not the list supports multiple formats for emails or just HTML
        /// </summary>
        public bool EmailTypeOption { get; private set; }
        /// <summary>
        /// whether or not the list should use the awesomebar on archive pages
        /// </summary>

        public bool UseAwesomebar { get; private set; }
        /// <summary>
        /// the default from name for campaigns using this list
        /// </summary>
        public string DefaultFromName { get; private set; }
        /// <summary>
        /// the default from email for campaigns using this list
        /// </summary>
        public string DefaultFromEmail { get; private set; }
        /// <summary>
        /// the default subject line for campaigns using this list
        /// </summary>
        public string DefaultSubject { get; private set; }
        /// <summary>
        /// the default language for this lists forms
        /// </summary>
        public string DefaultLanguage { get; private set; }
        /// <summary>
        /// an auto-generated activity score for the list (0 - 5)
        /// </summary>
        public double ListRating { get; private set; }

        /// <summary>
        /// Every value is set once here and cannot change later.
        /// </summary>
        public MailList(
            string id,
            int webId,
            string name,
            string dateCreated,
            bool emailTypeOption,
            bool useAwesomebar,
            string defaultFromName,
            string defaultFromEmail,
            string defaultSubject,
            string defaultLanguage,
            double listRating
            )
        {
            this.Id = id;
            this.WebId = webId;
            this.Name = name;
            // The creation date is kept as the raw string, not parsed.
            this.DateCreated = dateCreated;
            this.EmailTypeOption = emailTypeOption;
            this.UseAwesomebar = useAwesomebar;
            this.DefaultFromName = defaultFromName;
            this.DefaultFromEmail = defaultFromEmail;
            this.DefaultSubject = defaultSubject;
            this.DefaultLanguage = defaultLanguage;
            // ListRating is stored as given; the 0 to 5 range is not checked.
            this.ListRating = listRating;
        }
    }
}
