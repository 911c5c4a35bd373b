using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SAPbobsCOM;
using SBO;
using SBO.DataAccess;
using SBO.DI.Metadata;

namespace AccountBalance.Control
{
    /// <summary>
    /// Reads the statement's settings from the row "Setup" of @BOY_KU_CONFIG. No configuration form
    /// exists for it, so a missing row or an empty field gives the defaults of <see cref="Config"/>.
    /// </summary>
    public static class ConfigurationController
    {
        public const string TableName = "BOY_KU_CONFIG";

        private const string SetupCode = "Setup";

        /// <summary>
        /// The settings as stored now; each call reads them anew.
        /// </summary>
        public static Config GetConfig()
        {
            var config = new Config();
            if (!UserDefinedTables.ExistTable(TableName))
            {
                return config;
            }

            var fields = GetFields();
            var command = new DataLayerCommand("SELECT " + string.Join(", ", fields.Select(f => "\"" + f.Key + "\"")) + " FROM \"@" + TableName + "\" WHERE \"Code\" = @Code");
            command.AddParameter("@Code", SetupCode);
            using (IDataLayerRecord record = DataLayer.GetRecord(command))
            {
                if (!record.HasRow)
                {
                    return config;
                }

                foreach (var field in fields)
                {
                    // An empty field keeps the default, so a partly filled row still gives a usable
                    // configuration.
                    string text = record.GetValueAsString(field.Key);
                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }

                    Type type = field.Value.PropertyType;
                    if (type == typeof(bool))
                    {
                        field.Value.SetValue(config, text == "Y");
                    }
                    else if (type == typeof(int))
                    {
                        field.Value.SetValue(config, record.GetValueAsInteger(field.Key));
                    }
                    else if (type == typeof(DateTime))
                    {
                        field.Value.SetValue(config, record.GetValueAsDateTime(field.Key));
                    }
                    else
                    {
                        field.Value.SetValue(config, text);
                    }
                }
            }

            return config;
        }

        /// <summary>
        /// Creates the settings table's fields: flags as Y/N, numbers, dates and texts, each with the
        /// default of <see cref="Config"/>.
        /// </summary>
        public static void SetupFields(ref bool metadataChanges)
        {
            var defaults = new Config();
            foreach (var field in GetFields())
            {
                string uid = field.Key.Substring(2);
                PropertyInfo property = field.Value;
                object value = property.GetValue(defaults);
                if (property.PropertyType == typeof(bool))
                {
                    UserDefinedFields.AddAlphaRegular(TableName, uid, property.Name, 1, (bool)value ? "Y" : "N", false, ref metadataChanges);
                }
                else if (property.PropertyType == typeof(int))
                {
                    UserDefinedFields.AddNumeric(TableName, uid, property.Name, 11, Convert.ToString(value), false, ref metadataChanges);
                }
                else if (property.PropertyType == typeof(DateTime))
                {
                    UserDefinedFields.AddDate(TableName, uid, property.Name, ref metadataChanges);
                }
                else
                {
                    UserDefinedFields.AddAlphaRegular(TableName, uid, property.Name, 254, ref metadataChanges);
                }
            }
        }

        // The settings' fields by name (U_…), in the order of the Config class.
        private static List<KeyValuePair<string, PropertyInfo>> GetFields()
        {
            return typeof(Config).GetProperties()
                .Select(p => new KeyValuePair<string, PropertyInfo>(((B1Field)p.GetCustomAttributes(typeof(B1Field), false).Single()).Uid, p))
                .ToList();
        }
    }
}
