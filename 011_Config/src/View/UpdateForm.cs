using Config.Controller;
using Config.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;

namespace Config.View
{
    /// <summary>
    /// The notice of a newer version in the licence (BOY_SOLVABEX_UPDATE), opened by creating it:
    /// the running and the new version; "Skip this version" stops the notice for this user and
    /// version.
    /// </summary>
    public class UpdateForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_SOLVABEX_UPDATE";
        private const string Skip = "BOY_B1";

        public UpdateForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// Opens the notice for the licence's highest released version.
        /// </summary>
        public UpdateForm()
            : base(Addon.AddonData)
        {
            var form = new B1Form(Translation.UpdateAvailable, FormType, BoFormBorderStyle.fbs_Fixed, 360, 150);
            form.StaticTexts.Add("BOY_S1", string.Format(Translation.ANewVersionIsAvailable, AddonData.AddonHumanName, Addon.License.HighestVersionNotInBeta, AddonData.AssemblyVersion), 340).Move(5, 5);
            form.Buttons.AddBottomRight(Skip, Translation.SkipThisVersion, 120);
            form.Buttons.AddCancel();
            form.UnFreeze();
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Skip))
            {
                AutomaticUpdateController.AddExcludedVersion();
                eventForm.Close();
            }
        }
    }
}
