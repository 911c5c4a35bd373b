using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.DataAccess;
using SBO.DI;
using SBO.UI;
using SBO.UI.FormItems;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;

namespace UniversalFunctions.Control
{
    /// <summary>
    /// Universal functions as XML files, one file a function: root BOY_UF_CONFIG with one Table
    /// element a table (the header table first, then the line tables), one Row a record and one
    /// element a field (Code, Name and the user fields).
    /// </summary>
    public static class ImportExportController
    {
        private const string Root = "BOY_UF_CONFIG";
        private const string HeaderTable = "@BOY_41_FUNCTIONS";
        private const string LineTablePrefix = "@BOY_41_FUNC_L";

        /// <summary>
        /// Writes the function on the form (saved or not) to the file.
        /// </summary>
        public static void Export(B1Form eventForm, string path)
        {
            Save(GetFormData(eventForm), path);
        }

        /// <summary>
        /// Writes each function to a file "UniversalFunction - code - name.xml" in the folder.
        /// </summary>
        public static void ExportAll(string folder, IEnumerable<Configuration> configurations)
        {
            foreach (Configuration configuration in configurations)
            {
                string name = string.Format("UniversalFunction - {0} - {1}.xml", configuration.Code, configuration.Name);
                name = Path.GetInvalidFileNameChars().Aggregate(name, (current, c) => current.Replace(c, '_'));
                Save(GetStoredData(configuration.Code), Path.Combine(folder, name));
            }
        }

        /// <summary>
        /// Puts the function of the file on the form (in add mode); it is stored when the user
        /// saves. The type combo is chosen again so that the form shows the function's pane.
        /// </summary>
        public static void Import(string path, B1Form eventForm, string typeComboUid, params string[] matrixUids)
        {
            SetFormData(eventForm, GetXmlData(path), typeComboUid, matrixUids);
        }

        /// <summary>
        /// Copies the function on the form into a new, unsaved one.
        /// </summary>
        public static void Duplicate(B1Form eventForm, string typeComboUid, params string[] matrixUids)
        {
            Configuration configuration = GetFormData(eventForm);
            eventForm.SwitchToAdd();
            SetFormData(eventForm, configuration, typeComboUid, matrixUids);
        }

        public static bool IsUniversalFunctionXmlFile(string path)
        {
            try
            {
                return XDocument.Load(path).Root.Name.LocalName == Root;
            }
            catch
            {
                return false;
            }
        }

        public static Configuration GetXmlData(string path)
        {
            XElement root = XDocument.Load(path).Root;
            if (root == null || root.Name.LocalName != Root)
                throw new Exception(string.Format("The file {0} is not a universal function", path));

            var configuration = Configuration.CreateEmptyInstance();
            foreach (XElement table in root.Elements("Table"))
            {
                configuration.Tables[(string)table.Attribute("Name")] = table.Elements("Row")
                    .Select(row => row.Elements().ToDictionary(field => field.Name.LocalName, field => field.Value))
                    .ToList();
            }

            Dictionary<string, string> header = configuration.Tables[HeaderTable].First();
            configuration.Code = Value(header, "Code");
            configuration.Name = Value(header, "Name");
            configuration.Function = Value(header, "U_BOY_FUNC");
            // The report format and the macro name other functions by code: a configuration
            // package maps those codes on these before the function is added.
            configuration.SqlReport.Format = Value(header, "U_BOY_FOREX");
            configuration.Macro = new ConfigurationMacro { Macro = Value(header, "U_BOY_MCRO") };
            return configuration;
        }

        /// <summary>
        /// Every universal function file in the folder.
        /// </summary>
        public static List<Configuration> GetConfigurationsFromFolder(string folder)
        {
            return Directory.GetFiles(folder, "*.xml").Where(IsUniversalFunctionXmlFile).Select(GetXmlData).ToList();
        }

        /// <summary>
        /// Adds each function; one marked true gets the next free code instead of its own. After
        /// an error the user chooses whether to go on; the result says whether the import was
        /// cancelled and which codes were replaced.
        /// </summary>
        public static ImportResult ImportAll(Dictionary<Configuration, bool> configurations)
        {
            try
            {
                var codeMappings = new List<KeyValuePair<string, string>>();
                // The codes the other files keep are taken too, so no new code repeats one of them.
                var codesInUse = configurations.Where(c => !c.Value).Select(c => c.Key.Code).ToList();
                foreach (KeyValuePair<Configuration, bool> configuration in configurations.Where(c => c.Value))
                {
                    string nextCode = ConfigurationController.GetNextCode(codesInUse);
                    codesInUse.Add(nextCode);
                    codeMappings.Add(new KeyValuePair<string, string>(configuration.Key.Code, nextCode));
                    configuration.Key.Code = nextCode;
                }

                foreach (Configuration configuration in configurations.Keys)
                {
                    try
                    {
                        Add(configuration);
                    }
                    catch (Exception e)
                    {
                        if (!Notification.Prompt(string.Format(Translation.ErrorDuringImportOfUniversalFunctionsContinueImport, configuration.Code, e.Message)))
                            return new ImportResult(true, codeMappings);
                    }
                }

                return new ImportResult(false, codeMappings);
            }
            finally
            {
                ConfigurationController.Refresh();
                Addon.SetupEventFilter();
            }
        }

        private static void Add(Configuration configuration)
        {
            var udo = new B1UserObjectMasterData(ConfigurationController.Udo);
            foreach (KeyValuePair<string, string> field in configuration.Tables[HeaderTable].First())
                udo[field.Key].ValueAsString = field.Value;
            udo["Code"].ValueAsString = configuration.Code;
            if (configuration.SqlReport != null && configuration.SqlReport.Format != null)
                udo["U_BOY_FOREX"].ValueAsString = configuration.SqlReport.Format;
            if (configuration.Macro != null && configuration.Macro.Macro != null)
                udo["U_BOY_MCRO"].ValueAsString = configuration.Macro.Macro;

            foreach (KeyValuePair<string, List<Dictionary<string, string>>> table in configuration.Tables.Where(t => t.Key != HeaderTable))
            {
                B1UserObjectLines lines = udo.Childs[table.Key.TrimStart('@')].Lines;
                foreach (Dictionary<string, string> row in table.Value)
                {
                    B1UserObjectLine line = lines.Add();
                    foreach (KeyValuePair<string, string> field in row)
                        line[field.Key].ValueAsString = field.Value;
                }
            }

            udo.Add();
        }

        private static Configuration GetFormData(B1Form eventForm)
        {
            foreach (B1Matrix matrix in eventForm.Matrixes)
                matrix.FlushToDataSource();

            var configuration = Configuration.CreateEmptyInstance();
            B1DBDatasource header = eventForm.DBDatasources[HeaderTable];
            configuration.Tables[HeaderTable] = new List<Dictionary<string, string>> { GetRecord(header, header.Offset) };
            foreach (B1DBDatasource lines in eventForm.DBDatasources.Where(ds => ds.TableName.StartsWith(LineTablePrefix)))
            {
                configuration.Tables[lines.TableName] = Enumerable.Range(0, lines.Size).Select(row => GetRecord(lines, row))
                    .Where(row => row.Values.Any(value => !string.IsNullOrEmpty(value))).ToList();
            }

            configuration.Code = header.GetValueAsString("Code");
            configuration.Name = header.GetValueAsString("Name");
            configuration.Function = header.GetValueAsString("U_BOY_FUNC");
            return configuration;
        }

        private static void Save(Configuration configuration, string path)
        {
            new XElement(Root, configuration.Tables.Select(table => new XElement("Table", new XAttribute("Name", table.Key),
                table.Value.Select(row => new XElement("Row", row.Select(field => new XElement(field.Key, field.Value)))))))
                .Save(path);
        }

        private static Dictionary<string, string> GetRecord(B1DBDatasource dataSource, int row)
        {
            var record = new Dictionary<string, string>();
            for (int i = 0; i < dataSource.InnerDbds.Fields.Count; i++)
            {
                string field = dataSource.InnerDbds.Fields.Item(i).Name;
                if (IsExchanged(field, dataSource.TableName == HeaderTable))
                    record[field] = dataSource.GetValueAsString(field, row).Trim();
            }

            return record;
        }

        /// <summary>
        /// The function as stored: every field of its header and line records.
        /// </summary>
        private static Configuration GetStoredData(string code)
        {
            var configuration = Configuration.CreateEmptyInstance();
            configuration.Code = code;
            foreach (string table in new[] { HeaderTable }.Concat(Enumerable.Range(1, 10).Select(i => LineTablePrefix + i.ToString("00"))))
            {
                var command = new DataLayerCommand(string.Format("SELECT * FROM \"{0}\" WHERE \"Code\" = @Code ORDER BY {1}", table, table == HeaderTable ? "\"Code\"" : "\"LineId\""));
                command.AddParameter("@Code", code);
                var rows = new List<Dictionary<string, string>>();
                using (var reader = DataLayer.GetRecords(command, SBO.QueryParsingOptions.NoConversion))
                {
                    var columns = Enumerable.Range(0, reader.ColumnCount).Select(reader.GetColumnName).Where(c => IsExchanged(c, table == HeaderTable)).ToList();
                    foreach (var row in reader.Rows)
                        rows.Add(columns.ToDictionary(c => c, c => row.GetValueAsString(c)));
                }

                configuration.Tables[table] = rows;
            }

            return configuration;
        }

        /// <summary>
        /// The fields that go into a file: the user fields, and Code and Name of the header.
        /// </summary>
        private static bool IsExchanged(string field, bool header)
        {
            return field.StartsWith("U_") || (header && (field == "Code" || field == "Name"));
        }

        private static void SetFormData(B1Form eventForm, Configuration configuration, string typeComboUid, string[] matrixUids)
        {
            try
            {
                eventForm.Freeze();
                foreach (KeyValuePair<string, List<Dictionary<string, string>>> table in configuration.Tables)
                {
                    B1DBDatasource dataSource = eventForm.DBDatasources[table.Key];
                    if (table.Key != HeaderTable)
                        dataSource.Clear();
                    for (int row = 0; row < table.Value.Count; row++)
                    {
                        if (table.Key != HeaderTable)
                            dataSource.InsertRecord(row);
                        foreach (KeyValuePair<string, string> field in table.Value[row])
                            dataSource.SetValue(field.Key, row, field.Value);
                    }
                }

                foreach (string matrixUid in matrixUids)
                {
                    eventForm.Matrixes[matrixUid].LoadFromDataSource();
                    eventForm.Matrixes[matrixUid].UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.AfterCollectionHasBeenRestored);
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }

            eventForm.ComboBoxes[typeComboUid].SelectByValue(configuration.Function);
        }

        private static string Value(Dictionary<string, string> record, string field)
        {
            string value;
            return record.TryGetValue(field, out value) ? value : string.Empty;
        }
    }

    /// <summary>
    /// Whether an import was cancelled, and the functions that got a new code (old, new).
    /// </summary>
    public class ImportResult
    {
        public ImportResult(bool canceled, List<KeyValuePair<string, string>> newCodeMappings)
        {
            Canceled = canceled;
            NewCodeMappings = newCodeMappings;
        }

        public bool Canceled { get; private set; }
        public List<KeyValuePair<string, string>> NewCodeMappings { get; private set; }
    }
}
