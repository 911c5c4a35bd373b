/*
 * Fills the database with default report setup for a chosen set of configuration types in the
 * startup wizard. AddDefaultData makes sure the shared report folder exists and uses reflection to
 * find the concrete wizard definition classes in this assembly. For each requested type it creates
 * the Crystal report definition, then its email, save, show and print actions, and finally the
 * report configuration. Report definitions and actions are added only when their code is not
 * already stored, and the static definition cache is refreshed after each insert. A type, report
 * or action code with no matching wizard definition throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using B1Print.LRF;
using B1Print.Model;
using B1Print.Model.Wizard;
using B1Print.Model.Wizard.Interface;
using Elderix.Utilities;
using SBO.AddonLogic;

namespace B1Print.Control
{
    public static class StartupWizardController
    {
        /// <summary>
        /// Crystal report definitions already stored, keyed by code. It is loaded at the start of
        /// AddDefaultData and reloaded after each insert, so CreateReportDefinition depends on
        /// AddDefaultData having filled it first.
        /// </summary>
        private static Dictionary<string, CrystalReportDefinition> _crystalReportDefinitionsInDatabase;

        /// <summary>
        /// Each code in types is processed in order, and an exception stops the loop. No undo is
        /// done here for records already added for earlier types.
        /// </summary>
        public static void AddDefaultData(IEnumerable<string> types, string sharedFolder, ReportActionType defaultAddAction)
        {
            CreateSharedFolder(sharedFolder);

            List<ICrystalReportDefinition> crystalReportDefinitions = new List<ICrystalReportDefinition>();
            List<IReportActions> reportActions = new List<IReportActions>();
            List<IReportConfiguration> reportConfigurations = new List<IReportConfiguration>();
            // The three lists are filled once by LoadWizardDefinitions and are only read
            // afterwards.
            LoadWizardDefinitions(reportActions, crystalReportDefinitions, reportConfigurations);

            _crystalReportDefinitionsInDatabase = CrystalReportDefinitionController.GetCrystalReportDefinitions();

            // Keyed by type code and used for the configuration's description. Every requested
            // type must be present here too, or the dictionary lookup in
            // CreateDefaultConfiguration throws KeyNotFoundException.
            Dictionary<string, ReportConfigurationType> configurationTypes = CategoryAndTypeController.GetConfigurationTypes(CategoryAndTypeController.GetConfigurationCategories());

            foreach (var type in types)
            {
                // The first definition whose Type list contains the code is used. The list order
                // follows the reflection scan, so if Type lists overlap, which definition wins is
                // not fixed.
                IReportConfiguration reportConfiguration = reportConfigurations.FirstOrDefault(x => x.Type.Any(y => y == type));

                if (reportConfiguration == null)
                {
                    throw new ArgumentException("Unknown type: " + type);
                }

                CreateDefaultConfiguration(type, reportConfiguration, crystalReportDefinitions, reportActions, sharedFolder, defaultAddAction, configurationTypes);
            }
        }

        /// <summary>
        /// The order matters: the report definition and its actions are created before the
        /// configuration that refers to them by code.
        /// </summary>
        private static void CreateDefaultConfiguration(string type, IReportConfiguration reportConfiguration, IEnumerable<ICrystalReportDefinition> crystalReportDefinitions, List<IReportActions> reportActions, string sharedFolder, ReportActionType defaultAddAction, Dictionary<string, ReportConfigurationType> reportConfigurationTypes)
        {
            CreateReportDefinition(reportConfiguration, crystalReportDefinitions, sharedFolder);
            CreateReportActions(reportConfiguration, reportActions);

            string configurationTypeDescription = reportConfigurationTypes[type].Description;

            // For these type codes, the wizard line also gets the chosen default add action in the
            // fifth argument and the email action code again in the last one. Every other type
            // passes null in those two places.
            switch (type)
            {
                case "00000000":
                case "00000001":
                case "00000002":
                case "00000003":
                case "00000004":
                case "00000005":
                case "00000006":
                case "00000007":
                case "00000008":
                case "00000009":
                case "00000010":
                case "00000011":
                case "00000012":
                case "00000013":
                case "00000014":
                case "00000015":
                case "00000016":
                case "00000017":
                case "00000027":
                    string addActionCode = null;
                    // Only the four basic actions map to a code; any other ReportActionType leaves
                    // addActionCode null, e.g. SqlAction gives a line with no add action.
                    switch (defaultAddAction)
                    {
                        case ReportActionType.ShowReport:
                            addActionCode = reportConfiguration.DependsOnReportActionShow;
                            break;
                        case ReportActionType.PrintReport:
                            addActionCode = reportConfiguration.DependsOnReportActionPrint;
                            break;
                        case ReportActionType.SaveReport:
                            addActionCode = reportConfiguration.DependsOnReportActionSave;
                            break;
                        case ReportActionType.EmailReport:
                            addActionCode = reportConfiguration.DependsOnReportActionEmail;
                            break;
                    }

                    List<ReportConfigurationWizardLine> reportLines = new List<ReportConfigurationWizardLine>
                                                                      {
                                                                          new ReportConfigurationWizardLine(
                                                                              reportConfiguration.DependsOnCrystalReportDefinition, 
                                                                              reportConfiguration.DependsOnReportActionPrint, 
                                                                              reportConfiguration.DependsOnReportActionShow, 
                                                                              reportConfiguration.DependsOnReportActionEmail, 
                                                                              addActionCode, 
                                                                              reportConfiguration.DependsOnReportActionSave,
                                                                              null,
                                                                              null,
                                                                              reportConfiguration.DependsOnReportActionEmail)
                                                                      };

                    // Both branches pass the same fixed leading arguments and differ only in the
                    // wizard line they add.
                    ReportConfigurationController.AddReportConfigurationToUdoWizard(-1, true, true, true, configurationTypeDescription, reportConfiguration.Category, type, reportLines);
                    break;

                default:
                    List<ReportConfigurationWizardLine> reportLines2 = new List<ReportConfigurationWizardLine>
                                                                      {
                                                                          new ReportConfigurationWizardLine(
                                                                              reportConfiguration.DependsOnCrystalReportDefinition, 
                                                                              reportConfiguration.DependsOnReportActionPrint, 
                                                                              reportConfiguration.DependsOnReportActionShow, 
                                                                              reportConfiguration.DependsOnReportActionEmail, 
                                                                              null, 
                                                                              reportConfiguration.DependsOnReportActionSave,
                                                                              null,
                                                                              null,
                                                                              null)
                                                                      };

                    ReportConfigurationController.AddReportConfigurationToUdoWizard(-1, true, true, true, configurationTypeDescription, reportConfiguration.Category, type, reportLines2);
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the definition code is already stored. Otherwise the embedded report
        /// named by ReportFileName is handed to MoveEmbeddedController with the shared folder, and
        /// a definition pointing into that folder is added. Its data source is chosen from the
        /// current connection: HANA or SQL Server.
        /// </summary>
        private static void CreateReportDefinition(IReportConfiguration reportConfiguration, IEnumerable<ICrystalReportDefinition> crystalReportDefinitions, string sharedFolder)
        {
            if (_crystalReportDefinitionsInDatabase.Any(x => x.Key == reportConfiguration.DependsOnCrystalReportDefinition) == false)
            {
                ICrystalReportDefinition crystalReportDefinition = crystalReportDefinitions.FirstOrDefault(x => x.Code == reportConfiguration.DependsOnCrystalReportDefinition);

                if (crystalReportDefinition != null)
                {
                    MoveEmbeddedController.MoveEmbeddedReport(sharedFolder, crystalReportDefinition.ReportFileName);

                    // The stored path is sharedFolder, a backslash, then the file name, e.g.
                    // C:\Reports and Invoice.rpt give C:\Reports\Invoice.rpt.
                    CrystalReportDefinitionController.AddReportDefinitionToUdo(
                        new CrystalReportDefinition(
                            crystalReportDefinition.Code,
                            crystalReportDefinition.Name,
                            crystalReportDefinition.Remarks,
                            sharedFolder + @"\" + crystalReportDefinition.ReportFileName,
                            (Addon.IsHanaConnection ? ReportDatasource.HanaDatabase : ReportDatasource.SqlServer2005),
                            crystalReportDefinition.Parameters));

                    // Reloaded so that a later type that depends on the same definition code finds
                    // it and does not add it a second time.
                    _crystalReportDefinitionsInDatabase = CrystalReportDefinitionController.GetCrystalReportDefinitions();
                }
                else
                {
                    // Reached only when the code is neither stored nor among the loaded wizard
                    // definitions.
                    throw new ArgumentException("Unknown crystal report definition: " + reportConfiguration.DependsOnCrystalReportDefinition);
                }
            }
        }

        /// <summary>
        /// Finds each of the four action codes among all loaded IReportActions by the matching
        /// member's Code, and adds each found action unless one with that code exists. It throws
        /// ArgumentException naming the first code not found. The lookups run email, save, show,
        /// print, so actions found before a failure are already stored.
        /// </summary>
        private static void CreateReportActions(IReportConfiguration reportConfiguration, List<IReportActions> reportActions)
        {
            IReportActions reportActionEmail = reportActions.FirstOrDefault(x => x.ReportActionEmail.Code == reportConfiguration.DependsOnReportActionEmail);
            if (reportActionEmail == null)
            {
                throw new ArgumentException("Unknown report action email: " + reportConfiguration.DependsOnReportActionEmail);
            }
            CreateActionIfNotExist(reportActionEmail.ReportActionEmail);

            IReportActions reportActionSave = reportActions.FirstOrDefault(x => x.ReportActionSave.Code == reportConfiguration.DependsOnReportActionSave);
            if (reportActionSave == null)
            {
                throw new ArgumentException("Unknown report action save: " + reportConfiguration.DependsOnReportActionSave);
            }
            CreateActionIfNotExist(reportActionSave.ReportActionSave);

            IReportActions reportActionShow = reportActions.FirstOrDefault(x => x.ReportActionShow.Code == reportConfiguration.DependsOnReportActionShow);
            if (reportActionShow == null)
            {
                throw new ArgumentException("Unknown report action show: " + reportConfiguration.DependsOnReportActionShow);
            }
            CreateActionIfNotExist(reportActionShow.ReportActionShow);

            IReportActions reportActionPrint = reportActions.FirstOrDefault(x => x.ReportActionPrint.Code == reportConfiguration.DependsOnReportActionPrint);
            if (reportActionPrint == null)
            {
                throw new ArgumentException("Unknown report action print: " + reportConfiguration.DependsOnReportActionPrint);
            }
            CreateActionIfNotExist(reportActionPrint.ReportActionPrint);
        }

        /// <summary>
        /// Scans this assembly and creates one instance of each non-abstract type whose direct base
        /// type, or any implemented interface, has the full name of one of the three wizard
        /// interfaces. Because of the continue statements, each type goes only into the first list
        /// it matches. CreateInstance by full name needs a public parameterless constructor.
        /// </summary>
        private static void LoadWizardDefinitions(List<IReportActions> reportActions, List<ICrystalReportDefinition> crystalReportDefinitions, List<IReportConfiguration> reportConfigurations)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            Type crystalReportDefinitionType = typeof(ICrystalReportDefinition);
            Type reportActionType = typeof(IReportActions);
            Type reportConfigurationType = typeof(IReportConfiguration);

            foreach (Type type in assembly.GetTypes())
            {
                // Interfaces also report IsAbstract, so the wizard interfaces themselves are
                // skipped along with abstract classes.
                if (type.IsAbstract)
                    continue;

                // Types are compared by full name. GetInterfaces includes interfaces inherited
                // through base classes, so indirect implementers match as well.
                if ((type.BaseType != null && type.BaseType.FullName == crystalReportDefinitionType.FullName)
                    || type.GetInterfaces().Any(x => x.FullName == crystalReportDefinitionType.FullName))
                {
                    crystalReportDefinitions.Add((ICrystalReportDefinition)assembly.CreateInstance(type.FullName));
                    continue;
                }

                if ((type.BaseType != null && type.BaseType.FullName == reportActionType.FullName)
                    || type.GetInterfaces().Any(x => x.FullName == reportActionType.FullName))
                {
                    reportActions.Add((IReportActions)assembly.CreateInstance(type.FullName));
                    continue;
                }

                if ((type.BaseType != null && type.BaseType.FullName == reportConfigurationType.FullName)
                    || type.GetInterfaces().Any(x => x.FullName == reportConfigurationType.FullName))
                {
                    reportConfigurations.Add((IReportConfiguration)assembly.CreateInstance(type.FullName));
                }
            }
        }

        /// <summary>
        /// Existence is checked by code, so an action shared by several configurations, or met
        /// again on a rerun, is added only once.
        /// </summary>
        private static void CreateActionIfNotExist(ReportAction reportAction)
        {
            if (ReportActionController.Exist(reportAction.Code) == false)
            {
                ReportActionController.AddReportActionToUdo(reportAction);
            }
        }

        /// <summary>
        /// CreateDirectory also creates any missing parent folders; the Exists check skips the call
        /// when the folder is already there.
        /// </summary>
        private static void CreateSharedFolder(string sharedFolder)
        {
            if (Directory.Exists(sharedFolder) == false)
            {
                Directory.CreateDirectory(sharedFolder);
            }
        }
    }
}
