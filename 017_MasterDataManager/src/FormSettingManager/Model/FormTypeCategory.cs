/*
 * Module categories used to group form types; values 1 to 13 are explicit integers, matching the
 * category column.
 */
namespace MasterDataManager.FormSettingManager.Model
{
    public enum FormTypeCategory
    {
        Administration = 1,
        Financials = 2,
        SalesOpportunities = 3,
        SalesAr = 4,
        PurchasingAp = 5,
        BusinessPartners = 6,
        Banking = 7,
        Inventory = 8,
        Production = 9,
        Mrp = 10,
        Service = 11,
        HumanResources = 12,
        Other = 13
    }
}
