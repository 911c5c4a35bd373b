/*
 * Reads function-button configurations from XML files and adds them to the database through the DI
 * API's general service for UDO BOY_BUTTONS_EX. GetConfigurationsFromFolder turns each matching
 * file into a Configuration via Read. ImportAll then writes each one as a new record with its
 * button lines and refreshes ConfigurationController. The XML attribute names are the UDO field
 * names, and GetValues maps a button to the same line field names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FunctionButtons.Model;
using SAPbobsCOM;
using SBO.Logging;
using SBO.UI;
using Shared.Model;

namespace FunctionButtons.Control
{
    /// <summary>
    /// Function-button configurations as XML files, one a configuration (root
    /// "FunctionButtonConfiguration" with the header fields as attributes and one "Button" element
    /// a button), read from a folder and added to UDO BOY_BUTTONS_EX.
    /// </summary>
    public static class ImportExportController
    {
        public const string RootElement = "FunctionButtonConfiguration";

        /// <summary>
        /// The configurations of the XML files of a folder; other files are passed over.
        /// </summary>
        public static List<Configuration> GetConfigurationsFromFolder(string folder)
        {
            var configurations = new List<Configuration>();
            // Only the folder itself is searched, not its subfolders.
            foreach (string file in Directory.GetFiles(folder, "*.xml"))
            {
                XElement root;
                try
                {
                    root = XDocument.Load(file).Root;
                }
                catch (Exception)
                {
                    // A file that fails to load as XML is skipped without notice, as is one whose
                    // root element has another name.
                    continue;
                }
                if (root.Name.LocalName == RootElement)
                {
                    configurations.Add(Read(root));
                }
            }
            return configurations;
        }

        /// <summary>
        /// Adds each configuration as a new entry of the UDO, under a new code. Returns true when
        /// the import failed and has to be rolled back.
        /// </summary>
        public static bool ImportAll(List<Configuration> configurations)
        {
            try
            {
                GeneralService service = ((ICompanyService)SBO.DI.Connection.SboCompany.GetCompanyService()).GetGeneralService("BOY_BUTTONS_EX");
                foreach (Configuration configuration in configurations)
                {
                    var data = (GeneralData)service.GetDataInterface(GeneralServiceDataInterfaces.gsGeneralData);
                    // The file's own Code is not used: each configuration gets a code from
                    // ConfigurationController, so importing the same file twice adds two records.
                    data.SetProperty("Code", ConfigurationController.GetNextCode());
                    data.SetProperty("Name", configuration.Name ?? string.Empty);
                    data.SetProperty("U_BOY_ACT", configuration.Active ? "Y" : "N");
                    data.SetProperty("U_BOY_FTEX", configuration.FormType ?? string.Empty);
                    data.SetProperty("U_BOY_USR", configuration.Users ?? string.Empty);
                    // The enum is stored as its number in text, which matches the one-character
                    // alphanumeric field that Module sets up.
                    data.SetProperty("U_BOY_USETTINGS", ((int)configuration.UserSettings).ToString(CultureInfo.InvariantCulture));
                    data.SetProperty("U_BOY_FW", configuration.FormWidth);
                    data.SetProperty("U_BOY_FH", configuration.FormHeight);
                    data.SetProperty("U_BOY_BW", configuration.ButtonWidth);
                    foreach (ConfigurationButton button in configuration.Buttons)
                    {
                        // Each button becomes a new line of the child table, in the order of the
                        // file's Button elements.
                        GeneralData line = data.Child("BOY_BUTTONS_EXL").Add();
                        foreach (KeyValuePair<string, string> value in GetValues(button))
                        {
                            // A null value is written as an empty string.
                            line.SetProperty(value.Key, value.Value ?? string.Empty);
                        }
                    }
                    // Each configuration is added by its own call, one after another in list
                    // order.
                    service.Add(data);
                }
                // Reached only when every Add has succeeded, so a failed import leaves
                // ConfigurationController unrefreshed.
                ConfigurationController.Refresh();
                return false;
            }
            catch (Exception e)
            {
                // Any exception, whether from the service or from setting a field, stops the loop.
                // It is logged in full, and only its message is shown in the status bar.
                Log.WriteDefaultLogEntry("Import of function button configurations failed: " + e, LogEntryType.Error);
                Notification.StatusbarError(e.Message);
                return true;
            }
        }

        private static Dictionary<string, string> GetValues(ConfigurationButton b)
        {
            return new Dictionary<string, string>
            {
                { "U_BOY_UID", b.ButtonUid }, { "U_BOY_CAP", b.Caption }, { "U_BOY_FUNC", b.Function }, { "U_BOY_UF", b.UniversalFunction },
                { "U_BOY_MB", b.MultiButton }, { "U_BOY_AOK", b.ActiveInOkMode ? "Y" : "N" }, { "U_BOY_AADD", b.ActiveInAddMode ? "Y" : "N" },
                { "U_BOY_AFIND", b.ActiveInFindMode ? "Y" : "N" }, { "U_BOY_FSTRG", b.FormattedSearchTarget }, { "U_BOY_FSCOL", b.FormattedSearchTargetColumn },
                { "U_BOY_FSID", b.FormattedSearchTargetIdentifier }, { "U_BOY_ARGS", b.Arguments }
            };
        }

        private static Configuration Read(XElement root)
        {
            // A missing attribute reads as an empty string, never as null.
            Func<XElement, string, string> text = (element, name) => (string)element.Attribute(name) ?? string.Empty;
            Func<XElement, string, int> number = (element, name) =>
            {
                int value;
                // NumberStyles.Integer allows surrounding spaces and a sign. Text that is not an
                // integer, such as "12.5" or an empty attribute, gives 0.
                return int.TryParse(text(element, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
            };
            // Active is true unless the attribute is exactly "N", so a missing attribute means
            // active. A button's three mode flags are true only for exactly "Y". UserSettings is
            // the parsed number cast to the enum without a range check, so a bad value becomes 0.
            return new Configuration
            {
                Code = text(root, "Code"),
                Name = text(root, "Name"),
                Active = text(root, "U_BOY_ACT") != "N",
                FormType = text(root, "U_BOY_FTEX"),
                Users = text(root, "U_BOY_USR"),
                UserSettings = (UserSetting)number(root, "U_BOY_USETTINGS"),
                FormWidth = number(root, "U_BOY_FW"),
                FormHeight = number(root, "U_BOY_FH"),
                ButtonWidth = number(root, "U_BOY_BW"),
                Buttons = root.Elements("Button").Select(line => new ConfigurationButton
                {
                    ButtonUid = text(line, "U_BOY_UID"),
                    Caption = text(line, "U_BOY_CAP"),
                    Function = text(line, "U_BOY_FUNC"),
                    UniversalFunction = text(line, "U_BOY_UF"),
                    MultiButton = text(line, "U_BOY_MB"),
                    ActiveInOkMode = text(line, "U_BOY_AOK") == "Y",
                    ActiveInAddMode = text(line, "U_BOY_AADD") == "Y",
                    ActiveInFindMode = text(line, "U_BOY_AFIND") == "Y",
                    FormattedSearchTarget = text(line, "U_BOY_FSTRG"),
                    FormattedSearchTargetColumn = text(line, "U_BOY_FSCOL"),
                    FormattedSearchTargetIdentifier = text(line, "U_BOY_FSID"),
                    Arguments = text(line, "U_BOY_ARGS")
                }).ToList()
            };
        }
    }
}
