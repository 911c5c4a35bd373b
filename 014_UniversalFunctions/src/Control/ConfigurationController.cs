using System.Collections.Generic;
using System.Linq;
using SBO.DI;
using Shared.Control;
using UniversalFunctions.Functions.SqlReport.View;
using UniversalFunctions.Model;

namespace UniversalFunctions.Control
{
    /// <summary>
    /// The universal functions of the company, read once and kept until Refresh, by upper-case code.
    /// </summary>
    public static class ConfigurationController
    {
        public const string Udo = "BOY_41_FUNCTIONS";
        public const string CodePrefix = "UF";

        private static Dictionary<string, Configuration> _configurations;

        public static Dictionary<string, Configuration> GetConfigurations()
        {
            if (_configurations == null)
            {
                _configurations = B1Recordset.ObjectGenerator<Configuration>.GetRecords().ToDictionary(c => c.Code.ToUpperInvariant());

                // Every SQL report opens a form of its own type when the function names a suffix,
                // so the report forms know these types from the functions.
                var suffixes = _configurations.Values
                    .Where(c => c.Function == Module.GetPaneLevelAsString(3) && !string.IsNullOrEmpty(c.SqlReport.FormTypeSuffix))
                    .Select(c => "_" + c.SqlReport.FormTypeSuffix).ToList();
                suffixes.Insert(0, string.Empty);
                Module.PossibleSqlReportFormTypes = suffixes.Select(s => SqlReportForm.FormType + s).ToList();
                Module.PossibleSqlReportVarFormTypes = suffixes.Select(s => SqlReportVarsForm.FormType + s).ToList();
            }

            return _configurations;
        }

        /// <summary>
        /// The function with the code (in any letter case), or null.
        /// </summary>
        public static Configuration GetConfiguration(string code)
        {
            Configuration configuration;
            return code != null && GetConfigurations().TryGetValue(code.ToUpperInvariant(), out configuration) ? configuration : null;
        }

        public static string GetNextCode()
        {
            return GetNextCode(null);
        }

        /// <summary>
        /// The next free code; the codes handed out but not saved yet are skipped too.
        /// </summary>
        public static string GetNextCode(List<string> codesInUse)
        {
            return SuggestNewMasterDataUdoController.GetNextCode(Udo, CodePrefix, codesInUse);
        }

        /// <summary>
        /// Reads the functions again, after one was added, changed or removed.
        /// </summary>
        public static void Refresh()
        {
            _configurations = null;
            GetConfigurations();
        }
    }

    /// <summary>
    /// Lookups of single universal functions for the other modules.
    /// </summary>
    public static class UniversalFunctionController
    {
        public static bool ExistUniversalFunction(string code)
        {
            return GetConfiguration(code) != null;
        }

        public static Configuration GetConfiguration(string code)
        {
            return ConfigurationController.GetConfiguration(code);
        }

        /// <summary>
        /// The type of the function (its 8-digit pane level), or null when there is none.
        /// </summary>
        public static string GetUniversalFunctionType(string code)
        {
            var configuration = GetConfiguration(code);
            return configuration == null ? null : configuration.Function;
        }
    }
}
