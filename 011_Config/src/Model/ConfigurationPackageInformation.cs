/*
 * Describes a configuration package: who created it, what it contains and which version it
 * requires. It is serialized under an "Information" XML root. The parameterless constructor lets
 * XmlSerializer create instances. The required version is kept as raw text and parsed only on
 * request.
 */
using System;
using System.Xml.Serialization;

namespace Config.Model
{
    [XmlRoot("Information")]
    public class ConfigurationPackageInformation
    {
        public ConfigurationPackageInformation()
        { }

        public ConfigurationPackageInformation(string creatorName, string creatorEmail, string creatorWeb, string description, string requiredSolvaBexVersionRaw)
        {
            CreatorName = creatorName;
            CreatorEmail = creatorEmail;
            CreatorWeb = creatorWeb;
            Description = description;
            RequiredSolvaBexVersionRaw = requiredSolvaBexVersionRaw;
        }

        [XmlElement("CreatorName")]
        public string CreatorName { get; set; }

        [XmlElement("CreatorEmail")]
        public string CreatorEmail { get; set; }

        [XmlElement("CreatorWeb")]
        public string CreatorWeb { get; set; }

        [XmlElement("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Kept as text so a malformed value still deserializes. Parse errors appear only when
        /// GetRequiredVersion is called.
        /// </summary>
        [XmlElement("RequiredSolvaBexVersionRaw")]
        public string RequiredSolvaBexVersionRaw { get; set; }

        /// <summary>
        /// Throws if RequiredSolvaBexVersionRaw is null or not a valid version string. Unlike
        /// Configuration.GetVersionObject, there is no fallback here.
        /// </summary>
        public Version GetRequiredVersion()
        {
            return new Version(RequiredSolvaBexVersionRaw);
        }
    }
}
