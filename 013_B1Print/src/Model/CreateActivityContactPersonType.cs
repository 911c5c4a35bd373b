namespace B1Print.Model
{
    /// <summary>
    /// Which contact person an activity made by a report run gets.
    /// </summary>
    public enum CreateActivityContactPersonType
    {
        None = 0,
        Default = 1,
        Selected = 2
    }
}
