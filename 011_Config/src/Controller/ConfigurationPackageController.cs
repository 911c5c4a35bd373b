/*
 * Imports a zipped configuration package. The archive is unzipped to a temporary folder, each
 * known subfolder and Information.xml are loaded into a ConfigurationPackage, and the folder is
 * deleted again. Import runs the metadata step first, before the DI transaction starts. It then
 * runs the module imports inside that transaction in a fixed order: universal functions, function
 * buttons, item placement tool, mandatory fields, validation system, B1 search. Universal
 * functions go first because they fill a map from package codes to the codes actually used, which
 * later steps use to rewrite their references. Each step returns true to request a rollback, and
 * the first true skips every remaining step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Elderix.Zip.Control;
using Config.LRF;
using Config.Model;
using B1Search.Control;
using B1Search.Model;
using B1Search.View;
using FunctionButtons.Control;
using FunctionButtons.Model;
using ItemPlacementTool.Control;
using ItemPlacementTool.Model;
using MandatoryFields.Control;
using MandatoryFields.Model;
using MasterDataManager.MetaDataManager.Control;
using MasterDataManager.MetaDataManager.Model;
using MasterDataManager.MetaDataManager.View;
using UniversalFunctions.Control;
using UniversalFunctions.Model;
using ValidationSystem.Control;
using ValidationSystem.Model;
using ImportResult = MasterDataManager.MetaDataManager.Model.ImportResult;
using UdfField = MasterDataManager.MetaDataManager.Model.UdfField;

namespace Config.Controller
{
    public class ConfigurationPackageController
    {
        /// <summary>
        /// Subfolder names inside the unzipped package. Each loader looks for exactly one of them
        /// directly under the temporary folder.
        /// </summary>
        private const String MetadataSubfolder = "Metadata";
        private const String UniversalFunctionSubFolder = "Universal Functions";
        private const String FunctionButtonSubfolder = "Function Buttons";
        private const String ItemPlacementToolSubfolder = "Item Placement Tool";
        private const String MandatoryFieldsSubfolder = "Mandatory Fields";
        private const String B1SearchCustomizationSubFolder = "B1Search";
        private const String B1ValidationSubfolder = "B1 Validation System";
        /// <summary>
        /// Optional file at the package root. When it is absent, a default information object is
        /// used.
        /// </summary>
        private const String InfomationXmlFileName = "Information.xml";

        /// <summary>
        /// Path of the zipped package. It is unzipped again on every GetTempFolder call.
        /// </summary>
        private readonly String _configurationPackageFile;
        /// <summary>
        /// Read by every module step: AssignNewUfUids drives code remapping, and ClearUserSettings
        /// blanks the Users fields before saving.
        /// </summary>
        private readonly ConfigurationPackageImportOptions _configurationPackageImportOptions;

        public ConfigurationPackageController(String configurationPackageFile, ConfigurationPackageImportOptions configurationPackageImportOptions)
        {
            _configurationPackageFile = configurationPackageFile;
            _configurationPackageImportOptions = configurationPackageImportOptions;
        }

        /// <summary>
        /// Reports the outcome only by message box. Exceptions raised inside the try are caught
        /// below and shown rather than passed to the caller.
        /// </summary>
        public void Import()
        {
            // Status bar step counter out of 8: reading is 1, metadata is 2, and the six module
            // steps are 3 to 8 in the order below.
            var progress = 1;

            try
            {
                // Extract configuration package
                SBO.UI.Notification.StatusbarWarning(Translation.ReadingContentOfConfigurationPackage, progress++, 8);
                // Unzips, loads and deletes the temporary folder before anything is written, so a
                // broken package fails here before any import.
                var configurationPackage = GetConfigurationPackageFromFile();

                // Metadata
                SBO.UI.Notification.StatusbarWarning(Translation.CreatingMetadata, progress++, 8);
                // The metadata import runs before Transactions.Start, so it is not part of the
                // transaction opened next. True here means the user declined to continue after
                // metadata errors.
                var shouldRollback = ImportMetadata(configurationPackage);

                // Every module import below runs after this call. Both the commit and rollback
                // branches, and the catch block, end the transaction.
                SBO.DI.Transactions.Start();

                // Universal Functions
                var universalFunctionUidMapper = new Dictionary<String, String>();
                if (!shouldRollback)
                {
                    SBO.UI.Notification.StatusbarWarning(Translation.ImportingUniversalFunctions, progress++, 8);
                    // Fills the map that function buttons, item placement tool, validation and B1
                    // search use. Mandatory fields do not read it.
                    shouldRollback = ImportUniversalFunctions(configurationPackage, out universalFunctionUidMapper);
                }

                // Function Buttons
                if (!shouldRollback)
                {
                    SBO.UI.Notification.StatusbarWarning(Translation.ImportingFunctionButtons, progress++, 8);
                    shouldRollback = ImportFunctionButtons(configurationPackage, universalFunctionUidMapper);
                }

                // ItemPlacementTool
                if (!shouldRollback)
                {
                    SBO.UI.Notification.StatusbarWarning(Translation.ImportingItemPlacementTool, progress++, 8);
                    shouldRollback = ImportItemPlacementTool(configurationPackage, universalFunctionUidMapper);
                }

                // Mandatory Fields
                if (!shouldRollback)
                {
                    SBO.UI.Notification.StatusbarWarning(Translation.ImportingMandatoryFields, progress++, 8);
                    shouldRollback = ImportMandatoryFields(configurationPackage);
                }

                // Validation System
                if (!shouldRollback)
                {
                    SBO.UI.Notification.StatusbarWarning(Translation.ImportingB1ValidationSystemConfigurations, progress++, 8);
                    shouldRollback = ImportB1ValidationSystem(configurationPackage, universalFunctionUidMapper);
                }

                // B1 Search customization
                if (!shouldRollback)
                {
                    SBO.UI.Notification.StatusbarWarning(Translation.ImportingB1SearchCustomizations, progress++, 8);
                    shouldRollback = ImportB1SearchCustomization(configurationPackage, universalFunctionUidMapper);
                }
                progress++;
                SBO.UI.Notification.StatusbarClear();

                // Commit happens only when no step asked for a rollback.
                if (!shouldRollback)
                {
                    SBO.DI.Transactions.EndAndCommit();

                    SBO.UI.Notification.MessageBox(
                        configurationPackage.ContainsMetadata()
                        ? Translation.ImportCompletePleaseRestartAddOnAndCheckTheIndividualConfigurations
                        : Translation.ImportCompletePleaseCheckTheIndividualConfigurations);
                }
                else
                {
                    SBO.DI.Transactions.EndAndRollback();

                    SBO.UI.Notification.MessageBox(
                        Translation.ImportCanceled);
                }
            }
            catch (Exception e)
            {
                // Reached for any exception from reading the package or from any step, including
                // ones thrown before the transaction was started. The exception message is
                // appended to the error text.
                SBO.DI.Transactions.EndAndRollback();

                SBO.UI.Notification.MessageBox(
                    Translation.UnexpectedError + e.Message);
            }
        }

        /// <summary>
        /// Returns the folder ZipController unzipped the package into.
        /// GetConfigurationPackageFromFile deletes it after loading.
        /// </summary>
        private String GetTempFolder()
        {
            // Extract the content of the package file
            return ZipController.UnzipToTempFolder(_configurationPackageFile);
        }

        /// <summary>
        /// For each customization, remaps its universal function code through the map and
        /// optionally clears its users, then saves the whole list at once. Example: with the map
        /// {"UF01" → "UF10"}, a customization pointing at "UF01" is saved pointing at "UF10", and
        /// one pointing at an unmapped code stays as it was. The lookup uses the code exactly as
        /// stored, with no case change. An empty list returns false, which means no rollback.
        /// </summary>
        private Boolean ImportB1SearchCustomization(ConfigurationPackage configurationPackage, IDictionary<String, String> universalFunctionUidMapper)
        {
            if (configurationPackage.B1SearchCustomizations.Count > 0)
            {
                foreach (var searchCustomization in configurationPackage.B1SearchCustomizations)
                {
                    if (_configurationPackageImportOptions.AssignNewUfUids &&
                        !String.IsNullOrEmpty(searchCustomization.UniversalFunction) &&
                        universalFunctionUidMapper.ContainsKey(searchCustomization.UniversalFunction))
                    {
                        searchCustomization.UniversalFunction =
                            universalFunctionUidMapper[searchCustomization.UniversalFunction];
                    }

                    if (_configurationPackageImportOptions.ClearUserSettings)
                    {
                        searchCustomization.Users = String.Empty;
                    }
                }

                // The result of ImportAll becomes the rollback flag, and the search toolbar form
                // is reloaded only when that result is false.
                var importResult = B1Search.Control.ImportExportController.ImportAll(configurationPackage.B1SearchCustomizations);
                if (!importResult)
                {
                    SearchCustomizationForm.ReloadToolbarForm();
                }
                return importResult;
            }

            return false;
        }

        /// <summary>
        /// Remaps universal function codes in three places of every validation config: the
        /// no-condition action, the simple-condition action and each SQL condition result. It then
        /// optionally clears users. NoCondition, SimpleCondition and SqlCondition are dereferenced
        /// without null checks, so a config with any of them null throws here and Import rolls
        /// back.
        /// </summary>
        private Boolean ImportB1ValidationSystem(ConfigurationPackage configurationPackage, IDictionary<String, String> universalFunctionUidMapper)
        {
            if (configurationPackage.B1Validations.Count > 0)
            {
                foreach (var validationConfig in configurationPackage.B1Validations)
                {
                    if (_configurationPackageImportOptions.AssignNewUfUids)
                    {
                        if (!String.IsNullOrEmpty(validationConfig.NoCondition.UniversalFunction) &&
                            universalFunctionUidMapper.ContainsKey(validationConfig.NoCondition.UniversalFunction))
                        {
                            validationConfig.NoCondition.UniversalFunction =
                                universalFunctionUidMapper[validationConfig.NoCondition.UniversalFunction];
                        }

                        if (!String.IsNullOrEmpty(validationConfig.SimpleCondition.UniversalFunction) &&
                            universalFunctionUidMapper.ContainsKey(validationConfig.SimpleCondition.UniversalFunction))
                        {
                            validationConfig.SimpleCondition.UniversalFunction =
                                universalFunctionUidMapper[validationConfig.SimpleCondition.UniversalFunction];
                        }

                        // The filter keeps only results whose code is in the map. Assigning inside
                        // the loop changes items, not the list, so enumeration is unaffected.
                        foreach (var confitionResult in
                            validationConfig.SqlCondition.ConditionResults.Where(confitionResult =>
                                !String.IsNullOrEmpty(confitionResult.UniversalFunction) &&
                                universalFunctionUidMapper.ContainsKey(confitionResult.UniversalFunction)))
                        {
                            confitionResult.UniversalFunction =
                                universalFunctionUidMapper[confitionResult.UniversalFunction];
                        }
                    }

                    if (_configurationPackageImportOptions.ClearUserSettings)
                    {
                        validationConfig.Users = String.Empty;
                    }
                }

                // The result of ImportAll is returned as the rollback flag.
                return ValidationSystem.Control.ImportExportController.ImportAll(configurationPackage.B1Validations);
            }

            return false;
        }

        /// <summary>
        /// A missing subfolder yields an empty list, which makes the matching import step do
        /// nothing and return false. The other Get…Configurations methods follow the same rule.
        /// </summary>
        private static List<ValidationConfig> GetB1ValidationConfigurations(String tempFolder)
        {
            var b1ValidationSystemDirectory = Path.Combine(tempFolder, B1ValidationSubfolder);
            if (!Directory.Exists(b1ValidationSystemDirectory))
            {
                return new List<ValidationConfig>();
            }

            return ValidationSystem.Control.ImportExportController.GetConfigurationsFromFolder(b1ValidationSystemDirectory);
        }

        /// <summary>
        /// Mandatory field configurations carry no universal function codes here, so only the
        /// optional user clearing runs before ImportAll.
        /// </summary>
        private Boolean ImportMandatoryFields(ConfigurationPackage configurationPackage)
        {
            if (configurationPackage.MandatoryFields.Count > 0)
            {
                if (_configurationPackageImportOptions.ClearUserSettings)
                {
                    foreach (var mandatoryFieldConfiguration in configurationPackage.MandatoryFields)
                    {
                        mandatoryFieldConfiguration.Users = String.Empty;
                    }
                }
                return MandatoryFields.Control.ImportExportController.ImportAll(configurationPackage.MandatoryFields);
            }

            return false;
        }

        /// <summary>
        /// A package without a "Mandatory Fields" folder yields an empty list.
        /// </summary>
        private static List<MandatoryFieldConfiguration> GetMandatoryFieldsConfigurations(String tempFolder)
        {
            var mandatoryFieldsDirectory = Path.Combine(tempFolder, MandatoryFieldsSubfolder);
            if (!Directory.Exists(mandatoryFieldsDirectory))
            {
                return new List<MandatoryFieldConfiguration>();
            }

            return MandatoryFields.Control.ImportExportController.GetConfigurationsFromFolder(mandatoryFieldsDirectory);
        }

        /// <summary>
        /// Applies the same remap and user clearing as the search customizations to each item
        /// placement tool configuration's single universal function code. ImportAll's result is the
        /// rollback flag.
        /// </summary>
        private Boolean ImportItemPlacementTool(ConfigurationPackage configurationPackage, IDictionary<String, String> universalFunctionUidMapper)
        {
            if (configurationPackage.ItemPlacementTools.Count > 0)
            {
                foreach (var iptConfiguration in configurationPackage.ItemPlacementTools)
                {
                    if (_configurationPackageImportOptions.AssignNewUfUids && !String.IsNullOrEmpty(iptConfiguration.UniversalFunction) && universalFunctionUidMapper.ContainsKey(iptConfiguration.UniversalFunction))
                    {
                        iptConfiguration.UniversalFunction = universalFunctionUidMapper[iptConfiguration.UniversalFunction];
                    }
                    if (_configurationPackageImportOptions.ClearUserSettings)
                    {
                        iptConfiguration.Users = String.Empty;
                    }
                }
                return ItemPlacementTool.Control.ImportExportController.ImportAll(configurationPackage.ItemPlacementTools);
            }

            return false;
        }

        /// <summary>
        /// A package without an "Item Placement Tool" folder yields an empty list.
        /// </summary>
        private static List<IptConfiguration> GetItemPlacementToolConfigurations(String tempFolder)
        {
            var itemPlacementToolDirectory = Path.Combine(tempFolder, ItemPlacementToolSubfolder);
            if (!Directory.Exists(itemPlacementToolDirectory))
            {
                return new List<IptConfiguration>();
            }

            return ItemPlacementTool.Control.ImportExportController.GetConfigurationsFromFolder(itemPlacementToolDirectory);
        }

        /// <summary>
        /// A function button configuration holds several buttons. Each button's code is remapped
        /// separately, while users are cleared once per configuration, not per button.
        /// </summary>
        private Boolean ImportFunctionButtons(ConfigurationPackage configurationPackage, IDictionary<String, String> universalFunctionUidMapper)
        {
            if (configurationPackage.FunctionButtons.Count > 0)
            {
                foreach (var configuration in configurationPackage.FunctionButtons)
                {
                    if (_configurationPackageImportOptions.AssignNewUfUids)
                    {
                        foreach (var configurationButton in configuration.Buttons.Where(configurationButton => !String.IsNullOrEmpty(configurationButton.UniversalFunction) && universalFunctionUidMapper.ContainsKey(configurationButton.UniversalFunction)))
                        {
                            configurationButton.UniversalFunction = universalFunctionUidMapper[configurationButton.UniversalFunction];
                        }
                    }
                    if (_configurationPackageImportOptions.ClearUserSettings)
                    {
                        configuration.Users = String.Empty;
                    }
                }
                return FunctionButtons.Control.ImportExportController.ImportAll(configurationPackage.FunctionButtons);
            }

            return false;
        }

        /// <summary>
        /// A package without a "Function Buttons" folder yields an empty list.
        /// </summary>
        private static List<FunctionButtons.Model.Configuration> GetFunctionButtonConfigurations(String tempFolder)
        {
            var functionButtonsDirectory = Path.Combine(tempFolder, FunctionButtonSubfolder);
            if (!Directory.Exists(functionButtonsDirectory))
            {
                return new List<FunctionButtons.Model.Configuration>();
            }

            return FunctionButtons.Control.ImportExportController.GetConfigurationsFromFolder(functionButtonsDirectory);
        }

        /// <summary>
        /// With AssignNewUfUids set, every configuration gets a new code and the map records old →
        /// new. Otherwise the map records each code to itself, so later lookups still succeed.
        /// Example: configurations "A" and "B"; A gets GetNextCode(), say "UF10", and B gets
        /// GetNextCode(["UF10"]), say "UF11", giving the map {A→UF10, B→UF11}. The list overload
        /// receives the codes already handed out in this run, none of which is saved before
        /// ImportAll. Two configurations with the same code make Dictionary.Add throw, which Import
        /// catches and rolls back.
        /// </summary>
        private Boolean ImportUniversalFunctions(ConfigurationPackage configurationPackage, out Dictionary<String, String> universalFunctionUidMapper)
        {
            universalFunctionUidMapper = new Dictionary<String, String>();

            var uidsCreated = new List<String>();
            if (configurationPackage.UniversalFunctions.Count > 0)
            {
                foreach (var configuration in configurationPackage.UniversalFunctions)
                {
                    if (_configurationPackageImportOptions.AssignNewUfUids)
                    {
                        var newUid = uidsCreated.Count == 0
                                         ? UniversalFunctions.Control.ConfigurationController.GetNextCode()
                                         : UniversalFunctions.Control.ConfigurationController.GetNextCode(uidsCreated);
                        uidsCreated.Add(newUid);
                        // Map keys keep the code exactly as in the package, while the text
                        // rewrites further down look up upper-cased codes.
                        universalFunctionUidMapper.Add(configuration.Code, newUid);
                        configuration.Code = newUid;

                    }
                    else
                    {
                        universalFunctionUidMapper.Add(configuration.Code, configuration.Code);
                    }
                }

                // The second pass runs only when new codes were assigned. It rewrites references
                // between universal functions after the map is complete, so a function can point
                // at one listed later in the package.
                if (_configurationPackageImportOptions.AssignNewUfUids)
                {
                    foreach (var configuration in configurationPackage.UniversalFunctions)
                    {
                        if (configuration.LineLoop != null)
                        {
                            MapLineLoopUniversalFunctions(universalFunctionUidMapper, configuration);
                        }

                        if (configuration.SqlReport != null)
                        {
                            // Matches tokens such as "[LB:UF01]" or "[lb: uf01 ]". The group needs
                            // at least two characters: any first character, then letters, digits,
                            // underscore, hyphen or space. Example with the map {UF01→UF10}:
                            // "[lb:uf01]" gives group "uf01", which becomes "UF01" after trim and
                            // upper-casing, so the token is replaced by "[LB:UF10]". An unmapped
                            // code leaves the token unchanged.
                            const string pattern = @"\[LB:(?<ufCode>.[a-zA-Z0-9_\-\ ]+)\]";

                            var matchRegex = new Regex(pattern,
                                                       RegexOptions.IgnoreCase);

                            // Copied to a local because C# does not allow a lambda to use an out
                            // parameter.
                            var mapper = universalFunctionUidMapper;
                            configuration.SqlReport.Format = matchRegex.Replace(configuration.SqlReport.Format, m =>
                            {
                                var ufCode = m.Groups["ufCode"].Value.Trim().ToUpperInvariant();
                                if (!String.IsNullOrEmpty(ufCode) &&
                                    mapper.ContainsKey(ufCode))
                                {
                                    // Every token is rewritten once in a single pass, so a new
                                    // code is never looked up again.
                                    return String.Format(@"[LB:{0}]", mapper[ufCode]);
                                }
                                return m.Value;
                            });
                        }

                        if (configuration.Macro != null)
                        {
                            MapMacroUniversalFunctions(universalFunctionUidMapper, configuration);
                        }
                    }
                }

                // Each configuration is passed as a key with the value false, and the Canceled
                // property of the result becomes the rollback flag.
                return UniversalFunctions.Control.ImportExportController.ImportAll(configurationPackage.UniversalFunctions.ToDictionary(x => x, y => false)).Canceled;
            }

            return false;
        }

        /// <summary>
        /// Rewrites universal function calls in macro text in two case-insensitive passes:
        /// "UF(code)" first, then "UNIVERSALFUNCTION(code)". Both allow spaces before the
        /// parenthesis. Both forms are written back as "UF(newCode)". With the map {UF01→UF10},
        /// "UniversalFunction (uf01)" becomes "UF(UF10)". Neither pass matches the other's output
        /// again, so no code is mapped twice. Unmapped codes keep their original text.
        /// </summary>
        private static void MapMacroUniversalFunctions(IDictionary<String, String> universalFunctionUidMapper, UniversalFunctions.Model.Configuration configuration)
        {
            const String ufPattern = @"UF[\ ]*\((?<ufCode>.[a-zA-Z0-9_\-\ ]+)\)";
            var matchRegex = new Regex(ufPattern,
                                       RegexOptions.IgnoreCase);

            configuration.Macro.Macro = matchRegex.Replace(configuration.Macro.Macro, m =>
            {
                var ufCode = m.Groups["ufCode"].Value.Trim().ToUpperInvariant();
                if (!String.IsNullOrEmpty(ufCode) && universalFunctionUidMapper.ContainsKey(ufCode))
                {
                    return String.Format(@"UF({0})", 
                        universalFunctionUidMapper[ufCode]);
                }
                return m.Value;
            });

            const String universalFunctionPattern = @"UNIVERSALFUNCTION[\ ]*\((?<ufCode>.[a-zA-Z0-9_\-\ ]+)\)";

            var universalFunctionMatchRegex = new Regex(universalFunctionPattern,
                                       RegexOptions.IgnoreCase);

            configuration.Macro.Macro = universalFunctionMatchRegex.Replace(configuration.Macro.Macro, m =>
            {
                var universalfCode = m.Groups["ufCode"].Value.Trim().ToUpperInvariant();
                if (!String.IsNullOrEmpty(universalfCode) && universalFunctionUidMapper.ContainsKey(universalfCode))
                {
                    return String.Format(@"UF({0})",
                        universalFunctionUidMapper[universalfCode]);
                }
                return m.Value;
            });
        }

        /// <summary>
        /// Remaps the first-pass and line-pass codes of the no-condition action and of each SQL
        /// condition line action, and the function to execute of each final result. Codes are
        /// upper-cased before lookup and replaced only when found in the map. ToUpperInvariant runs
        /// before the empty check, so empty codes are skipped but a null code, or a null object on
        /// these paths, throws and Import rolls back.
        /// </summary>
        private static void MapLineLoopUniversalFunctions(IDictionary<String, String> universalFunctionUidMapper, UniversalFunctions.Model.Configuration configuration)
        {
            var firstPassUniversalFunction =
                configuration.LineLoop.NoCondition.LineLoopAction.UniversalFunctions.FirstPassUniversalFunction
                .ToUpperInvariant();
            var linePassUniversalFunction =
                configuration.LineLoop.NoCondition.LineLoopAction.UniversalFunctions.LinePassUniversalFunction.
                ToUpperInvariant();
            if (!String.IsNullOrEmpty(firstPassUniversalFunction) &&
                universalFunctionUidMapper.ContainsKey(firstPassUniversalFunction))
            {
                configuration.LineLoop.NoCondition.LineLoopAction.UniversalFunctions.FirstPassUniversalFunction
                    = universalFunctionUidMapper[firstPassUniversalFunction];
            }
            if (!String.IsNullOrEmpty(linePassUniversalFunction) &&
                universalFunctionUidMapper.ContainsKey(linePassUniversalFunction))
            {
                configuration.LineLoop.NoCondition.LineLoopAction.UniversalFunctions.LinePassUniversalFunction
                    = universalFunctionUidMapper[linePassUniversalFunction];
            }

            foreach (var configurationLineLoopAction in configuration.LineLoop.SqlCondition.LineActions)
            {
                firstPassUniversalFunction =
                    configurationLineLoopAction.UniversalFunctions.FirstPassUniversalFunction.ToUpperInvariant();
                linePassUniversalFunction =
                    configurationLineLoopAction.UniversalFunctions.LinePassUniversalFunction.ToUpperInvariant();
                if (!String.IsNullOrEmpty(firstPassUniversalFunction) &&
                    universalFunctionUidMapper.ContainsKey(firstPassUniversalFunction))
                {
                    configurationLineLoopAction.UniversalFunctions.FirstPassUniversalFunction
                        = universalFunctionUidMapper[firstPassUniversalFunction];
                }
                if (!String.IsNullOrEmpty(linePassUniversalFunction) &&
                    universalFunctionUidMapper.ContainsKey(linePassUniversalFunction))
                {
                    configurationLineLoopAction.UniversalFunctions.LinePassUniversalFunction
                        = universalFunctionUidMapper[linePassUniversalFunction];
                }
            }

            foreach (var configurationLineLoopFinalResult in configuration.LineLoop.FinalResults)
            {
                var ufCode = configurationLineLoopFinalResult.UniversalFunctionToExecute.ToUpperInvariant();
                if (!String.IsNullOrEmpty(ufCode) &&
                    universalFunctionUidMapper.ContainsKey(ufCode))
                {
                    configurationLineLoopFinalResult.UniversalFunctionToExecute
                        = universalFunctionUidMapper[ufCode];
                }
            }
        }

        /// <summary>
        /// A package without a "Universal Functions" folder yields an empty list.
        /// </summary>
        private static List<UniversalFunctions.Model.Configuration> GetUniversalFunctionsConfigurations(String tempFolder)
        {
            var universalFuctionsDirectory = Path.Combine(tempFolder, UniversalFunctionSubFolder);
            if (!Directory.Exists(universalFuctionsDirectory))
            {
                return new List<UniversalFunctions.Model.Configuration>();
            }

            return UniversalFunctions.Control.ImportExportController.GetConfigurationsFromFolder(universalFuctionsDirectory);
        }

        /// <summary>
        /// Runs one combined import for all four metadata lists. When any result is Error, it shows
        /// the result form and asks whether to continue anyway. It returns true, meaning rollback,
        /// only when the user declines. With no metadata, or with no errors, it returns false
        /// without a prompt.
        /// </summary>
        private static Boolean ImportMetadata(ConfigurationPackage configurationPackage)
        {
            if (configurationPackage.MetadataTables.Count > 0 ||
                configurationPackage.MetadataFields.Count > 0 ||
                configurationPackage.MetadataUdos.Count > 0 ||
                configurationPackage.MetadataKeys.Count > 0)
            {

                var metaDataManagerImportResults = MetadataImportExportController.Import(
                    configurationPackage.MetadataTables,
                    configurationPackage.MetadataFields,
                    configurationPackage.MetadataUdos,
                    configurationPackage.MetadataKeys);
                var rollBack = false;
                if (metaDataManagerImportResults.Any(x => x.ImportResult == ImportResult.Error))
                {
                    MetadataManagerImportResultForm.ShowResult(metaDataManagerImportResults);

                    if (!SBO.UI.Notification.Prompt(
                        Translation.ErrorDuringImportOfMetadataContinueImportAnyway))
                    {
                        rollBack = true;
                    }
                }

                return rollBack;
            }
            return false;
        }

        /// <summary>
        /// Only tests whether the Metadata subfolder exists; its files are loaded separately.
        /// </summary>
        private static Boolean ContainsMetadata(String tempFolder)
        {
            return Directory.Exists(Path.Combine(tempFolder, MetadataSubfolder));
        }

        /// <summary>
        /// Unzips the package, reads every part into memory and deletes the temporary folder in
        /// finally, whether loading succeeds or throws. Each loader reads only its own subfolder,
        /// so their order does not matter. Missing parts become empty lists.
        /// </summary>
        public ConfigurationPackage GetConfigurationPackageFromFile()
        {
            // Extract the content of the package file
            var tempFolder = GetTempFolder();
            try
            {
                // Meta data manager
                var metadataKeys = new List<UdfKeys>();
                var metadataTables = new List<UdfTable>();
                var metadataFields = new List<UdfField>();
                var metadataUdos = new List<Udo>();
                if (ContainsMetadata(tempFolder))
                {
                    // Joins the two parts with a backslash instead of Path.Combine, giving the
                    // folder path plus "\Metadata".
                    var tempFolderMetaData = String.Format(@"{0}\{1}", tempFolder, MetadataSubfolder);
                    metadataTables = MetadataImportExportController.LoadUdfTables(tempFolderMetaData);
                    metadataFields = MetadataImportExportController.LoadUdfFields(tempFolderMetaData);
                    metadataUdos = MetadataImportExportController.LoadUdos(tempFolderMetaData);
                    // Keys are read with ImportUdfKeys, while the other three use Load methods,
                    // all from the same Metadata folder.
                    metadataKeys = MetadataImportExportController.ImportUdfKeys(tempFolderMetaData);
                }

                // B1 Validation configurations
                var b1ValidationConfigurations = GetB1ValidationConfigurations(tempFolder);

                // Function Button configurations
                var functionButtonConfiguations = GetFunctionButtonConfigurations(tempFolder);

                // Item Placement Tool configurations
                var itemPlacementToolConfigurations = GetItemPlacementToolConfigurations(tempFolder);

                // Mandatory field configurations
                var mandatoryFieldsConfigurations = GetMandatoryFieldsConfigurations(tempFolder);

                // Universal function configurations
                var universalFunctionsConfigurations = GetUniversalFunctionsConfigurations(tempFolder);

                // B1 Search customizations
                var b1SearchCustomizationsConfigurations = GetB1SearchCustomizationsConfigurations(tempFolder);

                // Information.xml
                var configurationPackageInformation = LoadContentInformationFromXml(tempFolder);

                return new ConfigurationPackage(
                    metadataTables, metadataFields, metadataUdos, metadataKeys,
                    universalFunctionsConfigurations,
                    itemPlacementToolConfigurations, mandatoryFieldsConfigurations, b1SearchCustomizationsConfigurations, functionButtonConfiguations,
                    b1ValidationConfigurations, configurationPackageInformation);
            }
            finally
            {
                // The existence check keeps Directory.Delete from throwing when no folder is
                // there. Deletion is recursive.
                if (Directory.Exists(tempFolder))
                {
                    Directory.Delete(tempFolder, true);
                }
            }
        }

        private static List<SearchCustomization> GetB1SearchCustomizationsConfigurations(String tempFolder)
        {
            var searchCustomizationDirectory =
                Path.Combine(tempFolder, B1SearchCustomizationSubFolder);
            if (!Directory.Exists(searchCustomizationDirectory))
            {
                return new List<SearchCustomization>();
            }

            return B1Search.Control.ImportExportController.GetConfigurationsFromFolder(searchCustomizationDirectory);
        }

        /// <summary>
        /// Serializes the package information to path, overwriting any existing file. The writer is
        /// closed in finally even when serialization throws, and the exception still propagates.
        /// LoadContentInformationFromXml reads the same format back.
        /// </summary>
        public static void SaveContentInformationToXml(String path,
            ConfigurationPackageInformation configurationPackageInformation)
        {
            TextWriter textWriter = null;
            try
            {
                var serializer = new XmlSerializer(typeof(ConfigurationPackageInformation));
                textWriter = new StreamWriter(path);
                serializer.Serialize(textWriter, configurationPackageInformation);
            }
            finally
            {
                if (textWriter != null)
                {
                    textWriter.Close();
                }
            }
        }

        private static ConfigurationPackageInformation LoadContentInformationFromXml(String tempFolder)
        {
            var configurationPackageInformation = new ConfigurationPackageInformation("Unknown", String.Empty,
                                                                                      String.Empty, String.Empty, "0.0.0.0");
            var pathInfoFile = Path.Combine(tempFolder,
                                            InfomationXmlFileName);
            if (File.Exists(pathInfoFile))
            {
                FileStream fileStream = null;
                try
                {
                    var xmlSerializer = new XmlSerializer(typeof(ConfigurationPackageInformation));
                    fileStream = new FileStream(pathInfoFile, FileMode.Open);
                    // DTD processing is prohibited and no resolver is set, so DTDs are rejected
                    // and no external resources are fetched while reading.
                    var xmlReader = XmlReader.Create(fileStream,
                        new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
                    return
                         configurationPackageInformation =
                        (ConfigurationPackageInformation)xmlSerializer.Deserialize(xmlReader);
                }
                catch (Exception e)
                {
                    SBO.UI.Notification.StatusbarError("Could not deserialize the package xml, corrupt package xml: {0}", e.ToString());
                    // Returns null, not the default object, so the package's information can be
                    // null after this path.
                    return null;
                }
                finally
                {
                    // Runs after both the return and the catch, so the stream is closed in every
                    // case.
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
            }

            return configurationPackageInformation;
        }
    }
}
