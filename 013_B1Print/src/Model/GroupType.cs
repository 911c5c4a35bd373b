namespace B1Print.Model
{
    /// <summary>
    /// How e-mails to one recipient are merged: within one run (DocLevel) or across runs (BpLevel).
    /// </summary>
    public enum GroupType
    {
        DocLevel = 0,
        BpLevel = 1
    }
}
