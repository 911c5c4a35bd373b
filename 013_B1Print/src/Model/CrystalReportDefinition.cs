/*
 * Holds one report definition, set in the constructor; only Code may be reassigned afterwards.
 */
using System.Collections.Generic;

namespace B1Print.Model
{
    /// <summary>
    /// A report definition (@BOY_85_REP_DEF): the report file, where it reads its data and its
    /// parameters.
    /// </summary>
    public class CrystalReportDefinition
    {
        public CrystalReportDefinition(string code, string name, string remarks, string crystalReportFilePath, ReportDatasource reportDataSource, List<CrystalReportDefinitionParameter> parameters)
        {
            Code = code;
            Name = name;
            Remarks = remarks;
            CrystalReportFilePath = crystalReportFilePath;
            ReportDataSource = reportDataSource;
            // A null list becomes an empty one, so Parameters is not null after construction. A
            // given list is stored as that same instance, so later changes to it show here.
            Parameters = parameters ?? new List<CrystalReportDefinitionParameter>();
        }

        /// <summary>
        /// Public setter, unlike the other properties.
        /// </summary>
        public string Code { get; set; }
        public string Name { get; private set; }
        public string Remarks { get; private set; }
        public string CrystalReportFilePath { get; private set; }
        public ReportDatasource ReportDataSource { get; private set; }
        public List<CrystalReportDefinitionParameter> Parameters { get; private set; }
    }
}
