using System;
using System.Collections.Generic;
using System.IO;
using B1Print.Model;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;

namespace B1Print.Control
{
    /// <summary>
    /// Helpers shared by the report runs with and without a window.
    /// </summary>
    public static class ReportExecutionControllerHelper
    {
        /// <summary>
        /// The action a configuration line runs for a button (null: none).
        /// </summary>
        public static ReportAction GetActionToPerform(ReportEvent reportEvent, ReportConfigurationLine configurationLine)
        {
            return configurationLine.GetAction(reportEvent);
        }

        /// <summary>
        /// A report path stored relative to the shared folder of the base configuration is made
        /// absolute; an absolute path or an empty one is returned as it is.
        /// </summary>
        public static string ReplaceSharedFolder(string path)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path))
                return path;

            string sharedFolder = BaseConfigurationController.GetBaseConfiguration().SharedFolder;
            return string.IsNullOrEmpty(sharedFolder) ? path : Path.Combine(sharedFolder, path);
        }
    
        /// <summary>
        /// The report of a configuration line for a run without a window: in a batch the report
        /// already loaded for the line's definition is reused (with the new parameters); else it
        /// is loaded with the company's database credentials as the definition's data source says.
        /// A report that cannot be loaded throws.
        /// </summary>
        public static Report GetReportToUse(ExecutionSource executionSource, ReportConfigurationLine configurationLine,
            Dictionary<string, object> parameters, Dictionary<string, Report> cachedReports)
        {
            Report cached;
            if (cachedReports != null && cachedReports.TryGetValue(configurationLine.CrystalReportDefinition.Code, out cached))
            {
                return cached;
            }

            var databaseInformation = DatabaseInformationController.GetDatabaseInformation();
            string server = null;
            string database = null;
            bool useIntegratedSecurity = false;
            bool changeTypeName = false;
            bool htmlSupport = false;
            switch (configurationLine.CrystalReportDefinition.ReportDataSource)
            {
                case ReportDatasource.ThisDatabaseCompatibleConnection:
                    htmlSupport = true;
                    goto case ReportDatasource.ThisDatabase;
                case ReportDatasource.ThisDatabase:
                    server = databaseInformation.Server;
                    database = databaseInformation.Database;
                    useIntegratedSecurity = databaseInformation.UseIntegratedSecurity;
                    changeTypeName = true;
                    break;
                case ReportDatasource.AsInReport:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var databaseSource = Addon.IsHanaConnection ? Elderix.Crystal.Model.DatabaseSource.Hana : Elderix.Crystal.Model.DatabaseSource.Sql;
            var reportDocument = Elderix.Crystal.Control.CrystalReportController.GetReportDocument(
                ReplaceSharedFolder(configurationLine.CrystalReportDefinition.CrystalReportFilePath), server, database,
                databaseInformation.DatabaseUsername, databaseInformation.DatabasePassword, useIntegratedSecurity,
                htmlSupport, changeTypeName, parameters, databaseSource);
            return new Report(reportDocument, true);
        }

        /// <summary>
        /// Closes the reports a batch kept for reuse and empties the cache.
        /// </summary>
        public static void EmptyReportCache(Dictionary<string, Report> cachedReports)
        {
            foreach (Report report in cachedReports.Values)
            {
                if (report.ReportDocument != null)
                {
                    report.ReportDocument.Close();
                    report.ReportDocument.Dispose();
                }
            }

            cachedReports.Clear();
        }
    }
}
