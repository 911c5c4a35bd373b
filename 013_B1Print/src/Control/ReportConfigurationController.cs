using System.Collections.Generic;
using SBO;
using SBO.DI;

namespace B1Print.Control
{
    /// <summary>
    /// The report configurations (@BOY_85_REP_CONF): which form types have reports. Read once and
    /// cached; the cache is refreshed when definitions or configurations change.
    /// </summary>
    public static class ReportConfigurationController
    {
        private static Dictionary<string, string> _configurations;

        /// <summary>
        /// The configurations' form types by configuration code.
        /// </summary>
        public static Dictionary<string, string> GetConfigurations()
        {
            if (_configurations == null)
            {
                var configurations = new Dictionary<string, string>();
                var rs = new B1RecordsetCommand("SELECT \"Code\", \"U_BOY_TYPE\" FROM \"@" + Tables.ReportConfiguration.Uid + "\"", QueryParsingOptions.NoConversion).Execute();
                while (!rs.EoF)
                {
                    configurations.Add(rs.GetValueAsString("Code"), rs.GetValueAsString("U_BOY_TYPE"));
                    rs.MoveNext();
                }

                _configurations = configurations;
            }

            return _configurations;
        }

        public static void RefreshCachedConfigurations()
        {
            _configurations = null;
        }
    }
}
