/*
 * Copies sales settings onto a SAPbobsCOM Items object. Units and factors are written only when
 * their Change flag is true, and the tax group is written unless it equals "X". The methods depend
 * only on the shared read-only settings.
 */
using MasterDataManager.ItemMasterDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public class ItemOptionSetterSales
    {
        readonly ItemManagerSettingsSales _sales;

        public ItemOptionSetterSales(ItemManagerSettingsSales sales)
        {
            _sales = sales;
        }

        internal void SetUoM(Items item)
        {
            if (_sales.UoMChange)
                item.SalesUnit = _sales.UoM;
        }

        internal void SetPackingUoM(Items item)
        {
            if (_sales.PackingUoMChange)
                item.SalesPackagingUnit = _sales.PackingUoM;
        }

        internal void SetTaxGroup(Items item)
        {
            // Only the exact string "X" skips the write; any other value, null included, is
            // assigned to SalesVATGroup.
            if (_sales.TaxGroup != "X")
                item.SalesVATGroup = _sales.TaxGroup;
        }

        internal void SetFactor1(Items item)
        {
            // The four factors are gated separately, so setting Factor1Change alone leaves
            // SalesFactor2 through SalesFactor4 untouched.
            if (_sales.Factor1Change)
                item.SalesFactor1 = _sales.Factor1;
        }

        internal void SetFactor2(Items item)
        {
            if (_sales.Factor2Change)
                item.SalesFactor2 = _sales.Factor2;
        }

        internal void SetFactor3(Items item)
        {
            if (_sales.Factor3Change)
                item.SalesFactor3 = _sales.Factor3;
        }

        internal void SetFactor4(Items item)
        {

            if (_sales.Factor4Change)
                item.SalesFactor4 = _sales.Factor4;
        }
    }
}
