/*
 * Builds every report configuration in one pass and keeps it in a static field until refreshed.
 * Lines are read first and grouped by configuration code, each with its report definition and the
 * action of every button. Headers are read after that and paired with their groups. Each button's
 * action is loaded once per build, however many lines or buttons use it. The query functions all
 * go through the cached collection.
 */
using System.Collections.Generic;
using System.Linq;
using B1Print.Model;
using SBO;
using SBO.DI;

namespace B1Print.Control
{
    /// <summary>
    /// The report configurations (@BOY_85_REP_CONF with its lines): per form type, the report
    /// definitions and the action of each button. Read once and cached; the cache is refreshed
    /// when definitions or configurations change.
    /// </summary>
    public static class ReportConfigurationController
    {
        /// <summary>
        /// The order matters: index i is matched to the button properties by position when a line
        /// is built.
        /// </summary>
        private static readonly string[] ButtonFields = { "U_BOY_PRINT", "U_BOY_PREVIEW", "U_BOY_EMAIL", "U_BOY_PDF", "U_BOY_WORD", "U_BOY_EXCEL", "U_BOY_SMS", "U_BOY_FAX" };

        /// <summary>
        /// Null means nothing has been loaded yet, or the cache was dropped.
        /// </summary>
        private static ReportConfigurationCollection _configurations;

        public static ReportConfigurationCollection GetConfigurations()
        {
            if (_configurations == null)
            {
                Dictionary<string, CrystalReportDefinition> definitions = CrystalReportDefinitionController.GetCrystalReportDefinitions();
                // Action code to loaded action, for this build only.
                var actions = new Dictionary<string, ReportAction>();
                var lines = new Dictionary<string, List<ReportConfigurationLine>>();
                // The ordering keeps each configuration's lines in their LineId order within their
                // group.
                var rs = new B1RecordsetCommand("SELECT * FROM \"@" + Tables.ReportConfiguration.Lines + "\" ORDER BY \"Code\", \"LineId\"", QueryParsingOptions.NoConversion).Execute();
                while (!rs.EoF)
                {
                    string code = rs.GetValueAsString("Code");
                    CrystalReportDefinition definition;
                    // A line whose definition code is unknown keeps a null definition.
                    definitions.TryGetValue(rs.GetValueAsString("U_BOY_REPDEF"), out definition);
                    var buttonActions = new ReportAction[ButtonFields.Length];
                    for (int i = 0; i < ButtonFields.Length; i++)
                    {
                        buttonActions[i] = GetAction(rs.GetValueAsString(ButtonFields[i]), actions);
                    }

                    if (!lines.ContainsKey(code))
                        lines.Add(code, new List<ReportConfigurationLine>());
                    lines[code].Add(new ReportConfigurationLine
                    {
                        CrystalReportDefinition = definition,
                        PrintAction = buttonActions[0],
                        PreviewAction = buttonActions[1],
                        EmailAction = buttonActions[2],
                        PdfAction = buttonActions[3],
                        WordAction = buttonActions[4],
                        ExcelAction = buttonActions[5],
                        SmsAction = buttonActions[6],
                        FaxAction = buttonActions[7]
                    });
                    rs.MoveNext();
                }

                var configurations = new ReportConfigurationCollection();
                rs = new B1RecordsetCommand("SELECT \"Code\", \"DocEntry\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_DEFAULT\" FROM \"@" + Tables.ReportConfiguration.Uid + "\" ORDER BY \"Code\"", QueryParsingOptions.NoConversion).Execute();
                while (!rs.EoF)
                {
                    string code = rs.GetValueAsString("Code");
                    string formType = rs.GetValueAsString("U_BOY_TYPE");
                    List<ReportConfigurationLine> configurationLines;
                    // A configuration with no lines gets a null line list.
                    lines.TryGetValue(code, out configurationLines);
                    configurations.Add(new ReportConfiguration(code, rs.GetValueAsInteger("DocEntry"), rs.GetValueAsString("Name"), new ReportConfigurationType(formType, IsCustom(formType), formType),
                        rs.GetValueAsString("U_BOY_DEFAULT") == "Y", configurationLines));
                    rs.MoveNext();
                }

                // Set only once all is read, so a query or action that throws leaves the cache
                // empty and the next call tries again.
                _configurations = configurations;
            }

            return _configurations;
        }

        /// <summary>
        /// A configuration of a form type that is neither the client's (numeric) nor the account
        /// balance's is one of custom printing.
        /// </summary>
        private static bool IsCustom(string formType)
        {
            // A numeric form type such as "139" is the client's and so not custom.
            return !long.TryParse(formType, out _) && !ExternalFormPrintingController.IsFormTypeAccountBalancePrinting(formType) &&
                !ExternalFormPrintingController.IsFormTypeAccountBalancePreviewPrinting(formType);
        }

        private static ReportAction GetAction(string code, Dictionary<string, ReportAction> actions)
        {
            if (string.IsNullOrEmpty(code))
                return null;
            // An unknown action code throws from the action reader and stops the whole load.
            if (!actions.ContainsKey(code))
                actions.Add(code, ReportActionController.GetReportAction(code));
            return actions[code];
        }

        /// <summary>
        /// Whether a form type has a configuration.
        /// </summary>
        public static bool HasConfigurations(string formType)
        {
            // Both checks load the configurations first if they are not cached.
            return GetConfigurations().GetConfigurationsFromFormType(formType).Count > 0;
        }

        /// <summary>
        /// Whether a configuration of a form type has a line that reacts to the button.
        /// </summary>
        public static bool HasConfigurations(string formType, ReportEvent reportEvent)
        {
            return GetConfigurations().GetConfigurationsFromFormType(formType).Any(x => x.Lines.Any(line => line.ShouldReactOnEvent(reportEvent)));
        }

        public static void RefreshCachedConfigurations()
        {
            // The next read rebuilds everything from the tables.
            _configurations = null;
        }
    }
}
