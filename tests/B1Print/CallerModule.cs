/*
 * Adds four test menu entries and, after a click on one of them, opens a print-and-delivery form
 * the way a calling screen would. The choices are the custom mass delivery preview over a fixed
 * partner query, the standard preview for two object types, or the partner properties filter. The
 * filter is fed a form built here in place of the account balance form. Menu clicks are the only
 * event type subscribed, and only the after-action phase of a click opens anything.
 */
using global::B1Print.Model;
using global::B1Print.View;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;

namespace Tests.B1Print
{
    /// <summary>
    /// Stands in for the screens of the first commit's callers that are missing, from menu entries:
    /// the mass delivery opening its custom preview (BOY_TEST_MD: the customers of the company),
    /// its preview of bills of materials (BOY_TEST_MDS, object type 66) and of the partners' account
    /// balances (BOY_TEST_MDA, object type 2), and the account balance form that takes the partner
    /// properties filter (BOY_TEST_AB).
    /// </summary>
    public class CallerModule : ModuleAdapter
    {
        public CallerModule(AddonData addonData) : base(addonData)
        {
        }

        public override AddonEventFilter SetupEventFilter()
        {
            // Menu clicks are the only event type added to the filter, so EventMenu is the one
            // handler this module relies on.
            EventFilter.Add(BoEventTypes.et_MENU_CLICK);
            return EventFilter;
        }

        public override void SetupMenuItems()
        {
            // The base entries are set up first, then the four test entries go under the add-on's
            // menu header with the UIDs that EventMenu compares against.
            base.SetupMenuItems();
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_TEST_MD", "Mass delivery");
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_TEST_MDS", "Mass delivery of bills of materials");
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_TEST_MDA", "Mass delivery of account balances");
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_TEST_AB", "Account balance");
        }

        public override void EventMenu(SBO.UI.Events.B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // Menu events arrive once before and once after the action; returning on the before
            // phase keeps each click from opening its form twice.
            if (pVal.BeforeAction)
                return;
            // The custom preview takes its rows from this fixed SQL (partners C20000 and C30000),
            // which the custom preview test expects to find listed and then printed.
            if (pVal.MenuUID == "BOY_TEST_MD")
                MassDeliveryCustomPreviewForm.OpenForm(ReportEvent.PrintButton,
                    new MassDelivery("MD1", null, "OCRD", "134", "CardCode", "CardCode", string.Empty, string.Empty),
                    new ExecuteMassDeliveryParams(false, null),
                    "SELECT \"CardCode\", \"CardName\" FROM \"OCRD\" WHERE \"CardCode\" IN ('C20000', 'C30000') ORDER BY \"CardCode\"");
            else if (pVal.MenuUID == "BOY_TEST_MDS")
                MassDeliveryPreviewForm.OpenForm(ReportEvent.PrintButton, new MassDelivery("MD2", "66", null, null, null, null, null, null),
                    new ExecuteMassDeliveryParams(false, null),
                    "SELECT T0.\"Code\" AS \"BoMItemCode\", T1.\"ItemName\" AS \"BoMItemName\", T0.\"TreeType\" AS \"BoMType\", 0 AS \"DocEntry\", 0 AS \"DocNum\" " +
                    "FROM \"OITT\" T0 INNER JOIN \"OITM\" T1 ON T1.\"ItemCode\" = T0.\"Code\" ORDER BY T0.\"Code\"");
            else if (pVal.MenuUID == "BOY_TEST_MDA")
                MassDeliveryPreviewForm.OpenForm(ReportEvent.PrintButton, new MassDelivery("MD3", "2", null, null, null, null, null, null),
                    new ExecuteMassDeliveryParams(false, null), "SELECT \"CardCode\", \"CardName\", 0 AS \"DocEntry\", 0 AS \"DocNum\" FROM \"OCRD\" WHERE \"CardCode\" = 'C20000'");
            else if (pVal.MenuUID == "BOY_TEST_AB")
            {
                // A fixed 300 by 150 form of the account balance form type is built here so the
                // filter has a caller to write its result back into.
                var form = new B1Form("Account balance", AccountBalanceForm.FormType, BoFormBorderStyle.fbs_Fixed, 300, 150, true);
                // Each of the three filter UIDs gets a 64-character short-text source and an edit
                // text bound to it under the same UID. With three properties and select all, the
                // filter test reads back "YYY" in the properties field and "O" in the and/or
                // field.
                foreach (string uid in new[] { AccountBalanceForm.Userdatasource.Properties, AccountBalanceForm.Userdatasource.IgnoreProperties, AccountBalanceForm.Userdatasource.PropertiesAndOr })
                {
                    form.UserDatasources.Add(uid, BoDataType.dt_SHORT_TEXT, 64);
                    form.EditTexts.Add(uid, uid, uid);
                }
                // The count is a long number rather than text; the same test expects it to read 3
                // after all three properties are ticked.
                form.UserDatasources.Add(AccountBalanceForm.Userdatasource.PropertiesCount, BoDataType.dt_LONG_NUMBER, 11);
                form.EditTexts.Add(AccountBalanceForm.Userdatasource.PropertiesCount, "Count", AccountBalanceForm.Userdatasource.PropertiesCount);
                // With "NY" as the first argument, the filter test sees the second of its three
                // properties ticked and the third unticked when the filter first opens.
                BpPropertiesForm.OpenForm(form, "NY", "O", "N");
            }
        }
    }
}
