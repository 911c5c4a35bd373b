/*
 * Options tab contract: reset the inputs or read the chosen options.
 */
namespace MasterDataManager.Shared.Model
{
    public interface IOptionsTab<out T>
    {
        void Reset();
        T GetOptions();
    }
}
