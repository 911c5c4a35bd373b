using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using MandatoryFields.Model;
using SBO.DataAccess;
using SBO.Logging;
using SBO.UI;

namespace MandatoryFields.Control
{
    /// <summary>
    /// Imports mandatory-field configurations, one XML file each, into the module's table.
    /// </summary>
    public static class ImportExportController
    {
        /// <summary>
        /// The configurations of the XML files of a folder.
        /// </summary>
        public static List<MandatoryFieldConfiguration> GetConfigurationsFromFolder(string folder)
        {
            var serializer = new XmlSerializer(typeof(MandatoryFieldConfiguration));
            return Directory.GetFiles(folder, "*.xml").Select(file =>
            {
                using (var reader = File.OpenRead(file))
                {
                    return (MandatoryFieldConfiguration)serializer.Deserialize(reader);
                }
            }).ToList();
        }

        /// <summary>
        /// Adds each configuration, or updates the one with its code. Returns true when the import
        /// failed and has to be rolled back.
        /// </summary>
        public static bool ImportAll(List<MandatoryFieldConfiguration> configurations)
        {
            try
            {
                foreach (var configuration in configurations)
                {
                    if (DataLayer.ObjectGenerator<MandatoryFieldConfiguration>.GetRecordByKey("Code", configuration.Code) == null)
                        DataLayer.UserTable.AddRecord(configuration);
                    else
                        DataLayer.UserTable.UpdateRecord(configuration);
                }
                return false;
            }
            catch (Exception e)
            {
                Log.WriteDefaultLogEntry("Import of mandatory-field configurations failed: " + e, LogEntryType.Error);
                Notification.StatusbarError(e.Message);
                return true;
            }
        }
    }
}
