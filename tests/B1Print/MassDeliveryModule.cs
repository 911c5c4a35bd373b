using System.IO;
using global::B1Print.Model;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.B1Print
{
    /// <summary>
    /// Opens a custom mass delivery preview from a menu entry (BOY_TEST_MD), as the missing mass
    /// delivery form would: the customers of the company, saved per partner.
    /// </summary>
    public class MassDeliveryModule : ModuleAdapter
    {
        public MassDeliveryModule(AddonData addonData) : base(addonData)
        {
        }

        public override AddonEventFilter SetupEventFilter()
        {
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_MENU_CLICK);
            return EventFilter;
        }

        public override void SetupMenuItems()
        {
            base.SetupMenuItems();
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_TEST_MD", "Mass delivery");
        }

        public override void EventMenu(SBO.UI.Events.B1MenuEvent pVal, SBO.UI.B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            if (!pVal.BeforeAction && pVal.MenuUID == "BOY_TEST_MD")
                global::B1Print.View.MassDeliveryCustomPreviewForm.OpenForm(ReportEvent.PrintButton,
                    new MassDelivery("MD1", null, "OCRD", "134", "CardCode", "CardCode", string.Empty, string.Empty),
                    new ExecuteMassDeliveryParams(false, null),
                    "SELECT \"CardCode\", \"CardName\" FROM \"OCRD\" WHERE \"CardCode\" IN ('C20000', 'C30000') ORDER BY \"CardCode\"");
        }
    }
}
