using System;
using Config.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.UI;
using SBO.UI.Events;

namespace Config.View
{
    /// <summary>
    /// The licence agreement prompt (BOY_SOLVABEX_EULA) of one agreement version: Accept stores
    /// the current user's acceptance, so the prompt is not shown again for that version.
    /// </summary>
    public class EulaVersionForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_SOLVABEX_EULA";
        private const string Accept = "BOY_B1";
        private const string Version = "BOY_E1";

        public EulaVersionForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Accept))
            {
                EulaVersionController.AcceptEula(new Version(eventForm.Items[Version].ItemValue));
                eventForm.Close();
            }
        }

        public static void OpenForm(Version version)
        {
            var form = new B1Form(Translation.EndUserLicenseAgreement, FormType, BoFormBorderStyle.fbs_Fixed, 420, 200);
            form.StaticTexts.Add("BOY_S1", string.Format(Translation.PleaseReadAndAcceptTheLicenseAgreement, Addon.AddonData.AddonHumanName), 380).Move(5, 5);
            var versionText = form.EditTexts.Add(Version, Translation.Version, 100);
            versionText.PlaceBelow("BOY_S1");
            versionText.ItemValue = version.ToString();
            versionText.Enabled = false;
            form.Buttons.AddBottomRight(Accept, Translation.Accept);
            form.Buttons.AddCancel();
            form.UnFreeze();
        }
    }
}
