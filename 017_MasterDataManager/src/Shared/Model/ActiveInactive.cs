/*
 * Option states; Undefined (-999) is the "leave unchanged" marker.
 */
namespace MasterDataManager.Shared.Model
{
    public enum ActiveInactive
    {
        Undefined = -999,
        Active = 1,
        Inactive = 2,
    }
}
