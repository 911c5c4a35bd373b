using System.Collections.Generic;
using System.Linq;

namespace B1Print.Model
{
    /// <summary>
    /// Report configurations, in the order of their codes.
    /// </summary>
    public class ReportConfigurationCollection : List<ReportConfiguration>
    {
        public ReportConfigurationCollection()
        {
        }

        public ReportConfigurationCollection(IEnumerable<ReportConfiguration> configurations) : base(configurations)
        {
        }

        public ReportConfigurationCollection GetConfigurationsFromFormType(string formType)
        {
            return new ReportConfigurationCollection(this.Where(x => x.Type.Code == formType));
        }

        /// <summary>
        /// The configuration of the form type marked as default, or null.
        /// </summary>
        public ReportConfiguration GetDefault(string formType)
        {
            return this.FirstOrDefault(x => x.Type.Code == formType && x.IsDefault);
        }

        public ReportConfiguration GetFirst(string formType)
        {
            return this.FirstOrDefault(x => x.Type.Code == formType);
        }
    }
}
