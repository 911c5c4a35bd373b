/*
 * Holds the header choices read by ItemOptionSetterHeader as read-only ints, where -999 in any of
 * them means keep the item's current value.
 */
using SBO.UI;
using SBO.DI;
using SAPbouiCOM;
using MasterDataManager.LRF;
using SBO.Functions;

namespace MasterDataManager.ItemMasterDataManager.Model
{
    public class ItemManagerSettingsHeader
    {
        public ItemManagerSettingsHeader(int inventoryItem, int salesItem, int purchaseItem, int fixedAsset, int itemType, int itemGroup)
        {
            InventoryItem = inventoryItem;
            SalesItem = salesItem;
            PurchaseItem = purchaseItem;
            FixedAsset = fixedAsset;
            ItemType = itemType;
            ItemGroup = itemGroup;
        }

        public int InventoryItem { get; private set; }

        public int SalesItem { get; private set; }

        public int PurchaseItem { get; private set; }

        public int FixedAsset { get; private set; }

        public int ItemType { get; private set; }

        /// <summary>
        /// Stored directly as the item's group code; the setter casts the other five values to
        /// enums.
        /// </summary>
        public int ItemGroup { get; private set; }

    }
}
