/*
 * Opens the item master data manager form with eight option tabs, plus the UDF and advanced tabs
 * of its base, and adds a button that deletes the ticked items. The base lists items from OITM
 * with code and name columns and counts each use through the feedback controller. Execute reads
 * every tab's options when its callback runs and hands them to the item controller as one settings
 * object, together with the ticked item codes and the transaction flag. The delete button also
 * goes through Run, with its own question text.
 */
using MasterDataManager.BusinessPartnerMasterDataManager.View;
using MasterDataManager.ItemMasterDataManager.Control;
using MasterDataManager.ItemMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.View;
using SAPbobsCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;

namespace MasterDataManager.ItemMasterDataManager.View
{
    /// <summary>
    /// The item master data manager: find items by a condition, set the values of the tabs and
    /// execute them on the ticked items, or delete the ticked items.
    /// </summary>
    [B1Form(FormType, B1EventTypes.ItemPressed, B1EventTypes.ComboSelect, B1EventTypes.DoubleClick, B1EventTypes.Validate)]
    public class ItemManagerForm : TabbedManagerForm<IItems>
    {
        public const string FormType = "BOY_81_ITMMDM";
        private const string ButtonDeleteSelected = "BOY_130";

        private readonly ItemHeaderTab _headerTab;
        private readonly ItemGeneralTab _generalTab;
        private readonly ItemPurchaseTab _purchaseTab;
        private readonly ItemSalesTab _salesTab;
        private readonly ItemInventoryTab _inventoryTab;
        private readonly ItemPlanningTab _planningTab;
        private readonly ItemIntrastatTab _intrastatTab;
        private readonly PropertiesTabUserControl _propertiesTab;

        /// <summary>
        /// The select fragment has {0} and {1} placeholders and is followed by the two column
        /// captions. The last argument increments the item manager usage counter.
        /// </summary>
        public ItemManagerForm()
            : base(Translation.ItemMasterDataManager, "4", "OITM.\"ItemCode\" AS {0}, OITM.\"ItemName\" AS {1} FROM OITM", SboTranslation.ItemCode, SboTranslation.ItemName,
                Translation.NothingSelected, () => FeedbackController.UsageOfItemManager++)
        {
            _headerTab = new ItemHeaderTab(this);
            _generalTab = new ItemGeneralTab(this);
            _purchaseTab = new ItemPurchaseTab(this);
            _salesTab = new ItemSalesTab(this);
            _inventoryTab = new ItemInventoryTab(this);
            _planningTab = new ItemPlanningTab(this);
            _intrastatTab = new ItemIntrastatTab(this);
            _propertiesTab = new PropertiesTabUserControl(this, "OITG");
            // Titles and tabs are matched by position, eight titles for eight tabs. Adding or
            // reordering a tab means changing both lists together.
            Open(new[] { Translation.Header, SboTranslation.General, Translation.Purchasing, Translation.Sales, Translation.Inventory, Translation.Planning, Translation.Intrastat,
                SboTranslation.Properties }, _headerTab, _generalTab, _purchaseTab, _salesTab, _inventoryTab, _planningTab, _intrastatTab, _propertiesTab);
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            // The base handles its own items first. The delete check runs only for events of this
            // form type, so a press of the same button id on another form is ignored.
            base.EventItem(pVal);
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(ButtonDeleteSelected))
            {
                Run<string>(Translation.AreYouSureYouWishToDeleteTheSelectedItems, ItemManagerController.DeleteSelectedItems);
            }
        }

        protected override void Execute()
        {
            // The settings are built inside the callback, so the values read are those on the tabs
            // when Run invokes it, not when Execute is entered. The UDF and advanced tabs come
            // from the base.
            Run<string>(Translation.AreYouSureYouWishToUpdateTheSelectedItems, (itemCodes, useTransactions) => ItemManagerController.Execute(itemCodes,
                new ItemManagerSettings(_headerTab.GetOptions(), _generalTab.GetOptions(), _purchaseTab.GetOptions(), _salesTab.GetOptions(), _inventoryTab.GetOptions(),
                    _planningTab.GetOptions(), _propertiesTab.GetOptions(), _intrastatTab.GetOptions(), new ManagerSettingsUdf(UdfTab.GetOptions()),
                    new SettingsAdvanced(AdvancedTab.GetOptions()), useTransactions)), true);
        }

        protected override void FillTabs()
        {
            base.FillTabs();
            // The properties tab gets its own Fill call here, after the base's fill.
            _propertiesTab.Fill();
        }

        protected override void DesignItems(int specialPane)
        {
            // The delete button is added to the pane number the base passes in.
            Buttons.AddToPane(specialPane, ButtonDeleteSelected, Translation.DeleteSelectedItems, 525).Move(410, 100);
        }
    }
}
