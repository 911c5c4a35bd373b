namespace B1Print.Model
{
    /// <summary>
    /// How an e-mail is delivered; stored as its number in the e-mail actions.
    /// </summary>
    public enum EmailDeliveryMethod
    {
        Outlook = 0,
        Smtp = 1,
        Exchange = 2
    }
}
