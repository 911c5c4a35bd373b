/*
 * Outcome of importing one item; default zero means AlreadyExist.
 */
namespace MasterDataManager.MetaDataManager.Model
{
    public enum ImportResult
    {
        AlreadyExist = 0,
        Error = 1,
        Ok = 2
    }
}
