using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using SBO.DI;
using SBO.UI;
using SBO.UI.FormItems;
using UniversalFunctions.Model;

namespace UniversalFunctions.Control
{
    /// <summary>
    /// Moves universal-function batches to and from XML files (root BOY_UFBATCH_CONFIG), one batch
    /// a file: the one on the batch setup form, or several at once to a folder and from files.
    /// </summary>
    public static class UniversalFunctionBatchImportExportController
    {
        private const string Table = "@BOY_41_UFBATCHES";

        /// <summary>
        /// Whether the file is XML with a batch in it.
        /// </summary>
        public static bool IsUfBatchXmlFile(string path)
        {
            var xml = new XmlDocument { XmlResolver = null };
            try
            {
                xml.Load(path);
                return xml.DocumentElement != null && xml.DocumentElement.Name == UniversalFunctionBatch.XmlRootName;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The batch in the file.
        /// </summary>
        public static UniversalFunctionBatch GetXmlData(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (UniversalFunctionBatch)new XmlSerializer(typeof(UniversalFunctionBatch)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Puts the batch of the file on the form; it is stored when the user adds it. A code that
        /// a batch already has is replaced by a new one.
        /// </summary>
        public static void Import(string path, B1Form eventForm)
        {
            UniversalFunctionBatch configuration = GetXmlData(path);
            if (UniversalFunctionBatchController.GetConfiguration(configuration.Code) != null)
            {
                configuration.Code = UniversalFunctionBatchController.GetNextCode();
            }

            eventForm.DBDatasources[Table].FillFromObject(configuration);
        }

        /// <summary>
        /// Writes the batch on the form (saved or not) to the file.
        /// </summary>
        public static void Export(B1Form eventForm, string path)
        {
            SetXmlData(path, B1DBDatasource.ObjectGenerator<UniversalFunctionBatch>.GetCurrentRecord(eventForm.DBDatasources[Table]));
        }

        /// <summary>
        /// Writes each batch to its own file "UF Batch - code (name).xml" in the folder.
        /// </summary>
        public static void ExportAll(string folder, IEnumerable<UniversalFunctionBatch> configurations)
        {
            Directory.CreateDirectory(folder);
            foreach (UniversalFunctionBatch configuration in configurations)
            {
                string fileName = string.Format("UF Batch - {0} ({1}).xml", configuration.Code, configuration.Name);
                fileName = Path.GetInvalidFileNameChars().Aggregate(fileName, (current, invalid) => current.Replace(invalid, '_'));
                SetXmlData(Path.Combine(folder, fileName), configuration);
            }
        }

        /// <summary>
        /// Adds the batches to the company; one whose code is taken gets a new code.
        /// </summary>
        public static void ImportAll(IEnumerable<UniversalFunctionBatch> configurations)
        {
            foreach (UniversalFunctionBatch configuration in configurations)
            {
                if (UniversalFunctionBatchController.GetConfiguration(configuration.Code) != null)
                {
                    configuration.Code = UniversalFunctionBatchController.GetNextCode();
                }

                B1UserObject.AddUdoEntry(configuration);
                // Read again after each batch, so a later file with the same code sees it taken.
                UniversalFunctionBatchController.Refresh();
            }
        }

        private static void SetXmlData(string path, UniversalFunctionBatch configuration)
        {
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(UniversalFunctionBatch)).Serialize(stream, configuration);
            }
        }
    }
}
