using System.Collections.Generic;
using CrystalDecisions.CrystalReports.Engine;
using Elderix.Crystal.Model;

namespace Elderix.Crystal.Control
{
    /// <summary>
    /// Loads reports and gives them their parameter values.
    /// </summary>
    public static class CrystalReportController
    {
        /// <summary>
        /// Loads a report file and logs it on: to the given server and database, or (with none
        /// given) to the report's own connection with the given user. The parameters are set.
        /// </summary>
        public static ReportDocument GetReportDocument(string reportFile, string server, string database, string username, string password, bool useIntegratedSecurity,
            bool htmlSupport, bool changeTypeName, Dictionary<string, object> parameters, DatabaseSource databaseSource)
        {
            var reportDocument = new ReportDocument();
            reportDocument.Load(reportFile);
            if (!useIntegratedSecurity || server != null)
            {
                reportDocument.SetDatabaseLogon(useIntegratedSecurity ? string.Empty : username, useIntegratedSecurity ? string.Empty : password, server ?? string.Empty, database ?? string.Empty);
            }

            SetParameters(reportDocument, parameters);
            return reportDocument;
        }

        /// <summary>
        /// Gives each parameter of the main report that has a value in the dictionary that value.
        /// </summary>
        public static void SetParameters(ReportDocument reportDocument, Dictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                return;
            }

            for (int i = 0; i < reportDocument.ParameterFields.Count; i++)
            {
                var field = reportDocument.ParameterFields[i];
                object value;
                if (field.ReportName.Length == 0 && parameters.TryGetValue(field.Name, out value))
                {
                    reportDocument.SetParameterValue(field.Name, value);
                }
            }
        }
    }
}
