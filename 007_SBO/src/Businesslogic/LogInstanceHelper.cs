using System;
using System.Collections.Generic;
using System.Linq;
using SAPbouiCOM;
using SBO.DataAccess;
using SBO.UI;
using SBO.UI.FormItems;

namespace SBO.Businesslogic
{
    /// <summary>
    /// A table of a UDO and the log table that keeps the UDO's earlier versions (log instances).
    /// </summary>
    public class LogInstanceTableReplace
    {
        public LogInstanceTableReplace(string originalTable, string replacementTable)
        {
            OriginalTable = originalTable;
            ReplacementTable = replacementTable;
        }

        /// <summary>
        /// The UDO's table as data sources name it ("@BOY_X").
        /// </summary>
        public string OriginalTable { get; private set; }

        /// <summary>
        /// Its log table ("@ABOY_X").
        /// </summary>
        public string ReplacementTable { get; private set; }
    }

    /// <summary>
    /// Shows an earlier version of a UDO record (the history window): a form's DB data sources
    /// read the UDO's log tables at one log instance, and the form is read-only.
    /// </summary>
    public static class LogInstanceHelper
    {
        /// <summary>
        /// The header and child tables of a UDO with their log tables (from OUDO and UDO1). Empty
        /// when the UDO is unknown or keeps no log.
        /// </summary>
        public static List<LogInstanceTableReplace> GetNeededReplacementsForUdo(string udoCode)
        {
            var replacements = new List<LogInstanceTableReplace>();
            if (string.IsNullOrEmpty(udoCode))
                return replacements;
            var command = new DataLayerCommand("SELECT \"TableName\", \"LogTable\" FROM \"OUDO\" WHERE \"Code\" = @Code " +
                                               "UNION ALL SELECT \"TableName\", \"LogName\" FROM \"UDO1\" WHERE \"Code\" = @Code");
            command.AddParameter("@Code", udoCode);
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(command))
            {
                foreach (var row in reader.Rows)
                {
                    var table = row.GetValueAsString(0).Trim();
                    var logTable = row.GetValueAsString(1).Trim();
                    if (table.Length > 0 && logTable.Length > 0)
                        replacements.Add(new LogInstanceTableReplace("@" + table, "@" + logTable));
                }
            }
            return replacements;
        }

        /// <summary>
        /// Loads one log instance of the record with the key into the form's log-table data
        /// sources and makes the form read-only. False when the header log table has no such
        /// version.
        /// </summary>
        public static bool LoadLogInstanceDataAndDisableForm(B1Form form, string udoCode, string key, int instance, List<LogInstanceTableReplace> replacements)
        {
            if (replacements == null || replacements.Count == 0)
                return false;
            var keyField = IsDocumentUdo(udoCode) ? "DocEntry" : "Code";
            var headerLoaded = false;
            foreach (var replacement in replacements)
            {
                if (!form.DBDatasources.Contains(replacement.ReplacementTable))
                    continue;
                var conditions = new B1Conditions(keyField, key);
                conditions.Add("LogInst", BoConditionOperation.co_EQUAL, instance.ToString(System.Globalization.CultureInfo.InvariantCulture));
                var dataSource = form.DBDatasources[replacement.ReplacementTable];
                dataSource.Query(conditions);
                if (replacement == replacements[0])
                    headerLoaded = dataSource.Size > 0;
            }
            foreach (var matrix in form.Matrixes)
                matrix.LoadFromDataSource();
            form.Mode = BoFormMode.fm_VIEW_MODE;
            foreach (var item in form.Items.Where(i => i.Type != BoFormItemTypes.it_FOLDER && i.UniqueID != "2"))
                item.Enabled = false;
            return headerLoaded;
        }

        /// <summary>
        /// Whether the UDO is a document (keyed by DocEntry) rather than master data (keyed by Code).
        /// </summary>
        private static bool IsDocumentUdo(string udoCode)
        {
            var command = new DataLayerCommand("SELECT \"TYPE\" FROM \"OUDO\" WHERE \"Code\" = @Code");
            command.AddParameter("@Code", udoCode);
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(command) == 3;
        }
    }
}
