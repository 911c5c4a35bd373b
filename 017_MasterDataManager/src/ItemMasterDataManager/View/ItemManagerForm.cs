using System.Collections.Generic;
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
using SBO.UI.FormItems;

namespace MasterDataManager.ItemMasterDataManager.View
{
    /// <summary>
    /// The item master data manager: find items by a condition, set the values of the tabs and
    /// execute them on the ticked items, or delete the ticked items.
    /// </summary>
    [B1Form(FormType, B1EventTypes.ItemPressed, B1EventTypes.ComboSelect, B1EventTypes.DoubleClick, B1EventTypes.Validate)]
    public class ItemManagerForm : ModuleFormAdapterEx
    {
        public const string FormType = "BOY_81_ITMMDM";
        private const string FolderPrefix = "BOY_18";
        private const string ButtonDeleteSelected = "BOY_130";
        private const string ObjectType = "4";

        private struct Panelevel
        {
            public const int Header = 1;
            public const int General = 2;
            public const int Purchase = 3;
            public const int Sales = 4;
            public const int Inventory = 5;
            public const int Planning = 6;
            public const int Intrastat = 7;
            public const int Properties = 8;
            public const int Udf = 9;
            public const int Advanced = 10;
            public const int Special = 11;
        }

        private readonly BusinessPartnerHeaderUserControl _headerUserControl;
        private readonly KeyNameResultUserControl _resultUserControl;
        private readonly FooterUserControl _footerUserControl;
        private readonly ItemHeaderTab _headerTab;
        private readonly ItemGeneralTab _generalTab;
        private readonly ItemPurchaseTab _purchaseTab;
        private readonly ItemSalesTab _salesTab;
        private readonly ItemInventoryTab _inventoryTab;
        private readonly ItemPlanningTab _planningTab;
        private readonly ItemIntrastatTab _intrastatTab;
        private readonly PropertiesTabUserControl _propertiesTab;
        private readonly UdfTabUserControl _udfTab;
        private readonly AdvancedTabUserControl _advancedTab;

        public ItemManagerForm()
            : base(Translation.ItemMasterDataManager, SAPbouiCOM.BoFormBorderStyle.fbs_FixedNoTitle, 1028, 540)
        {
            ConditionController.AddDefaultConditions();

            _headerUserControl = new BusinessPartnerHeaderUserControl(this, Find, ObjectType);
            _footerUserControl = new FooterUserControl(this, Execute, ResetAllSettings);
            _resultUserControl = new KeyNameResultUserControl(this, "OITM.\"ItemCode\" AS {0}, OITM.\"ItemName\" AS {1} FROM OITM", ObjectType, SboTranslation.ItemCode, SboTranslation.ItemName);
            _headerTab = new ItemHeaderTab(this);
            _generalTab = new ItemGeneralTab(this);
            _purchaseTab = new ItemPurchaseTab(this);
            _salesTab = new ItemSalesTab(this);
            _inventoryTab = new ItemInventoryTab(this);
            _planningTab = new ItemPlanningTab(this);
            _intrastatTab = new ItemIntrastatTab(this);
            _propertiesTab = new PropertiesTabUserControl(this, "OITG");
            _udfTab = new UdfTabUserControl(this, ObjectType);
            _advancedTab = new AdvancedTabUserControl(this);

            B1UserControls.AddRange(new B1UserControl[] { _headerUserControl, _footerUserControl, _resultUserControl, _headerTab, _generalTab, _purchaseTab, _salesTab,
                _inventoryTab, _planningTab, _intrastatTab, _propertiesTab, _udfTab, _advancedTab });

            DesignForm();

            using (Freeze())
            {
                AddEnviromentInformationToTitle();
                _resultUserControl.Format();
                _headerUserControl.Fill();
                foreach (var tab in new OptionsTabUserControl[] { _headerTab, _generalTab, _purchaseTab, _salesTab, _inventoryTab, _planningTab, _intrastatTab })
                {
                    tab.Fill();
                    tab.Reset();
                }
                _propertiesTab.Fill();
                _udfTab.Fill();
                _udfTab.Format();
                _advancedTab.Fill<IItems>();
                _advancedTab.Format();
                Folders[FolderPrefix + "_1"].Focus();
                PaneLevel = Panelevel.Header;
            }
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            pVal.HandleFolderPaneSwitch(this, FolderPrefix);
            if (pVal.IsItemPressed(ButtonDeleteSelected))
            {
                Remove();
            }
        }

        private void Find()
        {
            _resultUserControl.Fill(_headerUserControl.EditTextConditionSql.ValueAsString, ResetAllSettings);
        }

        private void Execute()
        {
            var itemCodes = _resultUserControl.GetSelectedPrimaryKeys<string>();
            if (itemCodes.Count == 0)
            {
                Notification.StatusbarWarning(Translation.NothingSelected);
                return;
            }

            if (!_udfTab.Validate() || !Notification.Prompt(string.Format(Translation.AreYouSureYouWishToUpdateTheSelectedItems, itemCodes.Count)))
            {
                return;
            }

            FeedbackController.UsageOfItemManager++;
            var settings = new ItemManagerSettings(_headerTab.GetOptions(), _generalTab.GetOptions(), _purchaseTab.GetOptions(), _salesTab.GetOptions(),
                _inventoryTab.GetOptions(), _planningTab.GetOptions(), _propertiesTab.GetOptions(), _intrastatTab.GetOptions(),
                new ManagerSettingsUdf(_udfTab.GetOptions()), new SettingsAdvanced(_advancedTab.GetOptions()), _footerUserControl.UseTansactions);
            ShowResult(ItemManagerController.Execute(itemCodes, settings));
        }

        private void Remove()
        {
            var itemCodes = _resultUserControl.GetSelectedPrimaryKeys<string>();
            if (itemCodes.Count == 0)
            {
                Notification.StatusbarWarning(Translation.NothingSelected);
                return;
            }

            if (!Notification.Prompt(string.Format(Translation.AreYouSureYouWishToDeleteTheSelectedItems, itemCodes.Count)))
            {
                return;
            }

            FeedbackController.UsageOfItemManager++;
            ShowResult(ItemManagerController.DeleteSelectedItems(itemCodes, _footerUserControl.UseTansactions));
        }

        private static void ShowResult(ResultEntryCollection result)
        {
            Notification.StatusbarClear();
            UpdateResultForm.OpenForm(result, ObjectType);
        }

        private void ResetAllSettings()
        {
            using (Freeze())
            {
                foreach (var tab in new OptionsTabUserControl[] { _headerTab, _generalTab, _purchaseTab, _salesTab, _inventoryTab, _planningTab, _intrastatTab })
                {
                    tab.Reset();
                }
                _udfTab.Reset();
                _advancedTab.Reset();
            }
        }

        private void DesignForm()
        {
            // The form is not cached as XML: its option tabs name their items while they design
            // them, so the form is always built from code.
            if (LoadedFromXml())
            {
                return;
            }

            _headerUserControl.Design(new B1UserControlPlacement(5, 5, 0));
            _resultUserControl.Design(new B1UserControlPlacement(5, 40, 0));
            _footerUserControl.Design(null);
            var buttonDeleteSelected = Buttons.AddToPane(Panelevel.Special, ButtonDeleteSelected, Translation.DeleteSelectedItems, 525);

            var folderLabels = new Dictionary<int, string>
            {
                {Panelevel.Header, Translation.Header},
                {Panelevel.General, SboTranslation.General},
                {Panelevel.Purchase, Translation.Purchasing},
                {Panelevel.Sales, Translation.Sales},
                {Panelevel.Inventory, Translation.Inventory},
                {Panelevel.Planning, Translation.Planning},
                {Panelevel.Intrastat, Translation.Intrastat},
                {Panelevel.Properties, SboTranslation.Properties},
                {Panelevel.Udf, SboTranslation.Udf},
                {Panelevel.Advanced, SboTranslation.Advanced},
                {Panelevel.Special, Translation.Special}
            };
            Folders.AddRangeEx(FolderPrefix, folderLabels, 635, 400, 370, 47);
            _headerTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Header));
            _generalTab.Design(new B1UserControlPlacement(380, 75, Panelevel.General));
            _purchaseTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Purchase));
            _salesTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Sales));
            _inventoryTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Inventory));
            _planningTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Planning));
            _intrastatTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Intrastat));
            _propertiesTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Properties));
            _udfTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Udf, 610, 360));
            _advancedTab.Design(new B1UserControlPlacement(380, 75, Panelevel.Advanced, 610, 360));
            buttonDeleteSelected.Move(410, 100);

            AddSupportForHebrewLanguage();
        }
    }
}
