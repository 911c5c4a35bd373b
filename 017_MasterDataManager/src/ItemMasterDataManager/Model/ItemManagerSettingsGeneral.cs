/*
 * Holds the general-tab choices read by ItemOptionSetterGeneral. Each int is either a code to
 * write or -999 for leave unchanged, and ActiveInactive picks the active state.
 */
using SBO.UI;
using SBO.DI;
using SAPbouiCOM;
using MasterDataManager.LRF;
using SBO.Functions;
using MasterDataManager.Shared.Model;

namespace MasterDataManager.ItemMasterDataManager.Model
{
    public class ItemManagerSettingsGeneral
    {
        public ItemManagerSettingsGeneral(int manufacturer, int shippingType, int phantomItem, int issueMethod, ActiveInactive activeInactive)
        {
            Manufacturer = manufacturer;
            ShippingType = shippingType;
            PhantomItem = phantomItem;
            IssueMethod = issueMethod;
            ActiveInactive = activeInactive;
        }

        public int Manufacturer { get; private set; }

        public int ShippingType { get; private set; }

        /// <summary>
        /// Cast to BoYesNoEnum by the setter, just as IssueMethod is cast to BoIssueMethod.
        /// </summary>
        public int PhantomItem { get; private set; }

        public int IssueMethod { get; private set; }

        public ActiveInactive ActiveInactive { get; private set; }
    }
}
