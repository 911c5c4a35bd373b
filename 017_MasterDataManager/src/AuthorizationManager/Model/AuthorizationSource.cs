/*
 * Enums that choose where authorizations are read from and written to, and the permission kind.
 */
namespace MasterDataManager.AuthorizationManager.Model
{
    public enum AuthorizationSource
    {
        File = 1,
        User = 2
    }

    public enum AuthorizationTarget
    {
        File = 1,
        Users = 2
    }

    public enum PermissionType
    {
        SystemPermission = 1,
        UserPermission = 2
    }
}
