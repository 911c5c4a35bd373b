/*
 * Registers a plugin package file in the database. RegisterPlugin unzips the file to a temporary
 * folder and reads Reg.xml from its root through GetRegistrationXml. It checks that xml with
 * ValidatePluginXml and, if valid, stores the metadata together with the original zip bytes
 * through VelreVikDatabaseController.AddOrUpdatePlugin. Re-registering the same version is
 * refused; any other version, higher or lower, replaces the stored one.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Elderix.Zip.Control;
using Config.LRF;
using Config.Model;
using SBO.UI;

namespace Config.Controller.Plugin
{
    public class RegistrationAndUploadController
    {
        /// <summary>   Registers a plugin. </summary>
        /// <param name="file"> The file. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        public static bool RegisterPlugin(string file)
        {
            // The same bytes are unzipped for inspection and later stored, so the database keeps
            // the package itself, not the extracted files.
            var data = System.IO.File.ReadAllBytes(file);
            var folder = ZipController.UnzipToTempFolder(data);
            // Reg.xml must sit at the zip's root; a copy in a subfolder counts as missing.
            var filename = folder + "\\Reg.xml";

            if (System.IO.File.Exists(filename))
            {
                // Null when the file cannot be read or deserialized, in which case
                // ValidatePluginXml returns false.
                var registartionXml = GetRegistrationXml(filename);

                if (ValidatePluginXml(registartionXml))
                {
                    Notification.StatusbarWarning(Translation.ImportingPluginToTheDatabase);

                    // The Version constructors throw on malformed PluginVersion or
                    // ParentMinVersion strings, and nothing here catches that.
                    var newPlugin = new DatabasePlugin(
                        registartionXml.PluginIdentifier,
                        registartionXml.PluginName,
                        registartionXml.PluginDescription,
                        registartionXml.PluginMoreInformation,
                        registartionXml.PluginDlls,
                        new Version(registartionXml.PluginVersion),
                        new Version(registartionXml.ParentMinVersion),
                        registartionXml.PartnerName,
                        registartionXml.PartnerEmail,
                        registartionXml.IsElderixPlugin,
                        registartionXml.PluginRequireLicense,
                        registartionXml.Is64BitPlugin);

                    // This flag also picks the success text: an existing plugin is reported as
                    // upgraded even when the new version is lower.
                    var existingPlugin = VelreVikDatabaseController.IsPluginInDatabase(newPlugin);

                    if (existingPlugin)
                    {
                        var allPlugins = VelreVikDatabaseController.GetAllPlugins();

                        var foundPlugin = allPlugins.FirstOrDefault(x => x.Identifier == newPlugin.Identifier);

                        // If it is the same nothing happens, just return
                        if (foundPlugin != null)
                        {
                            // Only equality blocks registration; with 2.1 stored, registering 2.0
                            // goes ahead and replaces it.
                            if (foundPlugin.Version == newPlugin.Version)
                            {
                                Notification.StatusbarError(Translation.PluginIsSameVersionAsTheExistingOneCurrentlyInTheDatabasePluginNotRegistrated);
                                return false;
                            }
                        }
                    }

                    VelreVikDatabaseController.AddOrUpdatePlugin(newPlugin, data);
                    Notification.StatusbarSuccess(existingPlugin ? string.Format(Translation.PluginUpgradedSuccessfullyPleaseRestartForTheChangesToTakeAffect, SBO.AddonLogic.Addon.AddonData.AddonHumanName) : Translation.PluginAddedToDatabase);

                    RemoveTempPluginFolder(folder);

                    return true;
                }
            }
            else
            {
                Notification.StatusbarError(Translation.PluginDoesNoContainRegXmlInvalidPluginStructurePluginNotRegistrated);
            }

            RemoveTempPluginFolder(folder);

            return false;
        }

        /// <summary>   Removes the temporary plugin folder. </summary>
        /// <param name="tempExtractedPluginFolder">    The temporary extracted plugin folder. </param>
        private static void RemoveTempPluginFolder(string tempExtractedPluginFolder)
        {
            if (System.IO.Directory.Exists(tempExtractedPluginFolder))
            {
                System.IO.Directory.Delete(tempExtractedPluginFolder, true);
            }
        }

        /// <summary>   Validates the plugin xml. </summary>
        /// <param name="registrationXml">  The registration xml. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        private static bool ValidatePluginXml(PluginRegistrationXml registrationXml)
        {
            // A null xml returns false with no message, as GetRegistrationXml has already reported
            // the failure.
            if (registrationXml != null)
            {
                // Elderix plugins skip the minimum parent version check.
                if (registrationXml.IsElderixPlugin)
                {
                    return true;
                }
                else
                {
                    var tempCurrentVersion = new Version(ConfigurationController.GetConfiguration().Version);
                    var specifiedParentMinVersion = new Version(registrationXml.ParentMinVersion);

                    // Comparison is by component, and a missing component counts as lower: a
                    // current version "3.1" is below a minimum of "3.1.0", so that plugin is
                    // rejected.
                    if (tempCurrentVersion >= specifiedParentMinVersion)
                    {
                        return true;
                    }
                    else
                    {
                        Notification.MessageBox(Translation.ThisPluginRequiresWithAMinimumVersionOfCurrentVersionIsNotSupportedPleaseUpgradeAndTryAgain, SBO.AddonLogic.Addon.AddonData.AddonHumanName, specifiedParentMinVersion, tempCurrentVersion, Environment.NewLine);
                    }
                }
            }

            return false;
        }

        /// <summary>   Gets the registration xml. </summary>
        /// <param name="filename"> Filename of the file. </param>
        /// <returns>   The registration xml. </returns>
        public static PluginRegistrationXml GetRegistrationXml(string filename)
        {
            // Declared outside the try so the finally block can close it even when deserialization
            // throws.
            FileStream fileStream = null;

            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(PluginRegistrationXml));
                fileStream = new FileStream(filename, FileMode.Open);

                // DTDs are ignored and no resolver is set, so Reg.xml cannot pull in external
                // entities or documents.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };

                // Disposing a reader built on a stream leaves that stream open by default, which
                // is why the finally block closes it separately.
                using (var reader = XmlReader.Create(fileStream, readerSettings))
                {
                    return (PluginRegistrationXml)serializer.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                // Any failure, including a missing file, reports the exception and returns null
                // instead of throwing.
                Notification.StatusbarError(Translation.CouldNotDeserializeTheRegistrationXmlCorruptPlugin, e);
                return null;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }
    }
}
