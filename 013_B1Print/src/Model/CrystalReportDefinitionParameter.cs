namespace B1Print.Model
{
    /// <summary>
    /// One parameter row of a report definition (@BOY_85_REP_DEF_L): the report's parameter name
    /// and the value or keyword it is given.
    /// </summary>
    public class CrystalReportDefinitionParameter
    {
        public CrystalReportDefinitionParameter(string code, string parameterName, string parameterValue, string parameterRemarks)
        {
            Code = code;
            ParameterName = parameterName;
            ParameterValue = parameterValue;
            ParameterRemarks = parameterRemarks;
        }

        public string Code { get; set; }
        public string ParameterName { get; set; }
        public string ParameterValue { get; set; }
        public string ParameterRemarks { get; set; }
    }
}
