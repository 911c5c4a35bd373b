namespace MasterDataManager.BusinessPartnerMasterDataManager.Model
{
    /// <summary>
    /// Header values to set on the selected partners; -999 and "X" leave a value unchanged.
    /// </summary>
    public class BusinessPartnerHeader
    {
        public BusinessPartnerHeader(string currency, int customerGroup, int supplierGroup, int type)
        {
            Currency = currency;
            CustomerGroup = customerGroup;
            SupplierGroup = supplierGroup;
            Type = type;
        }

        public string Currency { get; private set; }
        public int CustomerGroup { get; private set; }
        public int SupplierGroup { get; private set; }
        public int Type { get; private set; }
    }
}
