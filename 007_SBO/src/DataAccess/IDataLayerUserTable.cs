namespace SBO.DataAccess
{
    /// <summary>
    /// Writes mapped objects into their user table.
    /// </summary>
    public interface IDataLayerUserTable
    {
        string AddRecord(IB1Object @object, UserTableAddOption option = UserTableAddOption.ManualCodeAndName);
        void AddRecordIfItDoesNotExist(IB1Object @object);
        void UpdateRecord(IB1Object @object);
        void RemoveRecord(IB1Object @object);
    }
}
