using System.Collections.Generic;
using B1Print.Model;
using SBO.Businesslogic;
using SBO.UI;

namespace B1Print.Control.UI
{
    /// <summary>
    /// The values of a report's parameters from a form: each parameter's value of the definition
    /// with its keywords filled (a "SQL:" value is the query's value).
    /// </summary>
    public static class UiCrystalReportParameterMapper
    {
        public static Dictionary<string, object> MapParameters(B1Form eventForm, List<CrystalReportDefinitionParameter> parameters, EventParameters eventParameters)
        {
            var result = new Dictionary<string, object>();
            foreach (CrystalReportDefinitionParameter parameter in parameters)
            {
                if (string.IsNullOrEmpty(parameter.ParameterValue) || result.ContainsKey(parameter.ParameterName))
                {
                    continue;
                }

                string value = UiKeywordMapper.ReplaceKeywords(eventForm, parameter.ParameterValue, eventParameters.FormDataObjectKey, null, eventParameters);
                result.Add(parameter.ParameterName, B1DynamicSyntax.HandleSpecialSqlReplacement(value));
            }

            return result;
        }
    }
}
