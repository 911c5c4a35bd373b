namespace B1Print.Model
{
    /// <summary>
    /// Where a recipient's address comes from: written in the action (keywords allowed), the contact person selected on the document, or the business partner's own address.
    /// </summary>
    public enum RecipientEmailType
    {
        Direct = 0,
        SelectedContactPerson = 1,
        BusinessPartner = 2
    }
}
