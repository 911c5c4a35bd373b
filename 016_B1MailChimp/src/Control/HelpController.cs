/*
 * Opens the add-on's compiled HTML help with hh.exe at a page chosen from the type of the form
 * that raised the help menu event. Forms without a mapped page leave the event untouched. A
 * missing help file raises HelpNotFoundException.
 */
using System;
using SBO.AddonLogic;
using SBO.Businesslogic;
using System.Runtime.Serialization;
using SBO.UI;
using SBO.UI.Events;
using System.IO;

namespace B1MailChimp.Control
{
    public static class HelpController
    {
        private const string ChmHelpExecuteable = "hh.exe";
        private const string ChmFilename = @"\B1MAILCHIMP.chm";
        private const string ChmPageSeperator = "::/";

        private static void LaunchHelp(string path, string page)
        {
            // The folder path must not end in a backslash, because ChmFilename already starts with
            // one.
            path += ChmFilename;

            if (File.Exists(path))
            {
                if (!string.IsNullOrEmpty(page))
                {
                    // hh.exe accepts "file.chm::/page.htm" to open a given page, for example
                    // ...\B1MAILCHIMP.chm::/Reports.htm.
                    ExternalLauncher.Run(ChmHelpExecuteable, path + ChmPageSeperator + page);
                }
                else
                {
                    ExternalLauncher.Run(ChmHelpExecuteable, path);
                }
            }
            else
            {
                throw new HelpNotFoundException(LRF.Translation.HelpNotFound);
            }
        }

        public static void ActivateContextSensitiveHelp(AddonData addonData, B1MenuEvent pVal, B1Form eventForm)
        {
            string page = GetPageFromFormType(eventForm);

            if (page != null)
            {
                LaunchHelp(addonData.GetAddonDocumentationFolder(), page);
                // BubbleEvent is set to false only after the help has been launched, which stops
                // further processing of the menu event. When no page is mapped, the flag is left
                // as it was.
                pVal.BubbleEvent = false;
            }
        }
        private static string GetPageFromFormType(B1Form eventForm)
        {
            string addressToHelpRoleSetup = null;
            // Only the four form types below have a page; any other type returns null.
            switch (eventForm.TypeEx)
            {
                case "BOY_18_CONF":
                    addressToHelpRoleSetup = "Configuration.htm";
                    break;
                case "BOY_18_ADDSUB":
                    addressToHelpRoleSetup = "MassAdd.htm";
                    break;
                case "BOY_18_PROF":
                    addressToHelpRoleSetup = "SingleAdd.htm";
                    break;
                case "BOY_18_REPORT":
                    addressToHelpRoleSetup = "Reports.htm";
                    break;
            }
            return addressToHelpRoleSetup;
        }
    }

    [Serializable]
    public class HelpNotFoundException : Exception
    {
        public HelpNotFoundException(string message) : base(message)
        {
        }

        /// <summary>
        /// This constructor is needed so the [Serializable] exception can be rebuilt from
        /// serialized data.
        /// </summary>
        protected HelpNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
