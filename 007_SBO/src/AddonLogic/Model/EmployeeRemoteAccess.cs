/*
 * Immutable bundle of a user name, password and role, set once by the constructor and exposed only
 * through getters.
 */
namespace SBO.AddonLogic.Model
{
    public class EmployeeRemoteAccess
    {
        public string User { get; private set; }
        public string Pass { get; private set; }
        public EmployeeRemoterAccessRole Role { get; private set; }

        public EmployeeRemoteAccess(string user, string pass, EmployeeRemoterAccessRole role)
        {
            User = user;
            Pass = pass;
            Role = role;
        }
    }
}
