/*
 * Forwards add, update and remove of user-table records to the UserTable of a provider captured at
 * construction, running DataLayer.ProviderGuard on that provider before each call. The provider
 * reference is readonly, so an instance stays bound to one provider.
 */
namespace SBO.DataAccess
{
    public class DataLayerInstanceUserTable : IDataLayerUserTable
    {
        private readonly IDataLayerProvider _provider;

        public DataLayerInstanceUserTable(IDataLayerProvider provider)
        {
            _provider = provider;
        }

        public string AddRecord(IB1Object @object, UserTableAddOption option = UserTableAddOption.ManualCodeAndName)
        {
            DataLayer.ProviderGuard(_provider);
            // option defaults to ManualCodeAndName, so Code and Name come from the object unless
            // the caller picks another option.
            return _provider.UserTable.AddRecord(@object, option);
        }
        public void AddRecordIfItDoesNotExist(IB1Object @object)
        {
            DataLayer.ProviderGuard(_provider);
            _provider.UserTable.AddRecordIfItDoesNotExist(@object);
        }
        public void UpdateRecord(IB1Object @object)
        {
            DataLayer.ProviderGuard(_provider);
            _provider.UserTable.UpdateRecord(@object);
        }
        public void RemoveRecord(IB1Object @object)
        {
            DataLayer.ProviderGuard(_provider);
            _provider.UserTable.RemoveRecord(@object);
        }
    }
}
