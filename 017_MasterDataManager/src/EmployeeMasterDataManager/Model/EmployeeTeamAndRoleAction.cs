namespace MasterDataManager.EmployeeMasterDataManager.Model
{
    /// <summary>
    /// How an employee's team membership is handled during an update.
    /// </summary>
    public enum EmployeeTeamAndRoleAction
    {
        /// <summary>
        /// The current team membership role will not be changed
        /// </summary>
        DoNotChange = 1,

        /// <summary>
        /// The current membership will either be updated or the employee will be let to join the team with the specified team membership role
        /// </summary>
        UpdateOrAddIfNotAlreadyMember = 2,

        /// <summary>
        /// The employee membership will be removed
        /// </summary>
        RemoveIfMember = 3
    }
}
