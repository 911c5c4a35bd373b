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
    [B1FormAttribute(FormType, B1EventTypes.ItemPressed)]
    public class UpdateForm : ModuleFormAdapterEx
    {
        public const string FormType = "BOY_SOLVABEX_UPDATE";
        private const string Skip = "BOY_B1";

        public UpdateForm()
            : base(Translation.UpdateAvailable, BoFormBorderStyle.fbs_Fixed, 360, 150)
        {
            if (!LoadedFromXml())
            {
                StaticTexts.Add("BOY_S1", string.Empty, 340).Move(5, 5);
                Buttons.AddBottomRight(Skip, Translation.SkipThisVersion, 120);
                Buttons.AddCancel();
            }
            StaticTexts["BOY_S1"].Caption = string.Format(Translation.ANewVersionIsAvailable, Addon.AddonData.AddonHumanName, Addon.License.HighestVersionNotInBeta, Addon.AddonData.AssemblyVersion);
            UnFreeze();
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);
            if (pVal.IsItemPressed(Skip))
            {
                AutomaticUpdateController.AddExcludedVersion();
                Close();
            }
        }
    }
}
