using System.Collections.Generic;
using B1Print.Model;
using SBO.Businesslogic;

namespace B1Print.Control.DI
{
    /// <summary>
    /// The values of a report's parameters for a run without a form: each parameter's value of
    /// the definition with its keywords filled from the printed record (a "SQL:" value is the
    /// query's value).
    /// </summary>
    public static class DiCrystalReportParameterMapper
    {
        public static Dictionary<string, object> MapParameters(string eventFormType, List<CrystalReportDefinitionParameter> parameters,
            ExternalFormPrintingData externalFormPrintingData, EventParameters eventParameters)
        {
            var result = new Dictionary<string, object>();
            foreach (CrystalReportDefinitionParameter parameter in parameters)
            {
                if (string.IsNullOrEmpty(parameter.ParameterValue) || result.ContainsKey(parameter.ParameterName))
                {
                    continue;
                }

                string value = DiKeywordMapper.ReplaceKeywords(eventFormType, parameter.ParameterValue, externalFormPrintingData, ExecutionSource.External);
                result.Add(parameter.ParameterName, B1DynamicSyntax.HandleSpecialSqlReplacement(value));
            }

            return result;
        }
    }
}
