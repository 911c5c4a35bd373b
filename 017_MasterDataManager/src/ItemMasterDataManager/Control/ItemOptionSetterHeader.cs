/*
 * Writes the item's header flags, group and type from ItemManagerSettingsHeader, skipping any
 * setting equal to -999 so the item keeps its current value.
 */
using MasterDataManager.ItemMasterDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public class ItemOptionSetterHeader
    {
        private readonly ItemManagerSettingsHeader _header;
        public ItemOptionSetterHeader(ItemManagerSettingsHeader header)
        {
            _header = header;
        }
        internal void SetFixedAsset(Items item)
        {
            // The fixed asset, inventory, sales and purchase flags are cast to BoYesNoEnum: -999
            // skips the write, and any other number is stored as that enum value.
            if (_header.FixedAsset != -999)
                item.AssetItem = (BoYesNoEnum)_header.FixedAsset;
        }

        internal void SetInventoryItem(Items item)
        {
            if (_header.InventoryItem != -999)
                item.InventoryItem = (BoYesNoEnum)_header.InventoryItem;
        }

        internal void SetSalesItem(Items item)
        {
            if (_header.SalesItem != -999)
                item.SalesItem = (BoYesNoEnum)_header.SalesItem;
        }

        internal void SetPurchaseItem(Items item)
        {
            if (_header.PurchaseItem != -999)
                item.PurchaseItem = (BoYesNoEnum)_header.PurchaseItem;
        }
        /// <summary>
        /// The group code is stored as the raw int, while ItemType below is cast to ItemTypeEnum.
        /// </summary>
        internal void SetItemGroup(Items item)
        {
            if (_header.ItemGroup != -999)
                item.ItemsGroupCode = _header.ItemGroup;
        }

        internal void SetItemType(Items item)
        {
            if (_header.ItemType != -999)
                item.ItemType = (ItemTypeEnum)_header.ItemType;
        }
    }
}
