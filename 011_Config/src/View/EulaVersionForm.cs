/*
 * Shows the licence prompt for one version and records the acceptance when Accept is pressed. The
 * private constructor builds the items only when no cached XML was loaded. It then sets the
 * version caption on both paths, so a cached form also shows the current version. OpenForm only
 * constructs an instance, and the version is kept in a field for the item event.
 */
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
    [B1FormAttribute(FormType, B1EventTypes.ItemPressed)]
    public class EulaVersionForm : ModuleFormAdapterEx
    {
        public const string FormType = "BOY_SOLVABEX_EULA";
        private const string Accept = "BOY_B1";
        private readonly Version _version;

        private EulaVersionForm(Version version)
            : base(Translation.EndUserLicenseAgreement, BoFormBorderStyle.fbs_Fixed, 420, 200)
        {
            _version = version;
            if (!LoadedFromXml())
            {
                StaticTexts.Add("BOY_S1", string.Format(Translation.PleaseReadAndAcceptTheLicenseAgreement, Addon.AddonData.AddonHumanName), 380).Move(5, 5);
                StaticTexts.Add("BOY_S2", string.Empty, 380).PlaceBelow("BOY_S1");
                Buttons.AddBottomRight(Accept, Translation.Accept);
                Buttons.AddCancel();
            }
            StaticTexts["BOY_S2"].Caption = Translation.Version + " " + version;
            UnFreeze();
        }

        public static void OpenForm(Version version)
        {
            new EulaVersionForm(version);
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);
            if (pVal.IsItemPressed(Accept))
            {
                // Acceptance is stored before Close, so the form closes only after AcceptEula
                // returns. Cancel stores nothing.
                EulaVersionController.AcceptEula(_version);
                Close();
            }
        }
    }
}
