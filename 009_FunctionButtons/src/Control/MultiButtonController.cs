using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FunctionButtons.Model;
using SBO.DataAccess;
using SBO.DI;
using SBO.DI.Metadata;

namespace FunctionButtons.Control
{
    /// <summary>
    /// Reads the multi-buttons (UDO BOY_99_MBC) once and keeps them until Refresh, and makes their
    /// tables and UDO.
    /// </summary>
    public static class MultiButtonController
    {
        public const string Udo = "BOY_99_MBC";
        public const string LinesTable = "BOY_99_MBCL";

        private static List<MultiButtonConfiguration> _cachedConfigurations;

        /// <summary>
        /// Every multi-button with its entries, ordered by code.
        /// </summary>
        public static List<MultiButtonConfiguration> GetConfigurations()
        {
            return _cachedConfigurations ?? (_cachedConfigurations = GetDataFromDatabase());
        }

        private static List<MultiButtonConfiguration> GetDataFromDatabase()
        {
            List<MultiButtonConfiguration> configurations = DataLayer.GetConfiguredReadOnlyInstance().ObjectGenerator<MultiButtonConfiguration>().GetRecords();
            foreach (MultiButtonConfiguration configuration in configurations)
            {
                configuration.Lines = (configuration.Lines ?? new List<MultiButtonConfigurationLine>()).OrderBy(x => x.LineId).ToList();
            }
            return configurations.OrderBy(x => ToNumber(x.Code)).ThenBy(x => x.Code).ToList();
        }

        public static void Refresh()
        {
            _cachedConfigurations = GetDataFromDatabase();
        }

        /// <summary>
        /// One more than the highest numeric code in the table or in codesInUse (codes handed out
        /// but not saved yet).
        /// </summary>
        public static string GetNextCode(List<string> codesInUse)
        {
            IEnumerable<string> codes = B1Recordset.GetArrayAsStrings(string.Format("SELECT \"Code\" FROM \"@{0}\"", Udo), SBO.QueryParsingOptions.NoConversion)
                .Concat(codesInUse ?? new List<string>());
            int highest = codes.Select(ToNumber).DefaultIfEmpty(0).Max();
            return (highest + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The entries of a multi-button for its button-combo: "code_line" to caption.
        /// </summary>
        public static Dictionary<string, string> GetValidValuesForMultiButton(string code)
        {
            var toReturn = new Dictionary<string, string>();
            MultiButtonConfiguration configuration = GetConfigurations().FirstOrDefault(x => x.Code == code);
            if (configuration == null) return toReturn;

            foreach (MultiButtonConfigurationLine line in configuration.Lines)
            {
                toReturn[string.Format(CultureInfo.InvariantCulture, "{0}_{1}", configuration.Code, line.LineId)] = line.Caption;
            }
            return toReturn;
        }

        /// <summary>
        /// The entry of a multi-button chosen in its combo, or null when it is gone.
        /// </summary>
        public static MultiButtonConfigurationLine GetMultiButtonLine(int code, int line)
        {
            MultiButtonConfiguration configuration = GetConfigurations().FirstOrDefault(x => ToNumber(x.Code) == code);
            return configuration == null ? null : configuration.Lines.FirstOrDefault(x => x.LineId == line);
        }

        /// <summary>
        /// Makes tables @BOY_99_MBC and @BOY_99_MBCL with their fields and UDO BOY_99_MBC with its
        /// lines.
        /// </summary>
        public static void CreateMetadata(ref bool metadataChanges)
        {
            UserDefinedTables.Add(Udo, "Function Buttons: Multi Button", SAPbobsCOM.BoUTBTableType.bott_MasterData, ref metadataChanges);
            UserDefinedTables.Add(LinesTable, "Function Buttons: Multi Button L", SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, ref metadataChanges);

            UserDefinedFields.AddAlphaRegular(LinesTable, "BOY_CAP", "Caption", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(LinesTable, "BOY_TYPE", "Function", 3, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(LinesTable, "BOY_UF", "Universal Function", 50, ref metadataChanges);

            var searchFields = new UserDefinedObjectsSearchFields();
            searchFields.Add("Code", "Code");
            searchFields.Add("Name", "Name");
            var lines = new UserDefinedObjectsLines();
            lines.Add(LinesTable);
            UserDefinedObjects.AddMasterDataUdo(Udo, "Multi Button", Udo, false, true, false, searchFields, lines, ref metadataChanges);
        }

        private static int ToNumber(string code)
        {
            int number;
            return int.TryParse(code, NumberStyles.None, CultureInfo.InvariantCulture, out number) ? number : 0;
        }
    }
}
