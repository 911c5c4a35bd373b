// The item manager's files import this namespace; its settings classes live in Shared.Model.
namespace MasterDataManager.Shared.Model.Settings
{
}
