/*
 * Prepares every activated submodule by running each setup stage as a separate pass over all of
 * them. Tables, fields, keys and UDOs are created in that order before data and menu items, with
 * metadata auto refresh switched off during the schema and data stages. A shared ref flag records
 * whether any stage added metadata, and if so a restart is requested. The upgrade steps use the
 * configuration loaded at the start, and a failure retries the whole sequence once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.DataAccess;
using SBO.Enviroment;
using SBO.Logging;
using SBO.UI;
using SBOLicense;
using Shared.LRF;
using Elderix.Utilities;

namespace Config.Controller
{
    /// <summary>
    /// Controller is used for readying sub modules. Logic of updating tables, fields and so on is placed in this class.
    /// </summary>
    public static class SubModuleController
    {
        /// <summary>
        /// Stays true until an attempt fails, and the catch block allows exactly one retry while it
        /// is true; a success sets it back. After a failed retry it stays false, so the next
        /// failing call rethrows at once.
        /// </summary>
        private static bool _firstTrySetupData = true;

        /// <summary>
        /// Ready the sub modules. This process involves checking of meta-data changes.
        /// </summary>
        public static void ReadySubModules(AddonData addonData, SubModuleCollection subModules, UpdateSource updateSource)
        {
            try
            {
                Configuration configuration = ConfigurationController.GetConfiguration();
                SBO.AddonLogic.Addon.MemoryRefreshInterval = configuration.RefreshInterval;
                // Passed by ref through every schema stage so that any module adding metadata can
                // set it; this method never resets it.
                var newMetaData = false;

                SBO.UI.Connection.SboApplication.MetadataAutoRefresh = false;

                // Each stage finishes for all activated modules before the next stage starts.
                foreach (SubModule subModule in subModules.Where(subModule => subModule.Activated))
                    subModule.Module.SetupTables(ref newMetaData);

                foreach (SubModule subModule in subModules.Where(subModule => subModule.Activated))
                    subModule.Module.SetupFields(ref newMetaData);

                foreach (SubModule subModule in subModules.Where(subModule => subModule.Activated))
                    subModule.Module.SetupKeys(ref newMetaData);

                /////////////////////////////////////////////UDO//////////////////////////////////////////////////////////////////
                foreach (SubModule subModule in subModules.Where(subModule => subModule.Activated))
                    subModule.Module.SetupUDO(ref newMetaData);
                /////////////////////////////////////////////END UDO//////////////////////////////////////////////////////////////////

                CheckIfNordicPackModulesAreEnabled(); //await until this point, since perviously mentioned tables have not yet been created

                // Data setup runs only after every table, field, key and UDO pass has finished.
                foreach (SubModule subModule in subModules.Where(subModule => subModule.Activated))
                    subModule.Module.SetupData();

                Shared.Module.AddUsergroupsAndCategoriesMenuitems();

                SBO.UI.Connection.SboApplication.MetadataAutoRefresh = true;

                foreach (SubModule subModule in subModules.Where(subModule => subModule.Activated))
                    subModule.Module.SetupMenuItems();

                // This only sets a flag, logs the change and informs the user; the restart itself
                // is left to the user.
                if (newMetaData)
                {
                    SBO.AddonLogic.Addon.RequiresRestart = true;
                    Log.WriteDefaultLogEntry("New metadata was added to the add-on by SOLVABEX Config", LogEntryType.Message);
                    Notification.MessageBox(LRF.Translation.CurrentConfigurationRequiresARestartOfSapBusinessOne);
                }

                // Both upgrade steps compare against the version in the configuration read at the
                // start, so they act on the run that upgrades from an older version.
                SolvaBex4110AddDefaultNotificationUsers(configuration);

                SolvaBex4210AskUserForFeedbackParticipation(configuration, updateSource);

                if (updateSource == UpdateSource.MainConfiguration || updateSource == UpdateSource.Wizard)
                {
                    if (UserInformation.CurrentUser.HasCockpitEnabled)
                    {
                        foreach (SubModule subModule in subModules.Where(subModule => subModule.Activated))
                            subModule.Module.SetupWidgets();
                    }
                }

                // Raises the stored version last, after all of the upgrade checks above have used
                // the old value.
                ConfigurationController.UpdateVersionData(configuration, addonData);
                _firstTrySetupData = true;
            }
            catch (Exception err)
            {
                // Errors raised while logging are swallowed so they cannot hide the original
                // exception or block the retry.
                try
                {
                    GC.Collect();
                    if (_firstTrySetupData)
                    {
                        Log.WriteDefaultLogEntry("SOLVABEX Config SetupData Error - First attempt: " + err, LogEntryType.Error);
                    }
                }
                catch { }
                // The retry reruns the whole sequence from the start, including the schema passes
                // already done.
                if (_firstTrySetupData)
                {
                    _firstTrySetupData = false;
                    ReadySubModules(addonData, subModules, updateSource);
                }
                else
                {
                    // The caller receives the exception from the second attempt; the first one
                    // appears only in the log.
                    throw;
                }
            }
        }

        private static void CheckIfNordicPackModulesAreEnabled()
        {
            try
            {
                // The lookup runs only when that user table exists. Any error is logged and leaves
                // UseBankModule unchanged.
                if (SBO.DI.Metadata.UserDefinedTables.ExistTable("BOY_G6_CONFIG"))
                {
                    var sql = new SqlBuilder();
                    sql.AppendFormat("SELECT");
                    sql.AppendFormat("U_BOY_BANKIN");
                    sql.AppendFormat("FROM [@{0}]", "BOY_G6_CONFIG");
                    AccountBalance.Module.UseBankModule = DataLayer.GetValueAsBoolean(new DataLayerCommand(sql.ToString()));
                }
            }
            catch (Exception err)
            {
                Log.WriteDefaultLogEntry("Could not check if Nordic Pack modules are enabled (" + err.Message + ")");
            }
        }

        private static void SolvaBex4110AddDefaultNotificationUsers(Model.Configuration configuration)
        {
            // Fills U_BOY_AUU with 'manager' where it is null, matching the value
            // CreateInitialConfiguration writes for new records.
            if (configuration.GetVersionObject() < new Version(4, 1, 1, 0))
            {
                DataLayer.ExecuteCommand("UPDATE [@BOY_SOLVABEX_CONFIG] SET U_BOY_AUU = 'manager' WHERE U_BOY_AUU IS NULL");
            }
        }

        private static void SolvaBex4210AskUserForFeedbackParticipation(Model.Configuration configuration, UpdateSource updateSource)
        {
            // Only the main configuration source qualifies, and only when the wizard has run or a
            // module is active.
            if (updateSource == UpdateSource.MainConfiguration && configuration.GetVersionObject() < new Version(4, 2, 1, 0))
            {
                if (configuration.WizardHaveBeenRun || configuration.HasActiveModules())
                {
                    SBO.AddonLogic.Addon.ShowPaticipateFeedbackForm = true;
                }
            }
        }

        public static void ValidateSubModulesAgainstLicense(IEnumerable<SubModule> subModules)
        {
            foreach (SubModule subModule in subModules)
            {
                if (subModule.Activated && subModule.Module.ModuleLicenseCheck)
                {
                    // A product identifier missing from the license components is treated as
                    // Error_License_Data instead of throwing.
                    SboLicenseStatus result = SBO.AddonLogic.Addon.License.Components.ContainsKey(subModule.Module.ModuleProductIdentifier) ? SBO.AddonLogic.Addon.License.Components[subModule.Module.ModuleProductIdentifier].Status : SboLicenseStatus.Error_License_Data;
                    subModule.Module.PostLicenseCheck(LicenseChecker.ConvertSboLicenseStatus(result));
                }
            }
        }
    }
}
