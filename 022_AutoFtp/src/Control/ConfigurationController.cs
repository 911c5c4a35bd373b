/*
 * Reads and writes the FTP job definitions kept in Config.xml beside the executable.
 * GetConfigurations loads each Configuration element, reads its Id, Type and Logging attributes,
 * and passes elements of type Ftp to GetFtpConfiguration, which fills the fields from child
 * elements and decrypts the password. SaveConfigurations rewrites the whole file from a list and
 * encrypts passwords with the same key. Both directions use the XmlStructure names, so a saved
 * file parses back under the same names. GetNextConfigurationId picks an Id one past the current
 * maximum for new entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using AutoFtp.Model;
using Elderix.Utilities;

namespace AutoFtp.Control
{
    public class ConfigurationController
    {
        private const string ConfigXmlFile = "Config.xml";
        /// <summary>
        /// Passed as the key to Encryption.Encrypt on save and to Encryption.Decrypt on load, so
        /// changing it changes how every stored password is read.
        /// </summary>
        private const string PasswordForYourViewingAndNoItsNotObfuscated = "ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Returns configurations in document order. A missing or unreadable file throws from Load,
        /// and a Type value other than Ftp is skipped without an entry.
        /// </summary>
        public static List<IConfiguration> GetConfigurations()
        {
            var configXml = new XmlDocument();
            // With the resolver set to null, Load does not fetch DTDs or external entities that
            // the file refers to.
            configXml.XmlResolver = null;

            configXml.Load(Path.Combine(Application.StartupPath, ConfigXmlFile));

            var configurations = new List<IConfiguration>();

            foreach (XmlNode configuration in configXml.GetElementsByTagName(XmlStructure.ConfigurationTag))
            {
                // Id and Type are read without a guard, so a missing attribute or a non-numeric
                // value throws and stops the loading of all configurations.
                var id = Convert.ToInt32(configuration.Attributes[XmlStructure.IdAttribute].Value);
                // Logging defaults to on. If the attribute is absent, the null Attributes lookup
                // throws and the empty catch keeps true; a value Convert.ToBoolean can't parse
                // also keeps true.
                var logging = true;

                try
                {
                    logging = Convert.ToBoolean(configuration.Attributes[XmlStructure.LogginAttribute].Value);
                }
                catch { }

                // The integer is cast straight to the enum, so a number with no matching member
                // passes here and is only dropped by the switch below.
                var configurationType = (ConfigurationType) (Convert.ToInt32(configuration.Attributes[XmlStructure.TypeAttribute].Value));

                switch (configurationType)
                {
                    case ConfigurationType.Ftp:

                        configurations.Add(GetFtpConfiguration(id, logging, configurationType, configuration));

                        break;
                }
            }

            return configurations;
        }

        /// <summary>
        /// Example: Ids 1, 3 and 7 give 8, and an empty list gives 1. Gaps are never reused.
        /// </summary>
        public static int GetNextConfigurationId(List<FtpConfiguration> existing)
        {
            if (existing.Count > 0)
                return existing.Max(x => x.Id) + 1;

            return 1;
        }

        /// <summary>
        /// Each local starts with the value used when its element is absent. Child elements with
        /// unknown names are ignored, and when an element repeats, the last one wins.
        /// </summary>
        private static IConfiguration GetFtpConfiguration(int id, bool logginEnabled, ConfigurationType type, XmlNode configuration)
        {
            var name = "New configuration";
            var server = string.Empty;
            var port = 21;
            var username = string.Empty;            
            var password = string.Empty;
            var remoteFolder = string.Empty;
            var localFolder = string.Empty;
            var filter = string.Empty;
            var uploadArchive = string.Empty;
            var errorFolder = string.Empty;
            OperationType operation = OperationType.Download;

            var usePassive = false;

            foreach(XmlNode node in configuration.ChildNodes)
            {
                switch(node.Name)
                {
                    case XmlStructure.Name:
                        name = node.InnerText;
                        break;

                    case XmlStructure.Server:
                        server = node.InnerText;
                        break;

                    case XmlStructure.Port:
                        // A non-numeric Port throws a FormatException out of GetConfigurations.
                        port = Convert.ToInt32(node.InnerText);

                        break;

                    case XmlStructure.Username:

                        username = node.InnerText;

                        break;

                    case XmlStructure.Password:

                        try
                        {
                            // An empty element leaves the password empty, which matches what
                            // SaveConfigurations writes for a configuration with no password. A
                            // decryption failure is rethrown with the original exception text in
                            // the message.
                            if (!string.IsNullOrEmpty(node.InnerText))
                                password = Encryption.Decrypt(node.InnerText, PasswordForYourViewingAndNoItsNotObfuscated);

                            break;
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Could not load password: " + ex);
                        }

                    case XmlStructure.RemoteFolder:
                        remoteFolder = node.InnerText;
                        break;

                    case XmlStructure.LocalFolder:
                        localFolder = node.InnerText;
                        break;

                    case XmlStructure.UploadArchiveFolder:
                        uploadArchive = node.InnerText;
                        break;

                    case XmlStructure.UploadErrorFolder:
                        errorFolder = node.InnerText;
                        break;

                    case XmlStructure.Filter:
                        filter = node.InnerText;
                        break;

                    case XmlStructure.Operation:

                        // As with Type, the number is cast without checking that it names an
                        // OperationType member.
                        operation = (OperationType)Convert.ToInt32(node.InnerText);

                        break;

                    case XmlStructure.UserPassive:

                        // Only an exact uppercase "Y" turns passive mode on; "y", "true" or any
                        // other text gives false.
                        usePassive = node.InnerText == "Y";

                        break;
                }
            }

            return new FtpConfiguration(id, type, server, port, username, password, remoteFolder, localFolder, uploadArchive, errorFolder, filter, logginEnabled, operation, name, usePassive);
        }

        /// <summary>
        /// Overwrites Config.xml with exactly the given list, so any configuration left out is
        /// removed from the file.
        /// </summary>
        public static void SaveConfigurations(List<FtpConfiguration> ftpConfigurations)
        {
            // With a null encoding the writer emits UTF-8 and writes no encoding declaration.
            var sw = new XmlTextWriter(Path.Combine(Application.StartupPath, ConfigXmlFile), null);

            // Create the document
            sw.WriteStartDocument();
            sw.WriteStartElement(XmlStructure.RootTag);

            foreach (var config in ftpConfigurations)
            {
                sw.WriteStartElement(XmlStructure.ConfigurationTag);
                // Numbers use the invariant culture, and booleans are written as "true"/"false"
                // and "Y"/"N". These are the forms that the loader's Convert calls and its "Y"
                // test read back.
                sw.WriteAttributeString(XmlStructure.IdAttribute, config.Id.ToString(CultureInfo.InvariantCulture));
                sw.WriteAttributeString(XmlStructure.TypeAttribute, Convert.ToInt32(config.Type).ToString(CultureInfo.InvariantCulture));
                sw.WriteAttributeString(XmlStructure.LogginAttribute, config.LogEnabled ? @"true" : @"false");

                sw.WriteElementString(XmlStructure.Name, config.Name);
                sw.WriteElementString(XmlStructure.Server, config.Server);
                sw.WriteElementString(XmlStructure.Port, config.Port.ToString(CultureInfo.InvariantCulture));
                sw.WriteElementString(XmlStructure.Username, config.Username);

                var password = string.Empty;

                if (!string.IsNullOrEmpty(config.Password))
                    password = Encryption.Encrypt(config.Password, PasswordForYourViewingAndNoItsNotObfuscated);

                // When there is no password an empty element is written, and no encryption call is
                // made.
                sw.WriteElementString(XmlStructure.Password, password);
                sw.WriteElementString(XmlStructure.RemoteFolder, config.RemoteFolder);
                sw.WriteElementString(XmlStructure.LocalFolder, config.LocalFolder);
                sw.WriteElementString(XmlStructure.UploadArchiveFolder, config.UploadArchiveFolder);
                sw.WriteElementString(XmlStructure.UploadErrorFolder, config.UploadErrorFolder);
                sw.WriteElementString(XmlStructure.Filter, config.Filter);
                sw.WriteElementString(XmlStructure.Operation, Convert.ToInt32(config.Operation).ToString(CultureInfo.InvariantCulture));
                sw.WriteElementString(XmlStructure.UserPassive, config.UsePassive ? "Y" : "N");

                sw.WriteEndElement();
            }

            sw.WriteEndElement();

            sw.WriteEndDocument();
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Element and attribute names shared by the loader and the writer. Renaming one here
        /// changes both sides, so a file saved under the old name falls back to that field's
        /// default on the next load.
        /// </summary>
        struct XmlStructure
        {
            public const string RootTag = "Configurations";            

            public const string ConfigurationTag = "Configuration";

            public const string IdAttribute = "Id";
            public const string TypeAttribute = "Type";
            public const string LogginAttribute = "Logging";

            public const string Name = "Name";
            public const string Server = "Server";
            public const string Port = "Port";
            public const string Username = "Username";
            public const string Password = "Password";
            public const string RemoteFolder = "RemoteFolder";
            public const string LocalFolder = "LocalFolder";
            public const string UploadArchiveFolder = "UploadArchiveFolder";
            public const string UploadErrorFolder = "UploadErrorFolder";
            public const string Filter = "Filter";

            public const string Operation = "Operation";
            public const string UserPassive = "UserPassive";
        }
    }
}
