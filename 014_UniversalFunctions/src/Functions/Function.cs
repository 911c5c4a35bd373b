/*
 * Reads the universal function named by the caller's code and runs it by its stored type number,
 * one type per case. Every type except the SQL report is handled by a partial method whose body
 * lives in another piece of this class. A partial method with no body is dropped by the compiler,
 * so its call does nothing. The SQL report fills its keywords here, then opens either a form
 * asking for variables or the report form itself.
 */
using System;
using System.Text.RegularExpressions;
using SBO.Businesslogic;
using SBO.UI;
using UniversalFunctions.Control;
using UniversalFunctions.Functions.SqlReport.View;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;

namespace UniversalFunctions
{
    /// <summary>
    /// Runs a universal function by its type.
    /// </summary>
    public partial class Function
    {
        /// <summary>
        /// Runs the function named in the arguments on their form.
        /// </summary>
        public void Activate(IFunctionActivationArguments arguments)
        {
            // Null means no function with this code is stored; the user gets a status bar error
            // and nothing runs.
            Configuration configuration = ConfigurationController.GetConfiguration(arguments.Code);
            if (configuration == null)
            {
                Notification.StatusbarError(string.Format(Translation.UniversalFunctionDoesNotExist, arguments.Code));
                return;
            }

            // Type 6 and any number not listed below reach the default case and throw instead of
            // running.
            switch (Convert.ToInt32(configuration.Function))
            {
                case 1:
                    ActivateMustHaveValue(arguments, configuration);
                    break;
                case 2:
                    ActivateMessage(arguments, configuration);
                    break;
                case 3:
                    ActivateSqlReport(arguments, configuration);
                    break;
                case 4:
                    ActivateContentCreator(arguments, configuration);
                    break;
                case 5:
                    ActivateExternalLauncher(arguments, configuration);
                    break;
                case 7:
                    ActivateCrystalReport(arguments, configuration);
                    break;
                case 8:
                    ActivateDynamicCode(arguments, configuration);
                    break;
                case 9:
                    ActivateLineLoop(arguments, configuration);
                    break;
                case 10:
                    ActivateFileExporter(arguments, configuration);
                    break;
                case 11:
                    ActivateFileImporter(arguments, configuration);
                    break;
                default:
                    throw new NotSupportedException(string.Format("Universal function {0} is of type {1}, which cannot be run", configuration.Code, configuration.Function));
            }
        }

        // Each type's runtime is in its own piece of this class (Function.<Type>.cs).
        partial void ActivateMustHaveValue(IFunctionActivationArguments arguments, Configuration configuration);
        partial void ActivateMessage(IFunctionActivationArguments arguments, Configuration configuration);
        partial void ActivateContentCreator(IFunctionActivationArguments arguments, Configuration configuration);
        partial void ActivateExternalLauncher(IFunctionActivationArguments arguments, Configuration configuration);
        partial void ActivateCrystalReport(IFunctionActivationArguments arguments, Configuration configuration);
        partial void ActivateDynamicCode(IFunctionActivationArguments arguments, Configuration configuration);
        partial void ActivateLineLoop(IFunctionActivationArguments arguments, Configuration configuration);
        partial void ActivateFileExporter(IFunctionActivationArguments arguments, Configuration configuration);
        partial void ActivateFileImporter(IFunctionActivationArguments arguments, Configuration configuration);

        /// <summary>
        /// Shows the report: the keywords of its SQL are filled from the session and the form;
        /// a report with [%n] variables first asks for them.
        /// </summary>
        private static void ActivateSqlReport(IFunctionActivationArguments arguments, Configuration configuration)
        {
            ConfigurationSqlReport sqlReport = configuration.SqlReport;
            // A suffix "X" becomes "_X"; an empty suffix stays empty, so the report's form type is
            // left as it is.
            string formTypeSuffix = string.IsNullOrEmpty(sqlReport.FormTypeSuffix) ? string.Empty : "_" + sqlReport.FormTypeSuffix;
            // Session keywords are replaced before form keywords. Row 0 is passed because a report
            // reads no matrix row from the event.
            string sql = Module.ReplaceSpecialKeywords(sqlReport.Sql, true);
            sql = DynamicItemData.ReplaceDynamicKeywordsWithData(0, arguments.CurrentForm, sql, string.Empty);

            // Matches [%] with any digits, such as [%1] or [%12], in the SQL after both
            // replacements. Example: "WHERE CardCode = '[%1]'" matches, so the variables form
            // opens first and asks for the value.
            if (Regex.IsMatch(sql, @"\[%[0-9]*\]"))
            {
                SqlReportVarsForm.OpenForm(arguments, sql, sqlReport.FormTitle, sqlReport.SqlVariables, formTypeSuffix);
            }
            else
            {
                // With no current form, an empty parent UID is passed, so the report opens without
                // a parent.
                string parentFormUid = arguments.CurrentForm == null ? string.Empty : arguments.CurrentForm.UniqueID;
                SqlReportForm.OpenForm(sql, sqlReport.FormTitle, parentFormUid, configuration.Code, formTypeSuffix, false, sqlReport);
            }
        }
    }
}
