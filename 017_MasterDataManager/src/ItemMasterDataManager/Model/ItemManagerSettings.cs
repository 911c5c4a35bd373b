/*
 * Bundles the per-section settings for one bulk item run together with the transaction switch.
 * ItemOptionSetter hands each section to its own setter. ItemManagerController reads
 * UseTransActions to decide whether the run is committed or rolled back as a whole. Every section
 * except Intrastat is fixed after construction; Intrastat has a public setter and can be replaced
 * later.
 */
using SBO.UI;
using SBO.DI;
using SAPbouiCOM;
using MasterDataManager.LRF;
using SBO.Functions;
using SAPbobsCOM;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.Model.Settings;

namespace MasterDataManager.ItemMasterDataManager.Model
{
    public class ItemManagerSettings
    {

        public ItemManagerSettingsPurchase Purchase { get; private set; }
        public ItemManagerSettingsSales Sales { get; private set; }

        public ItemManagerSettingsGeneral General { get; private set; }
        public ItemManagerSettingsHeader Header { get; private set; }
        public ItemManagerSettingsInventory Inventory { get; private set; }
        public ItemManagerSettingsPlanning Planning { get; private set; }
        public SettingsAdvanced Advanced { get; private set; }
        public ManagerSettingsUdf Udfs { get; private set; }
        public ManagerSettingsProperties Properties { get; private set; }
        public ItemManagerSettingsIntrastat Intrastat { get; set; }

        /// <summary>
        /// When true, one failure in the run rolls back every item, including items that updated
        /// successfully.
        /// </summary>
        public bool UseTransActions { get; private set; }

        /// <summary>
        /// The parameter order differs from the property order, but each section has its own type,
        /// so swapped arguments fail to compile.
        /// </summary>
        public ItemManagerSettings(ItemManagerSettingsHeader header, ItemManagerSettingsGeneral general,
            ItemManagerSettingsPurchase purchase, ItemManagerSettingsSales sales,
            ItemManagerSettingsInventory inventory, ItemManagerSettingsPlanning planning,
            ManagerSettingsProperties properties, ItemManagerSettingsIntrastat intrastat, ManagerSettingsUdf udfs, SettingsAdvanced advanced, bool useTransActions)
        {
            UseTransActions = useTransActions;
            Udfs = udfs;
            Advanced = advanced;
            Purchase = purchase;
            General = general;
            Header = header;
            Sales = sales;
            Inventory = inventory;
            Planning = planning;
            Properties = properties;
            Intrastat = intrastat;
        }
    }
}
