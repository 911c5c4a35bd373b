/*
 * Opens this form from its menu, sends the client's help menu to context help for the form the
 * event came from, and dispatches this form's button presses to controllers. Menu events act only
 * on the before-action pass. Item events act only on the after-action press on this form type.
 * OpenForm adds the buttons from one table of IDs and captions, stacking each below the previous
 * one, so the on-screen order is the table order.
 */
using Config.Controller;
using Config.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace Config.View
{
    /// <summary>
    /// Help and troubleshooting (BOY_SOLVABEX_HANDT, menu BOY_SOLVABEX_HELP_AND_TROUB): the
    /// vendor's links, the help file, the update check and the reset of the cached form XML. The
    /// client's help menu (275) opens the help page of the active add-on form.
    /// </summary>
    public class HelpAndTroubleshootingForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_SOLVABEX_HANDT";
        public const string Menu = "BOY_SOLVABEX_HELP_AND_TROUB";
        /// <summary>
        /// The client's own help menu ID. Handling it here lets the add-on answer help requests for
        /// the form it came from.
        /// </summary>
        private const string ClientHelpMenu = "275";

        /// <summary>
        /// Button item IDs. The switch in EventItem and the table in OpenForm must use the same
        /// constants.
        /// </summary>
        private struct Button
        {
            public const string Support = "BOY_B1";
            public const string Forum = "BOY_B2";
            public const string SuggestAFeature = "BOY_B3";
            public const string Website = "BOY_B4";
            public const string Manual = "BOY_B5";
            public const string ELearning = "BOY_B6";
            public const string Faq = "BOY_B7";
            public const string YouTube = "BOY_B8";
            public const string Help = "BOY_B9";
            public const string CheckForUpdate = "BOY_B10";
            public const string ResetXml = "BOY_B11";
        }

        public HelpAndTroubleshootingForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // After-action menu events return here, so each menu is handled once per click.
            if (!pVal.BeforeAction)
            {
                return;
            }

            if (pVal.MenuUID == Menu)
            {
                OpenForm();
            }
            else if (pVal.MenuUID == ClientHelpMenu && eventForm != null)
            {
                // With no event form there is nothing to look help up for, so the help menu is
                // ignored in that case. A missing help page shows a message box instead of leaving
                // the event handler as an exception.
                try
                {
                    HelpController.ActivateContextSensitiveHelp(AddonData, pVal, eventForm);
                }
                catch (HelpNotFoundException ex)
                {
                    Notification.MessageBox(ex.Message);
                }
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Other events, presses on other forms and the before-action pass of a press all
            // return here.
            if (pVal.FormTypeEx != FormType || pVal.EventType != BoEventTypes.et_ITEM_PRESSED || pVal.BeforeAction)
            {
                return;
            }

            switch (pVal.ItemUID)
            {
                case Button.Support:
                    UrlLaunchController.LaunchOnlineSupport();
                    break;
                case Button.Forum:
                    UrlLaunchController.LaunchForum();
                    break;
                case Button.SuggestAFeature:
                    UrlLaunchController.LaunchSuggestAFeature();
                    break;
                case Button.Website:
                    UrlLaunchController.LaunchProductWebsite();
                    break;
                case Button.Manual:
                    UrlLaunchController.LaunchPrintableManual();
                    break;
                case Button.ELearning:
                    UrlLaunchController.LaunchELearning();
                    break;
                case Button.Faq:
                    UrlLaunchController.LaunchFaq();
                    break;
                case Button.YouTube:
                    UrlLaunchController.LaunchYouTubeChannel();
                    break;
                case Button.Help:
                    try
                    {
                        // The help counter rises before the help is opened, so attempts that find
                        // no help are counted too.
                        Module.FeedbackHelpCount++;
                        HelpController.ActivateHelp(AddonData);
                    }
                    catch (HelpNotFoundException ex)
                    {
                        Notification.MessageBox(ex.Message);
                    }
                    break;
                case Button.CheckForUpdate:
                    CheckForUpdateController.CheckForUpdates(AddonData);
                    break;
                case Button.ResetXml:
                    ResetXmlController.ResetXml();
                    // The success message follows the reset; if ResetXml throws, no message is
                    // shown.
                    Notification.StatusbarSuccess(Translation.CachedFormsWereReset);
                    break;
            }
        }

        public static void OpenForm()
        {
            var form = new B1Form(SboTranslation.Help + " " + Translation.And + " " + Translation.Troubleshooting, FormType, BoFormBorderStyle.fbs_Fixed, 260, 400);
            // Each entry is an item ID and its caption. An entry added here without a matching
            // case in EventItem gives a button that does nothing.
            var buttons = new[]
            {
                new[] { Button.Support, Translation.OnlineSupport }, new[] { Button.Forum, Translation.Forum },
                new[] { Button.SuggestAFeature, Translation.SuggestAFeature }, new[] { Button.Website, Translation.ProductWebsite },
                new[] { Button.Manual, Translation.PrintableManual }, new[] { Button.ELearning, Translation.ELearning },
                new[] { Button.Faq, Translation.Faq }, new[] { Button.YouTube, Translation.YouTubeChannel },
                new[] { Button.Help, SboTranslation.Help }, new[] { Button.CheckForUpdate, Translation.CheckForUpdate },
                new[] { Button.ResetXml, Translation.ResetCachedForms }
            };
            // previous holds the last added button so the next one goes below it. The first has
            // none and gets the fixed position 15, 10.
            B1Button previous = null;
            foreach (var button in buttons)
            {
                // Each button is 220 wide inside the 260-wide form.
                var added = form.Buttons.Add(button[0], button[1], 220);
                if (previous == null)
                {
                    added.Move(15, 10);
                }
                else
                {
                    added.PlaceBelow(previous);
                }
                previous = added;
            }
            form.Buttons.AddCancel();
            form.UnFreeze();
        }
    }
}
