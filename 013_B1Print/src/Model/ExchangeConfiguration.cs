namespace B1Print.Model
{
    /// <summary>
    /// An Exchange server an e-mail action sends through: its address and the account.
    /// </summary>
    public class ExchangeConfiguration
    {
        public ExchangeConfiguration(string code, string url, string username, string password)
        {
            Code = code;
            Url = url;
            Username = username;
            Password = password;
        }

        public string Code { get; private set; }
        public string Url { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
    }
}
