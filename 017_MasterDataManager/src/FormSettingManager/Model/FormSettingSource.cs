/*
 * The source and target of form settings: folder or users.
 */
namespace MasterDataManager.FormSettingManager.Model
{
    public enum FormSettingSource
    {
        Folder = 1,
        User = 2
    }

    public enum FormSettingTarget
    {
        Folder = 1,
        Users = 2
    }
}
