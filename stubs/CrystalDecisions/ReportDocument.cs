// Stand-in for the report engine's report (CrystalDecisions.CrystalReports.Engine.ReportDocument):
// it loads a report file and lists its parameters. A report file here is plain text, one
// parameter a line, "name;kind" or "name;kind;subreport": kind is a ParameterValueKind name (for
// example StringParameter), and the third part, when given, names the subreport the parameter
// belongs to. Blank lines are skipped.
using System;
using System.IO;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// A report loaded from a report file.
    /// </summary>
    public class ReportDocument
    {
        private readonly ParameterFields _parameterFields = new ParameterFields();

        /// <summary>
        /// The parameters of the report and of its subreports, in file order.
        /// </summary>
        public ParameterFields ParameterFields
        {
            get { return _parameterFields; }
        }

        /// <summary>
        /// Reads the report file; a missing file or a line with an unknown kind throws.
        /// </summary>
        public void Load(string filename)
        {
            foreach (var line in File.ReadAllLines(filename))
            {
                if (line.Trim().Length == 0)
                    continue;
                var parts = line.Split(';');
                if (parts.Length < 2)
                    throw new FormatException("Report file line is not \"name;kind\": " + line);
                var kind = (ParameterValueKind)Enum.Parse(typeof(ParameterValueKind), parts[1].Trim());
                var reportName = parts.Length > 2 ? parts[2].Trim() : string.Empty;
                _parameterFields.Add(new ParameterField(parts[0].Trim(), kind, reportName));
            }
        }
    }
}
