/*
 * Copies inventory settings from an ItemManagerSettingsInventory onto a SAPbobsCOM Items object,
 * one item field per method. Settings held as int use -999 to mean "leave the item's field as it
 * is" and are otherwise cast to the matching SDK enum. The rest are copied only when their paired
 * Change flag is true. The methods share only the read-only settings, so callers may run any
 * subset in any order.
 */
using MasterDataManager.ItemMasterDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public class ItemOptionSetterInventory
    {
        readonly ItemManagerSettingsInventory _inventory;

        public ItemOptionSetterInventory(ItemManagerSettingsInventory inventory)
        {
            _inventory = inventory;
        }

        internal void SetGlAccountBy(Items item)
        {
            // The int is cast straight to BoGLMethods with no range check, so it must match one of
            // that enum's underlying values.
            if (_inventory.SetGlAccountBy != -999)
                item.GLMethod = (BoGLMethods)_inventory.SetGlAccountBy;
        }

        internal void SetValuationMethod(Items item)
        {
            if (_inventory.ValuationMethod != -999)
                item.CostAccountingMethod = (BoInventorySystem)_inventory.ValuationMethod;
        }

        internal void SetManageInventoryByWh(Items item)
        {
            if (_inventory.ManageInventoryByWh != -999)
                item.ManageStockByWarehouse = (BoYesNoEnum)_inventory.ManageInventoryByWh;
        }

        internal void SetDefaultWhChange(Items item)
        {
            // A false DefaultWhChange keeps the item's current warehouse even when DefaultWh holds
            // a value.
            if (_inventory.DefaultWhChange)
                item.DefaultWarehouse = _inventory.DefaultWh;
        }

        internal void SetUoM(Items item)
        {
            if (_inventory.UoMChange)
                item.InventoryUOM = _inventory.UoM;
        }

        internal void SetRequired(Items item)
        {
            if (_inventory.RequiredChange)
                item.DesiredInventory = _inventory.Required;
        }

        internal void SetMaximum(Items item)
        {
            if (_inventory.MaximumChange)
                item.MaxInventory = _inventory.Maximum;
        }

        internal void SetMinimum(Items item)
        {
            if (_inventory.MinimumChange)
                item.MinInventory = _inventory.Minimum;
        }
    }
}
