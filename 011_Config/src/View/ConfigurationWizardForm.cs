/*
 * Opens the wizard from its menu and, on Finish, saves the submodule check boxes through the
 * module's update path before closing. OpenForm reuses the form from XML when GetFromXml returns
 * one. Otherwise it builds the form from ConfigurationForm's module items, so the items BOY_F1 and
 * BOY_F2 must exist after AddModuleItems. On both paths the configuration data source is loaded
 * with the default record before the pane is set.
 */
using Config.Controller;
using Config.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace Config.View
{
    /// <summary>
    /// The configuration wizard (BOY_SOLVABEX_SWIZARD, menu BOY_SOLVABEX_CONFIG_WIZARD): the
    /// submodules' check boxes of the main configuration; Finish saves them as the wizard's
    /// update and marks the wizard as run.
    /// </summary>
    public class ConfigurationWizardForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_SOLVABEX_SWIZARD";
        public const string Menu = "BOY_SOLVABEX_CONFIG_WIZARD";
        private const string Finish = "BOY_B1";

        public ConfigurationWizardForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // Checking BeforeAction limits the open to one of the two passes of the menu event.
            if (pVal.BeforeAction && pVal.MenuUID == Menu)
            {
                OpenForm();
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Finish))
            {
                // The counter rises before saving, and the wizard is marked as run only after
                // UpdateConfig returns. If saving throws, the mark and the Close are skipped.
                Module.FeedbackWizardCount++;
                Module.UpdateConfig(eventForm, UpdateSource.Wizard);
                ConfigurationController.MarkWizardAsRun();
                eventForm.Close();
            }
        }

        public static void OpenForm()
        {
            var form = B1Form.GetFromXml(FormType);
            if (form == null)
            {
                form = new B1Form(Translation.ConfigurationWizard, FormType, BoFormBorderStyle.fbs_Fixed, 420, 420);
                form.StaticTexts.Add("BOY_S1", Translation.ChooseTheModulesToUse, 380).Move(5, 5);
                ConfigurationForm.AddModuleItems(form);
                form.Items["BOY_F1"].Move(5, 25);
                form.Items["BOY_F2"].PlaceRightTo("BOY_F1", 0);
                form.Buttons.AddBottomRight(Finish, Translation.Finish);
                form.Buttons.AddCancel();
            }

            // The query runs on every open, including for a form loaded from XML, so the check
            // boxes show the stored default configuration.
            form.DBDatasources[ConfigurationForm.Table].Query(new B1Conditions("Code", ConfigurationController.DefaultConfigRecordCode));
            form.PaneLevel = ConfigurationForm.Panes.Usability;
            form.UnFreeze();
        }
    }
}
