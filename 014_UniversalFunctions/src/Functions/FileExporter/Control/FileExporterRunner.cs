using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Elderix.Utilities.FileHandler.Model;
using SBO.Businesslogic;
using SBO.DI;
using SBO.UI;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;
using UniversalFunctions.Model;

namespace UniversalFunctions.Functions.FileExporter.Control
{
    /// <summary>
    /// Runs a file exporter: writes its records to files from its templates. A record is a key
    /// (of a batch) or, without keys, the one record its sources give on their own. Each template
    /// is written once for each row of its data (its SQL source, else its C# source; once with no
    /// row when it has neither). Single writes one file a record from the body; Batch writes one
    /// file: the header, the body of every record and the footer. A record whose body data has no
    /// rows is skipped; each record written is then marked as handled. The keyword $[KEY] (the
    /// record's key) and the special keywords are filled in the sources, the templates and the file
    /// name, and in the SQL sources the dynamic syntax of the form the function runs on.
    /// </summary>
    public class FileExporterRunner
    {
        /// <summary>
        /// The keyword of the key of the record exported.
        /// </summary>
        private const string KeyKeyword = "$[KEY]";

        private readonly Configuration _configuration;
        private readonly ConfigurationFileExporter _settings;
        private readonly B1Form _form;

        /// <summary>
        /// The C# sources compiled in this run, by their code.
        /// </summary>
        private readonly Dictionary<string, Assembly> _compiled = new Dictionary<string, Assembly>();

        /// <summary>
        /// The exporter of the function; the form (null for none) fills the dynamic syntax of the
        /// SQL sources.
        /// </summary>
        public FileExporterRunner(Configuration configuration, B1Form form)
        {
            _configuration = configuration;
            _settings = configuration.FileExporter;
            _form = form;
        }

        private enum KeywordTarget
        {
            Sql,
            Text,
            FileName
        }

        /// <summary>
        /// Exports the records with the keys (null for the one record without a key): one entry a
        /// record, Success, Skipped or Error, with its key and its file. A failure that concerns no
        /// single record (the header, the footer, the batch file) fails the run.
        /// </summary>
        public FileHandlerResult Run(List<string> keys)
        {
            var result = new FileHandlerResult();
            List<string> records = keys ?? new List<string> { null };
            if (_settings.ExportType == ConfigurationFileExporterType.Batch)
                RunBatch(records, result);
            else
                RunSingle(records, result);
            return result;
        }

        /// <summary>
        /// A file a record, from the body.
        /// </summary>
        private void RunSingle(List<string> records, FileHandlerResult result)
        {
            foreach (string key in records)
            {
                string file = null;
                FileHandlerResultEntry entry;
                try
                {
                    file = GetFileName(key);
                    DataTable body = GetData(_settings.BodyDataSql, _settings.BodyDataCSharp, key);
                    if (body != null && body.Rows.Count == 0)
                    {
                        entry = new FileHandlerResultEntry(FileHandlerResultStatus.Skipped, "No data to export");
                    }
                    else
                    {
                        var text = new StringBuilder();
                        WriteTemplate(text, "Body", _settings.BodyTemplate, body, key);
                        WriteFile(file, text);
                        MarkAsHandled(key, body);
                        entry = new FileHandlerResultEntry(FileHandlerResultStatus.Success);
                    }
                }
                catch (Exception ex)
                {
                    entry = new FileHandlerResultEntry(FileHandlerResultStatus.Error, "Export failed", ex);
                }

                entry.FileName = file;
                entry.TargetKey = key ?? string.Empty;
                result.FileHandlerResultCollection.Add(entry);
            }
        }

        /// <summary>
        /// One file: the header, the body of each record that has data, the footer. Nothing is
        /// written when no record has data.
        /// </summary>
        private void RunBatch(List<string> records, FileHandlerResult result)
        {
            string file = GetFileName(null);
            var text = new StringBuilder();
            WriteTemplate(text, "Header", _settings.HeaderTemplate, GetData(_settings.HeaderDataSql, _settings.HeaderDataCSharp, null), null);

            // The entry of each record in the order of the keys; those written get theirs once
            // the file is written and they are marked as handled.
            var entries = new FileHandlerResultEntry[records.Count];
            var bodies = new DataTable[records.Count];
            for (int i = 0; i < records.Count; i++)
            {
                try
                {
                    bodies[i] = GetData(_settings.BodyDataSql, _settings.BodyDataCSharp, records[i]);
                    if (bodies[i] != null && bodies[i].Rows.Count == 0)
                    {
                        entries[i] = new FileHandlerResultEntry(FileHandlerResultStatus.Skipped, "No data to export");
                        continue;
                    }

                    var body = new StringBuilder();
                    WriteTemplate(body, "Body", _settings.BodyTemplate, bodies[i], records[i]);
                    text.Append(body);
                }
                catch (Exception ex)
                {
                    entries[i] = new FileHandlerResultEntry(FileHandlerResultStatus.Error, "Export failed", ex);
                }
            }

            if (entries.Any(x => x == null))
            {
                WriteTemplate(text, "Footer", _settings.FooterTemplate, GetData(_settings.FooterDataSql, _settings.FooterDataCSharp, null), null);
                WriteFile(file, text);
                for (int i = 0; i < records.Count; i++)
                {
                    if (entries[i] != null)
                        continue;
                    try
                    {
                        MarkAsHandled(records[i], bodies[i]);
                        entries[i] = new FileHandlerResultEntry(FileHandlerResultStatus.Success);
                    }
                    catch (Exception ex)
                    {
                        entries[i] = new FileHandlerResultEntry(FileHandlerResultStatus.Error, "Exported, but could not be marked as handled", ex);
                    }
                }
            }

            for (int i = 0; i < records.Count; i++)
            {
                entries[i].FileName = file;
                entries[i].TargetKey = records[i] ?? string.Empty;
                result.FileHandlerResultCollection.Add(entries[i]);
            }
        }

        /// <summary>
        /// Writes the template once for each row of the data, or once with no row when there is no
        /// data source.
        /// </summary>
        private void WriteTemplate(StringBuilder output, string name, string template, DataTable data, string key)
        {
            var script = new TemplateScript(name, ReplaceKeywords(template, key, KeywordTarget.Text));
            var settings = new TemplateSettings
            {
                DateFormat = _settings.DateFormat,
                NumberFormat = _settings.NumberFormat,
                GetLineSourceRows = lineSource => GetRows(GetLineSourceData(lineSource, key))
            };

            if (data == null)
            {
                script.Write(output, null, settings);
                return;
            }

            foreach (IDictionary<string, object> row in GetRows(data))
                script.Write(output, row, settings);
        }

        /// <summary>
        /// The rows of the line source with the name (in any letter case).
        /// </summary>
        private DataTable GetLineSourceData(string name, string key)
        {
            ConfigurationFileExporterLineSource lineSource = _configuration.FileExporterLineSources
                .FirstOrDefault(x => string.Equals((x.Name ?? string.Empty).Trim(), name, StringComparison.InvariantCultureIgnoreCase));
            if (lineSource == null)
                throw new Exception(string.Format("There is no line source {0}", name));
            return Query(ReplaceKeywords(lineSource.Sql, key, KeywordTarget.Sql));
        }

        /// <summary>
        /// The data of the SQL source, else of the C# source (ExportData.GetData); null when there
        /// is neither.
        /// </summary>
        private DataTable GetData(string sql, string cSharp, string key)
        {
            if (!string.IsNullOrWhiteSpace(sql))
                return Query(ReplaceKeywords(sql, key, KeywordTarget.Sql));
            if (string.IsNullOrWhiteSpace(cSharp))
                return null;

            MethodInfo getData = CSharpScript.GetMethod(Compile(ReplaceKeywords(cSharp, key, KeywordTarget.Text)), "ExportData", "GetData");
            return (DataTable)CSharpScript.Call(getData, SBO.DI.Connection.SboCompany) ?? new DataTable();
        }

        /// <summary>
        /// Marks the record as handled with the mark-as-handled SQL, else the C# source
        /// (MarkAsHandled.Mark with the record's body data); nothing when there is neither.
        /// </summary>
        private void MarkAsHandled(string key, DataTable body)
        {
            if (!string.IsNullOrWhiteSpace(_settings.MarkAsHandledSql))
            {
                B1Recordset.DoQuery(ReplaceKeywords(_settings.MarkAsHandledSql, key, KeywordTarget.Sql));
            }
            else if (!string.IsNullOrWhiteSpace(_settings.MarkAsHandledCSharp))
            {
                MethodInfo mark = CSharpScript.GetMethod(Compile(ReplaceKeywords(_settings.MarkAsHandledCSharp, key, KeywordTarget.Text)), "MarkAsHandled", "Mark");
                CSharpScript.Call(mark, SBO.DI.Connection.SboCompany, body ?? new DataTable());
            }
        }

        private Assembly Compile(string code)
        {
            Assembly assembly;
            if (!_compiled.TryGetValue(code, out assembly))
            {
                assembly = CSharpScript.Compile(code, _settings.CodeReferences);
                _compiled.Add(code, assembly);
            }
            return assembly;
        }

        /// <summary>
        /// The rows of the SQL, each column with the value the DI API gives (a date that is not
        /// set as no value).
        /// </summary>
        private static DataTable Query(string sql)
        {
            B1Recordset records = B1Recordset.DoQuery(sql);
            var data = new DataTable();
            for (int i = 0; i < records.FieldsCount; i++)
                data.Columns.Add(records[i].Name, typeof(object));

            while (!records.EoF)
            {
                DataRow row = data.NewRow();
                for (int i = 0; i < records.FieldsCount; i++)
                {
                    object value = records[i].Value;
                    row[i] = value is DateTime && (DateTime)value == new DateTime(1899, 12, 30) ? DBNull.Value : value;
                }
                data.Rows.Add(row);
                records.MoveNext();
            }
            return data;
        }

        private static IEnumerable<IDictionary<string, object>> GetRows(DataTable data)
        {
            return data.Rows.Cast<DataRow>()
                .Select(row => (IDictionary<string, object>)data.Columns.Cast<DataColumn>().ToDictionary(column => column.ColumnName, column => row[column]));
        }

        /// <summary>
        /// The file of the record: the file name with its keywords filled, with the extension of
        /// the file type when it has none of its own.
        /// </summary>
        private string GetFileName(string key)
        {
            if (string.IsNullOrWhiteSpace(_settings.FileName))
                throw new Exception(string.Format("The file exporter {0} has no file name", _configuration.Code));

            string file = ReplaceKeywords(_settings.FileName.Trim(), key, KeywordTarget.FileName);
            if (Path.GetExtension(file).Length == 0 && !string.IsNullOrEmpty(_settings.FileType))
                file += "." + _settings.FileType.ToLowerInvariant();
            return file;
        }

        /// <summary>
        /// Writes the text to the file (its folder made if missing) in the encoding of the
        /// exporter, UTF-8 when none is set.
        /// </summary>
        private void WriteFile(string file, StringBuilder text)
        {
            string folder = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            Encoding encoding = string.IsNullOrEmpty(_settings.Encoding)
                ? new UTF8Encoding(false)
                : Encoding.GetEncoding(Convert.ToInt32(_settings.Encoding, CultureInfo.InvariantCulture));
            File.WriteAllText(file, text.ToString(), encoding);
        }

        /// <summary>
        /// Fills $[KEY] (in SQL with its quotes doubled, in a file name with the characters a file
        /// name cannot hold as '_'), the special keywords and, in SQL, the dynamic syntax of the
        /// form.
        /// </summary>
        private string ReplaceKeywords(string text, string key, KeywordTarget target)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            string value = key ?? string.Empty;
            if (target == KeywordTarget.Sql)
                value = value.Replace("'", "''");
            else if (target == KeywordTarget.FileName)
                value = Path.GetInvalidFileNameChars().Aggregate(value, (current, c) => current.Replace(c, '_'));

            text = Regex.Replace(text, Regex.Escape(KeyKeyword), value.Replace("$", "$$"), RegexOptions.IgnoreCase);
            text = Module.ReplaceSpecialKeywords(text, true);
            if (target == KeywordTarget.Sql && _form != null)
                text = DynamicItemData.ReplaceDynamicKeywordsWithData(0, _form, text, string.Empty);
            return text;
        }
    }
}
