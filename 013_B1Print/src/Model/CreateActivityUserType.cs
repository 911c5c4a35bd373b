namespace B1Print.Model
{
    /// <summary>
    /// Whether an activity made by a report run is assigned to a user or an employee.
    /// </summary>
    public enum CreateActivityUserType
    {
        User = 0,
        Employee = 1
    }
}
