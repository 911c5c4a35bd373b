using System.IO;
using System.Xml.Serialization;
using SBO.UI;
using SBO.UI.FormItems;

namespace DefaultData.Control
{
    using DefaultData.Model;

    /// <summary>
    /// Moves the default data shown on the configuration form to and from an XML file, so that
    /// one company's defaults can be taken to another.
    /// </summary>
    public class ImportExportController
    {
        private const string Table = "@BOY_DEFAULT_CONFIG";

        /// <summary>
        /// Writes the values on the form (saved or not) to the file.
        /// </summary>
        public void ExportToXml(B1Form eventForm, string path)
        {
            var config = B1DBDatasource.ObjectGenerator<Config>.GetCurrentRecord(eventForm.DBDatasources[Table]);
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(Config)).Serialize(stream, config);
        }

        /// <summary>
        /// Puts the values of the file on the form; they are stored when the user saves the form.
        /// </summary>
        public void ImportFromXml(string path, B1Form eventForm)
        {
            Config config;
            using (var stream = File.OpenRead(path))
                config = (Config)new XmlSerializer(typeof(Config)).Deserialize(stream);
            config.Code = Config.SetupCode;
            config.Name = Config.SetupCode;
            eventForm.DBDatasources[Table].FillFromObject(config);
        }
    }
}
