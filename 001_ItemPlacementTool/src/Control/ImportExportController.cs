/*
 * Moves configurations between XML files, the configuration form's datasources (@BOY_IPT header,
 * @BOY_IPT_SYS and @BOY_IPT_UDF lines) and the BOY_IPT UDO. Every path goes through reflection:
 * GetFields picks the public properties whose B1Field uid starts with "U_", GetValues turns them
 * into the strings the database holds, and Create parses such strings back. The model's attributes
 * alone therefore decide which fields travel, and any field whose uid lacks the "U_" prefix is
 * neither written nor read. Reading a file and filling the form are separate steps, so a file that
 * fails to parse leaves the form untouched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ItemPlacementTool.Model;
using SBO;
using SBO.DI;
using SBO.Logging;
using SBO.UI;
using SBO.UI.FormItems;

namespace ItemPlacementTool.Control
{
    /// <summary>
    /// Configurations as XML files (root "ItemPlacementToolConfiguration": a Header element with
    /// the configuration's stored fields as attributes, one SystemLine and one UdfLine element a
    /// line), read from and written to the configuration form or the UDO.
    /// </summary>
    public static class ImportExportController
    {
        public const string RootElement = "ItemPlacementToolConfiguration";

        public static bool IsItemPlacementTool(string file)
        {
            // Any failure to load or parse the file counts as not being a configuration file
            // rather than an error.
            try
            {
                // Only the local name is compared, so a namespace on the root does not matter.
                return XDocument.Load(file).Root.Name.LocalName == RootElement;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the configuration shown on the form to a file.
        /// </summary>
        public static void Export(B1Form eventForm, string file)
        {
            Write(GetFormData(eventForm), file);
        }

        /// <summary>
        /// Writes every stored configuration into the folder, a file each, named after its form
        /// type and description.
        /// </summary>
        public static void ExportAll(string folder)
        {
            // Iterates the cached collection, so it reflects the last load or Refresh.
            foreach (var configuration in ConfigurationController.GetConfigurations())
            {
                // Each invalid file-name character is replaced by '_' in turn; for example the
                // description "A/B" gives "... - A_B.xml".
                string name = Path.GetInvalidFileNameChars().Aggregate(configuration.Code + " - " + configuration.FormType + " - " + configuration.Description, (n, c) => n.Replace(c, '_'));
                Write(configuration, Path.Combine(folder, name + ".xml"));
            }
        }

        /// <summary>
        /// Puts a file's configuration into the form (already in add mode) and its lines into the
        /// matrices.
        /// </summary>
        public static void Import(string file, B1Form eventForm, string systemMatrixUid, string udfMatrixUid)
        {
            SetFormData(eventForm, Read(file), systemMatrixUid, udfMatrixUid);
        }

        /// <summary>
        /// Copies the configuration shown into a new one: the form goes to add mode with the same
        /// values.
        /// </summary>
        public static void Duplicate(B1Form eventForm, string systemMatrixUid, string udfMatrixUid)
        {
            // Both matrices are flushed first so edits still only in the grid reach the
            // datasources that GetFormData reads.
            eventForm.Matrixes[systemMatrixUid].FlushToDataSource();
            eventForm.Matrixes[udfMatrixUid].FlushToDataSource();
            // The values are captured before SwitchToAdd, so what gets copied is the record that
            // was shown, whatever the mode switch does to the datasources.
            var configuration = GetFormData(eventForm);
            eventForm.SwitchToAdd();
            SetFormData(eventForm, configuration, systemMatrixUid, udfMatrixUid);
        }

        public static List<IptConfiguration> GetConfigurationsFromFolder(string folder)
        {
            // Files whose root is not the expected element are skipped; Read is not guarded here,
            // so a file that passes the root check but fails later makes the whole call throw.
            return Directory.GetFiles(folder, "*.xml").Where(IsItemPlacementTool).Select(Read).ToList();
        }

        /// <summary>
        /// Adds each configuration as a new entry of the UDO, under a new code. Returns true when
        /// the import failed and has to be rolled back.
        /// </summary>
        public static bool ImportAll(List<IptConfiguration> configurations)
        {
            // An exception ends the loop at that configuration; those added before it stay added,
            // which is why the caller is told to roll back.
            try
            {
                foreach (var configuration in configurations)
                {
                    var udo = new B1UserObjectMasterData("BOY_IPT");
                    // Any code carried by the file is ignored; each configuration gets a fresh
                    // code from the shared generator.
                    udo["Code"].ValueAsString = ConfigurationController.GetNextCode();
                    foreach (var value in GetValues(configuration))
                        udo[value.Key].ValueAsString = value.Value;
                    foreach (var line in configuration.SystemLines)
                        AddUdoLine(udo.Childs["BOY_IPT_SYS"].Lines.Add(), line);
                    foreach (var line in configuration.UdfLines)
                        AddUdoLine(udo.Childs["BOY_IPT_UDF"].Lines.Add(), line);
                    udo.Add();
                }
                return false;
            }
            catch (Exception e)
            {
                Log.WriteDefaultLogEntry("Import of Item Placement Tool configurations failed: " + e, LogEntryType.Error);
                Notification.StatusbarError(e.Message);
                return true;
            }
            finally
            {
                // Runs on success and on failure alike, so the cache includes whatever was added
                // before an error.
                ConfigurationController.Refresh();
            }
        }

        /// <summary>
        /// The line is typed as object so system and UDF lines share this; the fields come from the
        /// runtime type.
        /// </summary>
        private static void AddUdoLine(B1UserObjectLine udoLine, object line)
        {
            foreach (var value in GetValues(line))
                udoLine[value.Key].ValueAsString = value.Value;
        }

        private static IptConfiguration GetFormData(B1Form eventForm)
        {
            var configuration = B1DBDatasource.ObjectGenerator<IptConfiguration>.GetCurrentRecord(eventForm.DBDatasources["@BOY_IPT"]);
            // Rows with an empty item UID are dropped, so blank matrix rows are neither exported
            // nor duplicated.
            configuration.SystemLines = B1DBDatasource.ObjectGenerator<SystemLine>.GetRecords(eventForm.DBDatasources["@BOY_IPT_SYS"]).Where(l => !string.IsNullOrEmpty(l.ItemUid)).ToList();
            configuration.UdfLines = B1DBDatasource.ObjectGenerator<UdfLine>.GetRecords(eventForm.DBDatasources["@BOY_IPT_UDF"]).Where(l => !string.IsNullOrEmpty(l.ItemUid)).ToList();
            return configuration;
        }

        private static void SetFormData(B1Form eventForm, IptConfiguration configuration, string systemMatrixUid, string udfMatrixUid)
        {
            try
            {
                // Unfreeze sits in finally so the form is released even when setting a value
                // throws.
                eventForm.Freeze();
                var header = eventForm.DBDatasources["@BOY_IPT"];
                foreach (var value in GetValues(configuration))
                    header.SetValue(value.Key, value.Value);
                // Cast to object because SetLines works on the runtime type through GetValues.
                SetLines(eventForm.DBDatasources["@BOY_IPT_SYS"], configuration.SystemLines.Cast<object>());
                SetLines(eventForm.DBDatasources["@BOY_IPT_UDF"], configuration.UdfLines.Cast<object>());
                // The matrices are loaded only after all datasources are filled, so they show the
                // new rows.
                eventForm.Matrixes[systemMatrixUid].LoadFromDataSource();
                eventForm.Matrixes[udfMatrixUid].LoadFromDataSource();
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        private static void SetLines(B1DBDatasource dataSource, IEnumerable<object> lines)
        {
            // Existing rows are cleared and records are inserted at 0, 1, 2 and so on, keeping the
            // configuration's line order.
            dataSource.Clear();
            int row = 0;
            foreach (var line in lines)
            {
                dataSource.InsertRecord(row);
                foreach (var value in GetValues(line))
                    dataSource.SetValue(value.Key, row, value.Value);
                row++;
            }
        }

        private static void Write(IptConfiguration configuration, string file)
        {
            // Each field becomes an attribute named by its field uid, holding the same string
            // GetValues produces.
            Func<string, object, XElement> element = (name, o) => new XElement(name, GetValues(o).Select(v => new XAttribute(v.Key, v.Value)));
            var root = new XElement(RootElement, element("Header", configuration));
            // Lines follow the header, system lines before UDF lines; Read looks elements up by
            // name, so the order is not required when reading.
            root.Add(configuration.SystemLines.Select(line => element("SystemLine", line)));
            root.Add(configuration.UdfLines.Select(line => element("UdfLine", line)));
            new XDocument(root).Save(file);
        }

        private static IptConfiguration Read(string file)
        {
            // A Header element is required; Create is handed whatever Element returns for it.
            var root = XDocument.Load(file).Root;
            var configuration = Create<IptConfiguration>(root.Element("Header"));
            configuration.SystemLines = root.Elements("SystemLine").Select(Create<SystemLine>).ToList();
            configuration.UdfLines = root.Elements("UdfLine").Select(Create<UdfLine>).ToList();
            return configuration;
        }

        /// <summary>
        /// The stored user fields of a configuration or line, by field name, as the database holds
        /// them ("Y"/"N", numbers invariant).
        /// </summary>
        private static Dictionary<string, string> GetValues(object o)
        {
            // Two properties with the same field uid would make ToDictionary throw.
            return GetFields(o.GetType()).ToDictionary(f => f.Key, f =>
            {
                object value = f.Value.GetValue(o, null);
                if (value is bool)
                    return (bool)value ? "Y" : "N";
                if (value is Enum)
                    return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
                return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            });
        }

        /// <summary>
        /// Sets every U_ field of a new T from the element's attributes, the reverse of GetValues.
        /// </summary>
        private static T Create<T>(XElement element) where T : new()
        {
            var o = new T();
            foreach (var field in GetFields(typeof(T)))
            {
                // A missing attribute is read as an empty string.
                string text = (string)element.Attribute(field.Key) ?? string.Empty;
                Type type = field.Value.PropertyType;
                int number;
                // A failed parse leaves number at 0, so a missing or non-numeric value gives 0 for
                // int fields and the 0 member for enums; "120" gives 120.
                int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
                // Bools are true only for exactly "Y"; properties of any other type receive the
                // text itself.
                object value = type == typeof(bool) ? text == "Y" : type == typeof(int) ? number : type.IsEnum ? Enum.ToObject(type, number) : (object)text;
                field.Value.SetValue(o, value, null);
            }
            return o;
        }

        private static IEnumerable<KeyValuePair<string, PropertyInfo>> GetFields(Type type)
        {
            // Takes the Uid of the first B1Field attribute (inherited ones included); properties
            // without one get a null key and are dropped.
            return type.GetProperties()
                .Select(p => new KeyValuePair<string, PropertyInfo>(p.GetCustomAttributes(typeof(B1Field), true).Cast<B1Field>().Select(f => f.Uid).FirstOrDefault(), p))
                .Where(f => f.Key != null && f.Key.StartsWith("U_"));
        }
    }
}
