namespace B1Print.Model
{
    /// <summary>
    /// What a report action does. The values are the pane numbers of the report action form, and
    /// are stored as numbers in the action's U_BOY_TYPE.
    /// </summary>
    public enum ReportActionType
    {
        ShowReport = 1,
        PrintReport = 2,
        SaveReport = 3,
        EmailReport = 4,
        SqlAction = 5,
        MultipleActions = 6,
        ConditionalAction = 7,
        CreateActivity = 8,
        InternalMessage = 9
    }
}
