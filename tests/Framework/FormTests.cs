/*
 * Builds a form of every item type in code and drives it through scripted client actions.
 * AllItemsModule registers a menu entry and an item-pressed filter for its form type, and creates
 * the form after the menu action. On each item event it switches folder panes and, when BOY_B is
 * pressed, writes every item's value to the status bar. FormTests start the add-on with that
 * module and search the recorded output for the report; they also check the framework's own form
 * spy.
 */
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SAPbouiCOM;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// A module with a form of every item type, built in code through B1Form, that reports the
    /// values the user gave when its button is pressed.
    /// </summary>
    public class AllItemsModule : ModuleAdapter
    {
        public AllItemsModule(AddonData addonData) : base(addonData)
        {
        }

        public override AddonEventFilter SetupEventFilter()
        {
            // Registers presses on BOY_TEST_ALL windows, the events that EventItem handles below.
            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, "BOY_TEST_ALL");
            return EventFilter;
        }

        public override void SetupMenuItems()
        {
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_TEST_FORM", "All items");
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // The form is built once per menu use, in the after-action pass rather than the
            // before-action pass.
            if (pVal.MenuUID != "BOY_TEST_FORM" || pVal.BeforeAction)
                return;
            var form = new B1Form("All items", "BOY_TEST_ALL", BoFormBorderStyle.fbs_Fixed, 400, 300);
            // Every item is added inside the using block, so the freeze returned by Freeze ends
            // once the grid is in place.
            using (form.Freeze())
            {
                // Each data source is added before the item bound to it. "UO" is added later, just
                // before the two option buttons that share it.
                form.UserDatasources.Add("UE", BoDataType.dt_SHORT_TEXT, 50);
                form.UserDatasources.Add("UC", BoDataType.dt_SHORT_TEXT, 10);
                form.UserDatasources.Add("UK", BoDataType.dt_SHORT_TEXT, 1);
                form.StaticTexts.Add("BOY_S", "Name", 100);
                form.EditTexts.Add("BOY_E", "Name", "UE", 100);
                var combo = form.ComboBoxes.Add("BOY_C", true, "UC", 100);
                combo.ValidValues.Add("A", "Alpha");
                combo.ValidValues.Add("B", "Beta");
                form.CheckBoxes.Add("BOY_K", "Ticked", "UK", 100);
                form.Buttons.Add("BOY_B", "Report", 80);
                form.UserDatasources.Add("UO", BoDataType.dt_SHORT_TEXT, 1);
                form.OptionBtns.Add("BOY_O1", "One", bindingDataSource: "UO");
                // BOY_O2 joins BOY_O1's group and writes into the same "UO" source, so the report
                // shows which of the two was chosen, e.g. option=2.
                form.OptionBtns.Add("BOY_O2", "Two", group: "BOY_O1", bindingDataSource: "UO");
                form.Folders.Add("BOY_F_1", "First", 1);
                // The second folder is grouped with the first. With the pane switch in EventItem,
                // pressing BOY_F_2 makes the report show pane=2, the pane where the grid sits.
                form.Folders.Add("BOY_F_2", "Second", 2, "BOY_F_1");
                form.Rectangles.Add("BOY_R", 100, 50);
                form.PictureBoxes.Add("BOY_P", string.Empty, 16, 16);
                form.LinkedButtons.Add("BOY_L", "BOY_E", BoLinkedObject.lf_BusinessPartner);
                var partners = form.DataTables.Add("DT");
                // TOP 2 limits the table to two partners, hence rows=2 in the report.
                partners.ExecuteQuery("SELECT TOP 2 CardCode, CardName FROM OCRD ORDER BY CardCode");
                form.Grids.AddToPane(2, "BOY_G", partners, 300, 100);
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Called for every item event of the form, so folder presses change the pane before
            // any report is written.
            if (pVal.FormTypeEx == "BOY_TEST_ALL")
                pVal.HandleFolderPaneSwitch(eventForm, "BOY_F");
            if (pVal.FormTypeEx == "BOY_TEST_ALL" && pVal.IsItemPressed("BOY_B"))
            {
                // The values are read from the form at press time, after the scripted set, select,
                // check and press actions.
                Notification.StatusbarSuccess(string.Format("edit={0} combo={1} check={2} option={3} pane={4} rows={5}",
                    eventForm.EditTexts["BOY_E"].Value, eventForm.ComboBoxes["BOY_C"].SelectedValue, eventForm.CheckBoxes["BOY_K"].Checked,
                    eventForm.UserDatasources["UO"].ValueAsString, eventForm.PaneLevel, eventForm.DataTables["DT"].Rows.Count));
            }
        }
    }

    /// <summary>
    /// The framework's forms on the client stand-in.
    /// </summary>
    public class FormTests
    {
        [Fact]
        public void The_form_spy_lists_the_items_of_the_form_it_was_opened_on()
        {
            var output = Start.Run(addonData => new AddonModules(), "open 134", "set 134 BOY_SPIED hello", "menu BOY_SBO_FORMSPY", "dump BOY_SBO_FORMSPY", "quit");
            // The search starts just after the spy's own header, so a match means the spy lists
            // BOY_SPIED, which was set on window 134 before the spy opened.
            Assert.True(output.IndexOf("BOY_SPIED", output.IndexOf("[form] BOY_SBO_FORMSPY") + 1) > 0, output);
        }

        [Fact]
        public void A_form_built_in_code_reads_back_what_the_user_set()
        {
            var output = Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new AllItemsModule(addonData));
                return modules;
            }, "menu BOY_TEST_FORM", "set BOY_TEST_ALL BOY_E hello", "select BOY_TEST_ALL BOY_C B", "check BOY_TEST_ALL BOY_K",
                "press BOY_TEST_ALL BOY_O2", "press BOY_TEST_ALL BOY_F_2", "press BOY_TEST_ALL BOY_B", "quit");
            // Each part of the expected line matches one scripted action above, and rows=2 matches
            // the query's limit.
            Assert.True(output.Contains("edit=hello combo=B check=True option=2 pane=2 rows=2"), output);
        }
    }
}
