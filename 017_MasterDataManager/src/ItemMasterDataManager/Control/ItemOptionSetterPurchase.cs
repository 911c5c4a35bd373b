/*
 * Copies purchasing settings onto a SAPbobsCOM Items object, one field per method. Three "no
 * change" markers are in use: -999 for the customs group, the string "X" for the tax group, and a
 * false Change flag for units, preferred vendor and the four factors. The methods read only the
 * shared settings object and are independent of each other.
 */
using MasterDataManager.ItemMasterDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public class ItemOptionSetterPurchase
    {
        readonly ItemManagerSettingsPurchase _purchase;

        public ItemOptionSetterPurchase(ItemManagerSettingsPurchase purchase)
        {
            _purchase = purchase;
        }

        internal void SetCustomsGroup(SAPbobsCOM.Items item)
        {
            // CustomsGroup is assigned as an int code, not cast to an enum. Any value other than
            // -999, including 0 or a negative, is written.
            if (_purchase.CustomsGroup != -999)
                item.CustomsGroupCode = _purchase.CustomsGroup;
        }

        internal void SetTaxGroup(SAPbobsCOM.Items item)
        {
            // An ordinal, case-sensitive test, so only exactly "X" skips the write. Null or an
            // empty string is passed to PurchaseVATGroup.
            if (_purchase.TaxGroup != "X")
                item.PurchaseVATGroup = _purchase.TaxGroup;
        }

        internal void SetPackingUoM(SAPbobsCOM.Items item)
        {
            if (_purchase.PackingUoMChange)
                item.PurchasePackagingUnit = _purchase.PackingUoM;
        }

        internal void SetUoM(SAPbobsCOM.Items item)
        {
            if (_purchase.UoMChange)
                item.PurchaseUnit = _purchase.UoM;
        }

        internal void SetPreferredVendor(SAPbobsCOM.Items item)
        {
            // The vendor code is written only when the flag is set; a false flag keeps the item's
            // existing main supplier.
            if (_purchase.PreferredVendorChange)
                item.Mainsupplier = _purchase.PreferredVendor;
        }

        internal void SetFactor1(SAPbobsCOM.Items item)
        {
            // Each factor has its own flag, so factors can be changed one at a time, for example
            // Factor1 without touching Factor2.
            if (_purchase.Factor1Change)
                item.PurchaseFactor1 = _purchase.Factor1;
        }

        internal void SetFactor2(SAPbobsCOM.Items item)
        {
            if (_purchase.Factor2Change)
                item.PurchaseFactor2 = _purchase.Factor2;
        }

        internal void SetFactor3(SAPbobsCOM.Items item)
        {
            if (_purchase.Factor3Change)
                item.PurchaseFactor3 = _purchase.Factor3;
        }

        internal void SetFactor4(SAPbobsCOM.Items item)
        {
            if (_purchase.Factor4Change)
                item.PurchaseFactor4 = _purchase.Factor4;
        }
    }
}
