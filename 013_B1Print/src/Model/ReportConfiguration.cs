using System.Collections.Generic;

namespace B1Print.Model
{
    /// <summary>
    /// A report configuration (@BOY_85_REP_CONF): for one form type, the report definitions to run
    /// with the action each button runs.
    /// </summary>
    public class ReportConfiguration
    {
        public ReportConfiguration(string code, int docEntry, string name, ReportConfigurationType type, bool isDefault, List<ReportConfigurationLine> lines)
        {
            Code = code;
            DocEntry = docEntry;
            Name = name;
            Type = type;
            IsDefault = isDefault;
            Lines = lines ?? new List<ReportConfigurationLine>();
        }

        public string Code { get; private set; }
        public int DocEntry { get; private set; }

        /// <summary>
        /// The configuration as an entry of the collection by its key (the DocEntry), as the mass
        /// delivery previews look it up.
        /// </summary>
        public int Key { get { return DocEntry; } }
        public ReportConfiguration Value { get { return this; } }
        public string Name { get; private set; }
        public ReportConfigurationType Type { get; private set; }
        public bool IsDefault { get; private set; }
        public List<ReportConfigurationLine> Lines { get; private set; }
    }
}
