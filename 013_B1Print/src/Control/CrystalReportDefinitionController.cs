/*
 * GetCrystalReportDefinitions reads every parameter line first, grouped by code in LineId order,
 * and then joins the lists to the header rows by code. Exist and IsAllowedToDelete each run a
 * single count query on the code. AddReportDefinitionToUdo writes a header and all its lines
 * through one Add call on the definition object.
 */
using System.Collections.Generic;
using B1Print.Model;
using SBO.DataAccess;
using SBO.DI;

namespace B1Print.Control
{
    /// <summary>
    /// Reads and stores the report definitions (@BOY_85_REP_DEF with its parameter lines).
    /// </summary>
    public static class CrystalReportDefinitionController
    {
        /// <summary>
        /// Every definition with its parameters, by code.
        /// </summary>
        public static Dictionary<string, CrystalReportDefinition> GetCrystalReportDefinitions()
        {
            // Collects the parameter lists by definition code before the headers are read, so each
            // header can take its list in one lookup.
            var parameters = new Dictionary<string, List<CrystalReportDefinitionParameter>>();
            // Sorting by Code and then LineId keeps each list in the order its lines were entered.
            var lines = new B1RecordsetCommand("SELECT \"Code\", \"U_BOY_PNAME\", \"U_BOY_PVALUE\", \"U_BOY_REMARKS\" FROM \"@" + Tables.ReportDefinition.Lines + "\" ORDER BY \"Code\", \"LineId\"", SBO.QueryParsingOptions.NoConversion).Execute();
            while (!lines.EoF)
            {
                string code = lines.GetValueAsString("Code");
                // The first line seen for a code opens that code's list.
                if (!parameters.ContainsKey(code))
                    parameters.Add(code, new List<CrystalReportDefinitionParameter>());
                parameters[code].Add(new CrystalReportDefinitionParameter(code, lines.GetValueAsString("U_BOY_PNAME"), lines.GetValueAsString("U_BOY_PVALUE"), lines.GetValueAsString("U_BOY_REMARKS")));
                lines.MoveNext();
            }

            var definitions = new Dictionary<string, CrystalReportDefinition>();
            var headers = new B1RecordsetCommand("SELECT \"Code\", \"Name\", \"U_BOY_REMARKS\", \"U_BOY_FILE\", \"U_BOY_SOURCE\" FROM \"@" + Tables.ReportDefinition.Uid + "\" ORDER BY \"Code\"", SBO.QueryParsingOptions.NoConversion).Execute();
            while (!headers.EoF)
            {
                string code = headers.GetValueAsString("Code");
                List<CrystalReportDefinitionParameter> definitionParameters;
                // A header with no parameter lines leaves definitionParameters null, and that null
                // is what the definition receives.
                parameters.TryGetValue(code, out definitionParameters);
                definitions.Add(code, new CrystalReportDefinition(code, headers.GetValueAsString("Name"), headers.GetValueAsString("U_BOY_REMARKS"),
                    headers.GetValueAsString("U_BOY_FILE"), (ReportDatasource)headers.GetValueAsInteger("U_BOY_SOURCE"), definitionParameters));
                headers.MoveNext();
            }

            // Lines whose code has no header row never reach the result.
            return definitions;
        }

        public static bool Exist(string code)
        {
            var cmd = new B1RecordsetCommand("SELECT COUNT(*) FROM \"@" + Tables.ReportDefinition.Uid + "\" WHERE \"Code\" = @Code", SBO.QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Code", code);
            // Any matching row, even one, counts as existing.
            return cmd.ExecuteAndGetIntegerValue() > 0;
        }

        /// <summary>
        /// A definition may be removed only while no report configuration line uses it.
        /// </summary>
        public static bool IsAllowedToDelete(string code)
        {
            var cmd = new B1RecordsetCommand("SELECT COUNT(*) FROM \"@" + Tables.ReportConfiguration.Lines + "\" WHERE \"U_BOY_REPDEF\" = @Code", SBO.QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Code", code);
            // Counts the configuration lines whose U_BOY_REPDEF holds this code; a single use is
            // enough to forbid deletion.
            return cmd.ExecuteAndGetIntegerValue() == 0;
        }

        /// <summary>
        /// Adds the definition with its parameters through the definition object.
        /// </summary>
        public static void AddReportDefinitionToUdo(CrystalReportDefinition definition)
        {
            var udo = new B1UserObjectMasterData(Tables.ReportDefinition.ObjectUid);
            udo["Code"].Value = definition.Code;
            udo["Name"].Value = definition.Name;
            udo["U_BOY_REMARKS"].Value = definition.Remarks;
            udo["U_BOY_FILE"].Value = definition.CrystalReportFilePath;
            udo["U_BOY_SOURCE"].Value = (int)definition.ReportDataSource;
            // The lines go into the object's child table, the same table
            // GetCrystalReportDefinitions reads them from.
            B1UserObjectChild child = udo.Childs[Tables.ReportDefinition.Lines];
            foreach (CrystalReportDefinitionParameter parameter in definition.Parameters)
            {
                // A new line is added for each parameter, so the stored order follows the list
                // order.
                B1UserObjectLine line = child.Lines.Add();
                line["U_BOY_PNAME"].Value = parameter.ParameterName;
                line["U_BOY_PVALUE"].Value = parameter.ParameterValue;
                line["U_BOY_REMARKS"].Value = parameter.ParameterRemarks;
            }

            // Header and lines are sent together in this one call, after every value has been set.
            udo.Add();
        }
    }
}
