namespace B1MailChimp.Model
{
    public class Group
    {
        /// <summary>
        /// The bit is kept as a string, as received.
        /// </summary>
        public string Bit { get; private set; }

        public string Name { get; private set; }
        /// <summary>
        /// the order for the group to be displayed in
        /// </summary>
        public string DisplayOrder { get; private set; }
        /// <summary>
        /// the number of people in the list
        /// </summary>
        public int Subscribers { get; private set; }

        /// <summary>
        /// Every value is set once here; there are no setters outside the class.
        /// </summary>
        public Group(string bit, string name, string displayOrder, int subscribers)
        {
            this.Bit = bit;
            this.Name = name;
            this.DisplayOrder = displayOrder;
            this.Subscribers = subscribers;
        }
    }
}
