/*
 * Writes the general-tab choices from ItemManagerSettingsGeneral onto an item, treating -999 in
 * any int setting as a request to leave that field unchanged.
 */
using MasterDataManager.ItemMasterDataManager.Model;
using SAPbobsCOM;
using MasterDataManager.Shared.Model;
using SBO.Functions;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public class ItemOptionSetterGeneral
    {
        private readonly ItemManagerSettingsGeneral _general;
        public ItemOptionSetterGeneral(ItemManagerSettingsGeneral general)
        {
            _general = general;
        }
        internal void SetPhantomItem(Items item)
        {
            // The int is cast directly to BoYesNoEnum, so any value other than -999 must be a
            // valid member of that enum.
            if (_general.PhantomItem != -999)
                item.IsPhantom = (BoYesNoEnum)_general.PhantomItem;
        }

        internal void SetIssueMethod(Items item)
        {
            if (_general.IssueMethod != -999)
                item.IssueMethod = (BoIssueMethod)_general.IssueMethod;
        }

        /// <summary>
        /// Manufacturer and ShipType take the int code directly, without a cast.
        /// </summary>
        internal void SetManufacturer(Items item)
        {
            if (_general.Manufacturer != -999)
                item.Manufacturer = _general.Manufacturer;
        }

        internal void SetShippingType(Items item)
        {
            if (_general.ShippingType != -999)
                item.ShipType = _general.ShippingType;
        }

        internal void SetActiveInactive(Items item)
        {
            // Active sets Valid to yes and Frozen to no, and Inactive does the reverse; any other
            // ActiveInactive value leaves both flags as they are.
            switch (_general.ActiveInactive)
            {
                case ActiveInactive.Active:
                    item.Valid = BoYesNoEnum.tYES;
                    item.Frozen = BoYesNoEnum.tNO;
                    break;

                case ActiveInactive.Inactive:
                    item.Frozen = BoYesNoEnum.tYES;
                    item.Valid = BoYesNoEnum.tNO;
                    break;
            }
        }
    }
}
