/*
 * XML shape of a plugin registration under a "Plugin" root. It uses public fields that
 * XmlSerializer reads and writes directly. The fields parallel DatabasePlugin, but versions are
 * kept as text and the license flag is named PluginRequireLicense. Boolean elements missing from
 * the XML deserialize as false.
 */
using System.Xml.Serialization;

namespace Config.Model
{
    [XmlRoot("Plugin")]
    public class PluginRegistrationXml
    {
        [XmlElement("PluginIdentifier")]
        public string PluginIdentifier;

        [XmlElement("PluginName")]
        public string PluginName;

        [XmlElement("PluginDescription")]
        public string PluginDescription;

        [XmlElement("PluginMoreInformation")]
        public string PluginMoreInformation;

        [XmlElement("PluginVersion")]
        public string PluginVersion;

        [XmlElement("PluginDlls")]
        public string PluginDlls;

        [XmlElement("PartnerName")]
        public string PartnerName;

        [XmlElement("PartnerEmail")]
        public string PartnerEmail;

        [XmlElement("ParentMinVersion")]
        public string ParentMinVersion;

        [XmlElement("IsElderixPlugin")]
        public bool IsElderixPlugin;

        [XmlElement("PluginRequireLicense")]
        public bool PluginRequireLicense;

        [XmlElement("Is64BitPlugin")]
        public bool Is64BitPlugin;
    }
}
