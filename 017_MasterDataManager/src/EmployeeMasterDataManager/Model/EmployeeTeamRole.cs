/*
 * The role a team member holds: member or leader.
 */
namespace MasterDataManager.EmployeeMasterDataManager.Model
{
    public enum EmployeeTeamRole
    {
        Member = 1,
        Leader = 2
    }
}
