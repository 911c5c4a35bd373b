/*
 * Opens the add-on's compiled HTML help file at a page chosen from the form the user is on.
 * ActivateContextSensitiveHelp maps the form's type to a page name, using the pane level for
 * report action forms. LaunchHelp then starts hh.exe on the help file in the add-on's
 * documentation folder. Forms with no mapped page are left alone, and a missing help file raises
 * HelpNotFoundException.
 */
using System;
using System.IO;
using B1Print.LRF;
using B1Print.Model;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Events;

namespace B1Print.Control
{
    /// <summary>
    ///     The help controller is in charge of showing help when the user needs it.
    /// </summary>
    public static class HelpController
    {
        /// <summary>
        /// Windows HTML Help viewer, started as an external process with the help file, and
        /// optionally a page, as its argument.
        /// </summary>
        private const string ChmHelpExecuteable = "hh.exe";
        private const string ChmFilename = @"\B1PRINT.chm";
        /// <summary>
        /// Placed between the .chm path and the page name so the viewer opens that page inside the
        /// file, e.g. C:\Docs and PrintAction.htm give C:\Docs\B1PRINT.chm::/PrintAction.htm.
        /// </summary>
        private const string ChmPageSeperator = "::/";

        /// <summary>
        /// Appends the fixed file name, which already starts with a backslash, to the folder path.
        /// A null or empty page opens the file without a page part.
        /// </summary>
        private static void LaunchHelp(string path, string page)
        {
            path = path + ChmFilename;
            if (File.Exists(path))
            {
                if (!String.IsNullOrEmpty(page))
                {
                    ExternalLauncher.Run(ChmHelpExecuteable, path + ChmPageSeperator + page);
                }
                else
                {
                    ExternalLauncher.Run(ChmHelpExecuteable, path);
                }
            }
            else
            {
                // The existence check runs before anything is launched; when the file is absent no
                // process is started and a translated message is thrown to the caller.
                throw new HelpNotFoundException(Translation.HelpNotFound);
            }
        }

        /// <summary>
        ///     Activates context sensitive help. This means the help will show the page for the current form.
        /// </summary>
        public static void ActivateContextSensitiveHelp(
            AddonData addonData,
            B1MenuEvent pVal,
            B1Form eventForm)
        {
            // Null means the form has no help page; then nothing is launched and BubbleEvent keeps
            // the value it came in with.
            string page = GetPageFromFormType(eventForm);

            if (page != null)
            {
                LaunchHelp(addonData.GetAddonDocumentationFolder(), page);
                // Set only after LaunchHelp returns, so the menu event is not passed on for
                // further handling; if LaunchHelp throws, this line is never reached.
                pVal.BubbleEvent = false;
            }
        }

        /// <summary>
        /// Maps the form's TypeEx string to a page file name and returns null for any unmatched
        /// type. Several form types share a page, e.g. BOY_85_SEL_PRINTER and the print action pane
        /// both give PrintAction.htm.
        /// </summary>
        private static string GetPageFromFormType(B1Form eventForm)
        {
            string result = null;
            switch (eventForm.TypeEx)
            {
                case "BOY_85_SWIZARD":
                    result = "StartupWizard.htm";
                    break;
                case "BOY_85_ACCTBAL":
                case "SBO_85_PROP":
                case "BOY_95_ABPRE":
                    result = "BPAccountBalancePrinting.htm";
                    break;
                case "BOY_85_REPORT_ACTION":
                    // The pane level is cast straight to ReportActionType, so the numeric pane
                    // value must match the enum value for the matching action page to open.
                    switch ((ReportActionType)eventForm.PaneLevel)
                    {
                        case ReportActionType.ShowReport:
                            result = "ShowAction.htm";
                            break;
                        case ReportActionType.PrintReport:
                            result = "PrintAction.htm";
                            break;
                        case ReportActionType.SaveReport:
                            result = "SaveAction.htm";
                            break;
                        case ReportActionType.EmailReport:
                            result = "EmailAction.htm";
                            break;
                        case ReportActionType.MultipleActions:
                            result = "MultipleAction.htm";
                            break;
                        case ReportActionType.SqlAction:
                            result = "SqlAction.htm";
                            break;
                        case ReportActionType.CreateActivity:
                            result = "CreateActivity.htm";
                            break;
                        case ReportActionType.ConditionalAction:
                            result = "ConditionalAction.htm";
                            break;
                        case ReportActionType.InternalMessage:
                            result = "InternalMessage.htm";
                            break;
                        // Any pane level not listed above, including values outside the enum,
                        // falls back to the general report actions page.
                        default:
                            result = "ReportActions.htm";
                            break;
                    }
                    break;
                case "BOY_85_STMPMANAGER":
                case "BOY_85_EXCHANGECONFIG":
                    result = "EmailAction.htm";
                    break;
                case "BOY_85_REP_CONFIG":
                    result = "ReportConfiguration.htm";
                    break;
                case "BOY_85_REP_DEF":
                    result = "ReportDefinitions.htm";
                    break;
                case "BOY_85_REP_SEL":
                case "BOY_85_SEL_ORD_ADM":
                    result = "MakingBPSelections.htm";
                    break;
                case "BOY_85_SEL_PRINTER":
                    result = "PrintAction.htm";
                    break;
                case "BOY_85_DEL_LOG":
                    result = "DeliveryLog.htm";
                    break;
                case "BOY_85_CDPC":
                    result = "MassDeliveryConfiguration.htm";
                    break;
                case "BOY_85_CDPRINT":
                case "BOY_85_CDPPF":
                    result = "MassDelivery.htm";
                    break;
                case "BOY_85_SFPRINT":
                    result = "ScheduleConfiguration.htm";
                    break;
            }
            return result;
        }
    }

    /// <summary>
    ///     Exception used when help is supposed to show but wasn't found.
    /// </summary>
    [Serializable]
    public class HelpNotFoundException : Exception
    {
        /// <summary>
        ///     Exception used when help is supposed to show but wasn't found.
        /// </summary>
        public HelpNotFoundException(string message) : base(message)
        {
        }

        /// <summary>
        ///     Exception used when help is supposed to show but wasn't found.
        /// </summary>
        protected HelpNotFoundException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
