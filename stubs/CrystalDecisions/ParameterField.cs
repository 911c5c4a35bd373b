// Stand-in for the report engine's parameter (CrystalDecisions.Shared.ParameterField): one line of
// a report file, "name;kind[;subreport]".
namespace CrystalDecisions.Shared
{
    /// <summary>
    /// One parameter of a report.
    /// </summary>
    public class ParameterField
    {
        internal ParameterField(string name, ParameterValueKind parameterValueType, string reportName)
        {
            Name = name;
            ParameterValueType = parameterValueType;
            ReportName = reportName;
        }

        /// <summary>
        /// The parameter's name, as the report refers to it.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The kind of value the parameter takes.
        /// </summary>
        public ParameterValueKind ParameterValueType { get; private set; }

        /// <summary>
        /// The subreport the parameter belongs to; empty for a parameter of the main report.
        /// </summary>
        public string ReportName { get; private set; }
    }
}
