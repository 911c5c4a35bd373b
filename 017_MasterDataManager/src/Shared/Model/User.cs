namespace MasterDataManager.Shared.Model
{
    /// <summary>
    /// Models a user
    /// </summary>
    public class User
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public User(int id, string username, string name)
        {
            // Id is the numeric key, Username the login, Name the display text.
            Id = id;
            Username = username;
            Name = name;
        }

        /// <summary>
        /// User id
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Username
        /// </summary>
        public string Username { get; private set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; private set; }
    }
}
