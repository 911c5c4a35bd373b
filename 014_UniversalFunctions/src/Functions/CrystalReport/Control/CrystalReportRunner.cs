using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.Model;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.FormItems;
using UniversalFunctions.Functions.CrystalReport.Model;
using UniversalFunctions.Model;

namespace UniversalFunctions.Functions.CrystalReport.Control
{
    /// <summary>
    /// Runs a Crystal report function: loads the report, gives its parameters their values from
    /// the form and saves, prints and shows it as set.
    /// </summary>
    public static class CrystalReportRunner
    {
        /// <summary>
        /// Runs the report on the arguments' form, for the row of their event. Errors of the report
        /// engine are thrown.
        /// </summary>
        public static void Run(IFunctionActivationArguments arguments, ConfigurationCrystalReport settings)
        {
            B1Form form = arguments.CurrentForm;
            int row = arguments.CommonEvent.Row;

            var report = new ReportDocument();
            report.Load(settings.File);
            if (settings.DataSource == "COMPANY")
            {
                DatabaseInformation database = DatabaseInformationController.GetDatabaseInformation();
                report.SetDatabaseLogon(database.DatabaseUsername, database.DatabasePassword, database.Server, database.Database);
            }

            SetParameters(report, settings.Parameters, form, row);

            if (settings.Save)
            {
                string file = FunctionKeywords.ReplaceInValue(settings.SaveFile, form, row);
                report.ExportToDisk(GetExportFormat(settings.SaveFormat), file);
                if (settings.OpenSavedFile)
                    ExternalLauncher.Run(file);
            }

            if (settings.Print)
            {
                report.PrintOptions.PrinterName = settings.Printer;
                int copies = string.IsNullOrEmpty(settings.NumberOfCopies) ? 1 : Convert.ToInt32(settings.NumberOfCopies, CultureInfo.InvariantCulture);
                report.PrintToPrinter(copies, false, 0, 0);
            }

            if (settings.Show)
            {
                Show(report, settings, form);
            }
        }

        /// <summary>
        /// Gives each parameter of the main report that has a line its value, with the keywords
        /// filled and converted to the parameter's kind; subreport parameters are left to the
        /// report.
        /// </summary>
        private static void SetParameters(ReportDocument report, List<ConfigurationCrystalReportParameter> lines, B1Form form, int row)
        {
            for (int p = 0; p < report.ParameterFields.Count; p++)
            {
                ParameterField parameter = report.ParameterFields[p];
                ConfigurationCrystalReportParameter line = lines.FirstOrDefault(l => l.Name == parameter.Name);
                if (!string.IsNullOrEmpty(parameter.ReportName) || line == null)
                {
                    continue;
                }

                string value = FunctionKeywords.ReplaceInValue(line.Value, form, row);
                report.SetParameterValue(parameter.Name, GetParameterValue(parameter.ParameterValueType, value));
            }
        }

        private static object GetParameterValue(ParameterValueKind kind, string value)
        {
            switch (kind)
            {
                case ParameterValueKind.NumberParameter:
                case ParameterValueKind.CurrencyParameter:
                    return B1ValueText.ToDecimal(value);
                case ParameterValueKind.BooleanParameter:
                    return B1ValueText.ToBoolean(value);
                case ParameterValueKind.DateParameter:
                case ParameterValueKind.DateTimeParameter:
                case ParameterValueKind.TimeParameter:
                    return B1ValueText.ToDateTime(value);
                default:
                    return value;
            }
        }

        private static ExportFormatType GetExportFormat(CrystalReportSaveFormat saveFormat)
        {
            switch (saveFormat)
            {
                case CrystalReportSaveFormat.Excel:
                    return ExportFormatType.Excel;
                case CrystalReportSaveFormat.Word:
                    return ExportFormatType.WordForWindows;
                case CrystalReportSaveFormat.Rtf:
                    return ExportFormatType.RichText;
                default:
                    return ExportFormatType.PortableDocFormat;
            }
        }

        /// <summary>
        /// Shows the report: as a PDF file opened with its program, or else in part 013's report
        /// viewer form.
        /// </summary>
        private static void Show(ReportDocument report, ConfigurationCrystalReport settings, B1Form form)
        {
            if (settings.Viewer == "PDF")
            {
                string file = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(settings.File) + ".pdf");
                report.ExportToDisk(ExportFormatType.PortableDocFormat, file);
                ExternalLauncher.Run(file);
                return;
            }

            B1Print.View.CrystalViewerInternal.OpenForm(report, form.UniqueID, null);
        }
    }
}
