/*
 * Moves multi button configurations between the open B1 form, XML files and the database. Export
 * and Duplicate read the header and lines from the form's datasources, while Import and
 * GetConfigurationsFromFolder parse files with GetXmlData. SetFormData writes a configuration back
 * into the form, and ImportAll stores configurations as new UDO records through AddUdoObject.
 * Reader and writer share the element names in XmlStructure, so exported files can be read back.
 * ImportAll can assign fresh codes and returns the old-to-new code pairs in an ImportResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FunctionButtons.Model;
using SBO.UI;
using SBO.UI.FormItems;
using SBO.DI;
using SBO.AddonLogic;
using FunctionButtons.LRF;
using Elderix.Utilities;
using UniversalFunctions.Control;
using System.Linq;

namespace FunctionButtons.Control
{
    public static class MultiButtonImportExportController
    {
        /// <summary>
        /// Element names of the file format: a root holding Code, Name and Lines, with each Line
        /// holding Caption, Function and UniversalFunction.
        /// </summary>
        private struct XmlStructure
        {
            public const string Root = "BOY_MBUTTON_CONFIG";
            public const string Code = "Code";
            public const string Name = "Name";
            public const string Caption = "Caption";
            public const string Function = "Function";
            public const string UniversalFunction = "UniversalFunction";
            public const string Lines = "Lines";
            public const string Line = "Line";
        }

        private static MultiButtonConfiguration GetFormData(B1Form eventForm)
        {
            // The header comes from the form's current record and the lines from all records of
            // the line datasource.
            MultiButtonConfiguration toReturn = B1DBDatasource.ObjectGenerator<MultiButtonConfiguration>.GetCurrentRecord(eventForm);
            List<MultiButtonConfigurationLine> lines = B1DBDatasource.ObjectGenerator<MultiButtonConfigurationLine>.GetRecords(eventForm);
            toReturn.Lines = lines;
            return toReturn;
        }

        private static void SetFormData(B1Form eventForm, MultiButtonConfiguration configuration, string matrixLineUid)
        {
            try
            {
                // Freezing stops the form redrawing for each value set; both the normal path and
                // the catch unfreeze it, so a failure does not leave the form frozen.
                eventForm.Freeze();

                B1DBDatasource ds = eventForm.DBDatasources["@BOY_99_MBC"];
                ds.SetValue("Code", configuration.Code);
                ds.SetValue("Name", configuration.Name);

                B1DBDatasource dsLine = eventForm.DBDatasources["@BOY_99_MBCL"];
                // Existing lines are cleared first so the form holds exactly the configuration's
                // lines, inserted at indexes 0, 1, 2 and so on in order.
                dsLine.Clear();
                int index = 0;
                foreach (MultiButtonConfigurationLine line in configuration.Lines)
                {
                    dsLine.InsertRecord(index);
                    dsLine.SetValue("U_BOY_CAP", index, line.Caption);
                    dsLine.SetValue("U_BOY_TYPE", index, line.Function);
                    string uf = line.UniversalFunction;
                    // An unknown universal function only raises a message, and the code is still
                    // written to the line.
                    if (!string.IsNullOrEmpty(uf) && !UniversalFunctionController.ExistUniversalFunction(uf))
                    {
                        Notification.MessageBox(string.Format(Translation.UniversalFunctionOnLinelevelDoesNotExist, uf));
                    }
                    dsLine.SetValue("U_BOY_UF", index, uf);

                    index++;
                }

                var matrix = eventForm.Matrixes[matrixLineUid];
                // The matrix shows the new datasource values only after LoadFromDataSource, and
                // its row headers are then renumbered to match.
                matrix.LoadFromDataSource();
                matrix.UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.StartUp);

                eventForm.UnFreeze();

                eventForm.Update();
            }
            catch (Exception e)
            {
                eventForm.UnFreeze();
                throw new Exception("Error setting data (" + e.Message + ")");
            }

        }

        public static MultiButtonConfiguration GetXmlData(string path)
        {
            MultiButtonConfiguration toReturn = MultiButtonConfiguration.CreateEmptyConfiguration();
            try
            {
                XmlDocument xml;
                try
                {
                    xml = new XmlDocument();
                    // A null XmlResolver keeps Load from fetching external DTDs or entities the
                    // file refers to.
                    xml.XmlResolver = null;
                    xml.Load(path);    
                }
                catch 
                {
                    // Any load error becomes this message, and the outer catch wraps it again,
                    // giving "Error parsing XML File (The file ... is not a valid xml file)".
                    throw new Exception(string.Format("The file {0} is not a valid xml file", path));
                }

                if (xml.GetElementsByTagName(XmlStructure.Root).Count == 0)
                {
                    throw new Exception(string.Format("The file {0} is not a valid xml file", path));
                }
                
                // Only direct children of the first root element are read for Code and Name, and
                // other elements are skipped.
                XmlNode root = xml.GetElementsByTagName(XmlStructure.Root)[0];

                for (int i = 0; i < root.ChildNodes.Count; i++)
                {
                    string innerText = root.ChildNodes[i].InnerText;
                    switch (root.ChildNodes[i].Name)
                    {
                        case XmlStructure.Code:
                            toReturn.Code = innerText;
                            break;
                        case XmlStructure.Name:
                            toReturn.Name = innerText;
                            break;
                        default:
                            continue;
                    }
                }

                // Line elements are searched in the whole document, not just under Lines; fields
                // missing from a Line keep their values from CreateEmpty.
                foreach (XmlNode line in xml.GetElementsByTagName(XmlStructure.Line).Cast<XmlNode>())
                {
                    MultiButtonConfigurationLine multiButtonConfigurationLine = MultiButtonConfigurationLine.CreateEmpty();
                    for (int j = 0; j < line.ChildNodes.Count; j++)
                    {
                        string innerText = line.ChildNodes[j].InnerText;
                        switch (line.ChildNodes[j].Name)
                        {
                            case XmlStructure.Caption:
                                multiButtonConfigurationLine.Caption = innerText;
                                break;
                            case XmlStructure.Function:
                                multiButtonConfigurationLine.Function = innerText;
                                break;
                            case XmlStructure.UniversalFunction:
                                multiButtonConfigurationLine.UniversalFunction = innerText;
                                break;
                            default:
                                continue;
                        }
                    }
                    toReturn.Lines.Add(multiButtonConfigurationLine);
                }
                return toReturn;
            }
            catch (Exception e)
            {
                throw new Exception("Error parsing XML File (" + e.Message + ")");
            }
        }

        private static void SetXmlData(string path, MultiButtonConfiguration configuration)
        {
            // Encoding.Default is the system's ANSI code page.
            var xmlTextWriter = new XmlTextWriter(path, Encoding.Default) { Formatting = Formatting.Indented };

            xmlTextWriter.WriteStartDocument();

            xmlTextWriter.WriteStartElement(XmlStructure.Root);
            xmlTextWriter.WriteElementString(XmlStructure.Code, configuration.Code);
            xmlTextWriter.WriteElementString(XmlStructure.Name, configuration.Name);

            xmlTextWriter.WriteStartElement(XmlStructure.Lines);
            foreach (MultiButtonConfigurationLine line in configuration.Lines)
            {
                xmlTextWriter.WriteStartElement(XmlStructure.Line);
                xmlTextWriter.WriteElementString(XmlStructure.Caption, line.Caption);
                xmlTextWriter.WriteElementString(XmlStructure.Function, line.Function);
                xmlTextWriter.WriteElementString(XmlStructure.UniversalFunction, line.UniversalFunction);
                xmlTextWriter.WriteEndElement();
            }

            // WriteEndDocument closes the Lines and root elements that are still open.
            xmlTextWriter.WriteEndDocument();

            xmlTextWriter.Flush();
            xmlTextWriter.Close();
        }

        public static void Export(B1Form eventForm, string path)
        {
            MultiButtonConfiguration multiButtonConfiguration = GetFormData(eventForm);
            SetXmlData(path, multiButtonConfiguration);
        }

        public static void ExportAll(string folder, IEnumerable<MultiButtonConfiguration> configurationsToExport)
        {
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);

            foreach (MultiButtonConfiguration multiButtonConfiguration in configurationsToExport)
            {
                // Invalid file name characters in the built name become underscores: code MB1 and
                // name "A/B" give "MultiButton - MB1 - MB1 (A_B).xml".
                string fileName = MakeNameFileSafe(string.Format("MultiButton - {0} - {1} ({2}).xml", multiButtonConfiguration.Code, multiButtonConfiguration.Code, multiButtonConfiguration.Name));
                SetXmlData(string.Format("{0}\\{1}", folder, fileName), multiButtonConfiguration);
            }
        }

        /// <summary>
        /// A true value asks for the configuration to get a new code before it is added; false
        /// keeps its current code.
        /// </summary>
        public static ImportResult ImportAll(Dictionary<MultiButtonConfiguration, bool> configurations)
        {
            try
            {
                bool canceled = false;

                var codeMappings = new List<KeyValuePair<string, string>>();

                // Codes of configurations that keep their code start the list of codes in use.
                // Each issued code is appended and the list is passed on the next call, and null
                // is passed only while the list is empty.
                var codesInUse = configurations.Where(x => !x.Value).Select(configuration => configuration.Key.Code).ToList();
                foreach (var kvp in configurations.Where(x => x.Value))
                    {
                    if (kvp.Value)
                    {
                        string prevCode = kvp.Key.Code;
                        string nextCode = codesInUse.Count == 0 ? MultiButtonController.GetNextCode(null) : MultiButtonController.GetNextCode(codesInUse);
                        codesInUse.Add(nextCode);

                        // The configuration object itself is changed, so the caller's dictionary
                        // keys carry the new codes afterwards, and each old and new code is
                        // recorded as a pair.
                        kvp.Key.Code = nextCode;
                        codeMappings.Add(new KeyValuePair<string, string>(prevCode, nextCode));
                    }
                }

                // Every configuration is added, renamed or not. A failure asks the user whether to
                // go on, and declining stops the remaining ones.
                foreach (var kvp in configurations)
                {
                    if (canceled) break;

                    try
                    {
                        AddUdoObject(kvp.Key, true);
                    }
                    catch (Exception e)
                    {
                        if (!Notification.Prompt(
                            string.Format(Translation.ErrorDuringImportOfMultiButtonsContinueImport, kvp.Key.Code, e.Message,
                                          Environment.NewLine)))
                        {
                            canceled = true;
                        }
                    }
                }
                return new ImportResult(canceled, codeMappings);
            }
            finally
            {
                // Runs even when an exception escapes, so the multi button cache and the event
                // filter reflect whatever was added.
                MultiButtonController.Refresh();
                Addon.SetupEventFilter();
            }
        }

        /// <summary>
        /// Builds one master data record with a child line for each configuration line and adds it;
        /// the universal function check only warns, and the code is stored either way.
        /// </summary>
        public static void AddUdoObject(MultiButtonConfiguration configuration, bool warnForMissingConfigurations)
        {
            var udo = new B1UserObjectMasterData("BOY_99_MBC");
            udo["Code"].ValueAsString = configuration.Code;
            udo["Name"].ValueAsString = configuration.Name;
            B1UserObjectChild child = udo.Childs["BOY_99_MBCL"];
            foreach (MultiButtonConfigurationLine line in configuration.Lines)
            {
                B1UserObjectLine udoLine = child.Lines.Add();
                udoLine["U_BOY_CAP"].ValueAsString = line.Caption;
                udoLine["U_BOY_TYPE"].ValueAsString = line.Function;
                if (warnForMissingConfigurations && !string.IsNullOrEmpty(line.UniversalFunction) && !UniversalFunctionController.ExistUniversalFunction(line.UniversalFunction))
                {
                    Notification.MessageBox(string.Format(Translation.UniversalFunctionForConfigurationDoesNotExist, configuration.Code, line.UniversalFunction));
                }
                udoLine["U_BOY_UF"].ValueAsString = line.UniversalFunction;
            }
            udo.Add();
        }

        private static string MakeNameFileSafe(string filename)
        {
            // Each invalid character is replaced by '_' in turn, starting from the full name.
            return Path.GetInvalidFileNameChars().Aggregate(filename, (current, invalidFileNameChar) => current.Replace(invalidFileNameChar, '_'));
        }

        public static void Duplicate(B1Form eventForm, string matrixLineUid)
        {
            // The data is read before the switch to add mode and written back after it, so the add
            // form starts with a copy of the configuration shown.
            MultiButtonConfiguration multiButtonConfiguration = GetFormData(eventForm);
            eventForm.SwitchToAdd();
            SetFormData(eventForm, multiButtonConfiguration, matrixLineUid);
        }

        public static void Import(string path, B1Form eventForm, string matrixLineUid)
        {
            MultiButtonConfiguration multiButtonConfiguration = GetXmlData(path);
            SetFormData(eventForm, multiButtonConfiguration, matrixLineUid);
        }

        /// <summary>
        /// Returns false for any file that fails to load, and true if the root element appears
        /// anywhere in it.
        /// </summary>
        public static bool IsMultiButtonConfiguration(string path)
        {
            var xml = new XmlDocument();
            xml.XmlResolver = null;
            try
            {
                xml.Load(path);
                return xml.GetElementsByTagName(XmlStructure.Root).Count != 0;
            }
            catch 
            {
                return false;
            }
        }

        public static List<MultiButtonConfiguration> GetConfigurationsFromFolder(string folderPath)
        {
            // Only files directly in the folder are checked. Each matching file is loaded twice,
            // once to test it and once to parse it, and a parse error stops the whole list.
            return Directory.GetFiles(folderPath).Where(IsMultiButtonConfiguration).Select(GetXmlData).ToList();
        }
    }

    /// <summary>
    /// Outcome of ImportAll: whether the user stopped it, and old-to-new code pairs for
    /// configurations that got a new code.
    /// </summary>
    public class ImportResult
    {
        public bool Canceled { get; private set; }
        public List<KeyValuePair<string, string>> NewCodeMappings { get; private set; }

        public ImportResult(bool canceled, List<KeyValuePair<string, string>> newCodeMappings)
        {
            Canceled = canceled;
            NewCodeMappings = newCodeMappings;
        }
    }
}
