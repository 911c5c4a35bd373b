using System;

namespace SBO.DataAccess.DI
{
    /// <summary>
    /// Delegates to the DI API user-table object instead of SQL, so the Hana version's table and
    /// Code rules do not apply here.
    /// </summary>
    public class B1RecordsetDataLayerUserTable : DataLayerUserTable
    {
        public override string AddRecord(IB1Object @object, UserTableAddOption option = UserTableAddOption.ManualCodeAndName)
        {
            switch (option)
            {
                case UserTableAddOption.AddWithGuidAsCodeAndName:
                // The next id is a generated unique code, as on the HANA path.
                case UserTableAddOption.UseNextId:
                    // The true argument is passed through as is; what it controls is defined by
                    // B1UserTable.
                    return SBO.DI.B1UserTable.AddRecordWithGuidAsCode(@object, true);
                case UserTableAddOption.ManualCodeAndName:
                    return SBO.DI.B1UserTable.AddRecord(@object);
                case UserTableAddOption.SilentWhenOutDated:
                    // A row the table cannot take (its definition lags behind the model) is
                    // written to the log and dropped instead of failing the caller.
                    try
                    {
                        return SBO.DI.B1UserTable.AddRecordWithGuidAsCode(@object, true);
                    }
                    catch (Exception ex)
                    {
                        SBO.Logging.Log.WriteDefaultLogEntry("User table row not added: " + ex.Message, SBO.Logging.LogEntryType.Warning);
                        return null;
                    }
                default:
                    // Any option added to the enum later lands here until a case is written for
                    // it.
                    throw new ArgumentOutOfRangeException("option", option, null);
            }
        }

        public override void AddRecordIfItDoesNotExist(IB1Object @object)
        {
            SBO.DI.B1UserTable.AddRecordIfItDoesNotExist(@object);
        }

        public override void UpdateRecord(IB1Object @object)
        {
            SBO.DI.B1UserTable.UpdateRecord(@object);
        }

        public override void RemoveRecord(IB1Object @object)
        {
            SBO.DI.B1UserTable.RemoveRecord(@object);
        }
    }
}
