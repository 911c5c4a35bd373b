/*
 * Plain data holder for a plugin entry. It holds identity and descriptive text, a DLL list, its
 * own version and a minimum parent version, partner contact details, and flags for Elderix origin,
 * license requirement and 64-bit build. The constructor copies each argument into the matching
 * property; note that is64BitAddon feeds Is64BitPlugin.
 */
using System;
using System.CodeDom;

namespace Config.Model
{
    public class DatabasePlugin
    {
        public string Identifier { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string MoreInformation { get; set; }

        /// <summary>
        /// A single string; its format is not defined or checked here.
        /// </summary>
        public string Dlls { get; set; }

        public Version Version { get; set; }

        /// <summary>
        /// Stored only; no comparison with any parent version happens in this class.
        /// </summary>
        public Version ParentMinVersion { get; set; }

        public string PartnerName { get; set; }

        public string PartnerEmail { get; set; }

        public bool IsElderixPlugin { get; set; }

        public bool RequireLicense { get; set; }

        public bool Is64BitPlugin { get; set; }

        public DatabasePlugin(string identifier, string name, string description, string moreInformation, string dlls, Version version, Version parentMinVersion, string partnerName, string partnerEmail, bool isElderixPlugin, bool requireLicense, bool is64BitAddon)
        {
            Identifier = identifier;
            Name = name;
            Description = description;
            MoreInformation = moreInformation;
            Dlls = dlls;
            Version = version;
            ParentMinVersion = parentMinVersion;
            PartnerName = partnerName;
            PartnerEmail = partnerEmail;
            IsElderixPlugin = isElderixPlugin;
            RequireLicense = requireLicense;
            Is64BitPlugin = is64BitAddon;
        }
    }
}
