using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SBO.DataAccess;
using SBO.DI;

namespace Config.Controller
{
    /// <summary>
    /// Static holder for the single configuration record keyed by DefaultConfigRecordCode in the
    /// BOY_SOLVABEX_CONFIG user table; all members are static.
    /// </summary>
    public abstract class ConfigurationController
    {
        public const string DefaultConfigRecordCode = "Setup";
        private const string DefaultConfigRecordName = "Setup B1 Usability Package";
        private static Model.Configuration _cachedConfiguration;

        ///<summary>
        ///Gets the main SOLVABEX database configuration.
        ///IMPORTANT! The Cached SOLVABEX Configuration object should never be edited, it should only be used to read informations from! 
        ///If you need to edit the configuration record, make a new instance and edit these values and then UPDATE the record.
        ///</summary>       
        public static Model.Configuration GetConfiguration()
        {
            // Loads lazily on first call and then returns the same cached instance until
            // RefreshCache or an update replaces it.
            return _cachedConfiguration ?? (_cachedConfiguration = GetFromDatabase());
        }

        public static void RefreshCache()
        {
            _cachedConfiguration = GetFromDatabase();
        }

        private static Model.Configuration GetFromDatabase()
        {
            DataLayerInstance dataLayerInstance = DataLayer.GetConfiguredReadOnlyInstance();
            try
            {
                // When the table is empty the default record is created, and the table is checked
                // again so a failed insert surfaces as an exception rather than a null read.
                if (!dataLayerInstance.HasRows("@BOY_SOLVABEX_CONFIG"))
                {
                    CreateInitialConfiguration();
                    if (!dataLayerInstance.HasRows("@BOY_SOLVABEX_CONFIG"))
                    {
                        throw new Exception(LRF.Translation.CouldNotFindTheDefaultConfigurationRecordPleaseRestartTheAddOnToGetItGenerated);
                    }
                }
                // Module activation flags are refreshed from the record on every database load, so
                // they track the stored configuration.
                UpdateModulesUsage();
                return dataLayerInstance.ObjectGenerator<Model.Configuration>().GetRecordByKey("Code", DefaultConfigRecordCode);
            }
            finally
            {
                GC.Collect();
            }
        }

        private static void UpdateModulesUsage()
        {
            B1UserTable userTable = new B1UserTable("BOY_SOLVABEX_CONFIG");
            userTable.GetByKey(DefaultConfigRecordCode);

            // Special modules and plugins are skipped; their Activated flag is not taken from a U_
            // column of the record.
            foreach (Model.SubModule module in Module.SubModules.Where(x => x.SpecialModule == false && x.IsPlugin == false))
            {
                // Each remaining module reads a boolean column named "U_" plus its Uid, so every
                // such module needs a matching field in the table.
                module.Activated = userTable["U_" + module.Uid].ValueAsBool;
            }

            //Stammdatenanstrich ist aktiviert wenn (Alle stammdatenanstricht relevaten module sind aktiviert alternativ die module sind automatisch aktivert):
            if (Module.SubModules.GetByUid("BOY_FB").Activated || Module.SubModules.GetByUid("BOY_BVAL").Activated || Module.SubModules.GetByUid("BOY_IPT").Activated || Module.SubModules.GetByUid("BOY_AAEM").Activated || Module.SubModules.GetByUid("BOY_B1SE").Activated)
            {
                // The Uid keeps its trailing space; the lookup must use the exact same string.
                Module.SubModules.GetByUid(Module.SpecialModuleUniversalFunctions).Activated = true;
            }
            else
            {
                Module.SubModules.GetByUid(Module.SpecialModuleUniversalFunctions).Activated = false;
            }
        }
        
        public static void UpdateConfiguration(Model.Configuration configuration)
        {
            try
            {
                // The cache is refreshed in finally, so even a failed update leaves the cache
                // matching what the database now holds.
                B1UserTable.UpdateRecord(configuration);
            }
            finally
            {
                GC.Collect();
                RefreshCache();
                Shared.Control.AdditionalSuperUserController.ResetCache();
            }
        }

        /// <summary>
        /// Inserts the default record with refresh value 10, the running assembly version and
        /// "manager" as the U_BOY_AUU user.
        /// </summary>
        public static void CreateInitialConfiguration()
        {
            B1UserTable userTable = new B1UserTable("BOY_SOLVABEX_CONFIG") { Code = DefaultConfigRecordCode, Name = DefaultConfigRecordName };
            userTable["U_BOY_REF"].ValueAsInteger = 10;
            userTable["U_BOY_B1UPVER"].ValueAsString = SBO.AddonLogic.Addon.AddonData.AssemblyVersion.ToString();
            userTable["U_BOY_AUU"].ValueAsString = "manager";

            userTable.Add();

            GC.Collect();
        }

        public static void UpdateVersionData(Model.Configuration configuration, SBO.AddonLogic.AddonData addonData)
        {
            // The stored version only ever moves forward; an older assembly never overwrites a
            // newer recorded version.
            if (addonData.AssemblyVersion > configuration.GetVersionObject())
            {
                //Only update if the current installed SOLVABEX is higher than latest installation. (Thereby one avoid any trate installations to be overwritten.
                B1UserTable userTable = new B1UserTable("BOY_SOLVABEX_CONFIG");
                // If the record is missing nothing is written, but the cache is still refreshed.
                if (userTable.GetByKey(DefaultConfigRecordCode))
                {
                    userTable["U_BOY_B1UPVER"].ValueAsString = addonData.AssemblyVersion.ToString();
                    userTable.Update();
                }
                GC.Collect();
                RefreshCache();
            }
        }

        public static void MarkWizardAsRun()
        {
            // Sets the U_BOY_WHBR flag of the default record to 'Y' directly in SQL, then reloads
            // the cache so the change is visible.
            DataLayer.ExecuteCommand(string.Format("UPDATE [@{0}] SET U_{1}='Y' WHERE Code = '{2}'", "BOY_SOLVABEX_CONFIG", "BOY_WHBR", DefaultConfigRecordCode));
            RefreshCache();
        }
    }
}
