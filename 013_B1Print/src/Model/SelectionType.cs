namespace B1Print.Model
{
    /// <summary>
    /// What a report selection per business partner is made by. The selection (form
    /// BOY_85_REP_SEL) has no trace in the first commit, so no kind is known.
    /// </summary>
    public enum SelectionType
    {
    }
}
