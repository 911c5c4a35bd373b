/*
 * Starts the add-on through Start.Run with scripted actions and checks the framework's start, its
 * licence check and how it reports faults. FailingModule adds a menu entry whose after-action
 * handler throws an InvalidOperationException with a given message, so tests can raise a fault
 * from inside a module. One test changes the B1_DB environment variable and restores it
 * afterwards. Another watches for the error window from a second thread and closes it so the run
 * can finish.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SBO.AddonLogic;
using SBO.AddonLogic.View;
using SBO.AddonLogic.Model;
using SBO.DataAccess;
using SBO.UI;
using SBO.UI.Events;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// A module whose menu entry fails, as a module's handler can.
    /// </summary>
    public class FailingModule : ModuleAdapter
    {
        private readonly string _message;

        public FailingModule(AddonData addonData, string message) : base(addonData)
        {
            _message = message;
        }

        public override AddonEventFilter SetupEventFilter()
        {
            return EventFilter;
        }

        public override void SetupMenuItems()
        {
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_TEST_FAIL", "Fail");
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // Throws only in the after-action pass, with the message given to the constructor.
            if (pVal.MenuUID == "BOY_TEST_FAIL" && !pVal.BeforeAction)
                throw new InvalidOperationException(_message);
        }
    }

    /// <summary>
    /// The add-on's start on the stand-ins: framework tables and menus, the licence path, events
    /// reaching modules, and the shut-down.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void Start_sets_up_the_framework_refuses_the_licence_and_ends_on_quit()
        {
            // "menus" writes the menu tree into the output, where the brand and the form spy entry
            // are searched.
            var output = Start.Run(addonData => new AddonModules(), "menus", "quit");

            Assert.Contains("TORLAVIK", output);
            Assert.Contains(SboFunctionMenuItems.FormSpy, output);
            Assert.Contains("No valid license", output);
            // Each framework table must be registered exactly once in OUTB.
            foreach (var table in new[] { "BOY_SBO_LICASSN", "BOY_SBO_LICDATA", "BOY_SBO_LICCONF", "BOY_SBO_DBINFO", "BOY_SBO_FEEDBACK", "BOY_SBO_PARTNER", "BOY_SBO_QUERYCACHE" })
                Assert.Equal(1, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM OUTB WHERE TableName = '" + table + "'", SBO.QueryParsingOptions.NoConversion));
            Assert.Equal(SBOLicense.SboLicenseStatus.NotValid, Addon.License.Status);
        }

        [Fact]
        public void A_known_error_of_the_connection_is_shown_as_its_message()
        {
            var db = Environment.GetEnvironmentVariable("B1_DB");
            // The appended database name makes the connection fail with a known error, whose text
            // the start shows in parentheses.
            Environment.SetEnvironmentVariable("B1_DB", (db ?? "Server=127.0.0.1;User ID=b1;Password=b1") + ";Database=b1[66000-84]");
            try
            {
                Assert.Contains("(Connection string is not valid)", Start.Run(addonData => new AddonModules(), "quit"));
            }
            finally
            {
                // Restores the earlier value even when the assertion fails; a null value removes
                // the variable again.
                Environment.SetEnvironmentVariable("B1_DB", db);
            }
        }

        [Fact]
        public void The_demo_licence_forms_send_button_checks_the_sign_up()
        {
            var output = Start.Run(addonData => new AddonModules(), "open BOY_SBO_DEMOLICENSE", "press BOY_SBO_DEMOLICENSE BOY_43", "quit");
            // Pressing BOY_43 on the empty form reports the missing company name.
            Assert.Contains("[status:error] Please provide: Company name", output);
        }

        [Fact]
        public void A_fault_in_a_module_handler_is_shown_as_its_known_error()
        {
            var output = Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new FailingModule(addonData, "The RPC server is unavailable"));
                return modules;
            }, "menu BOY_TEST_FAIL", "quit");
            // The known message reaches a message box rather than the error window.
            Assert.Contains("[messagebox]", output);
            Assert.Contains("RPC server", output);

            // Such form errors are suppressed, while the RPC message above is not suppressed and
            // is shown.
            Assert.True(Addon.ErrorWasSuppressed(new Exception("Form - Invalid Form")));
            Assert.False(Addon.ErrorWasSuppressed(new Exception("The RPC server is unavailable")));
        }
    
        [Fact]
        public void An_unknown_fault_opens_the_error_window()
        {
            string shown = null;
            var closer = new Thread(() =>
            {
                // Polls every 100 ms for at most 600 rounds, about a minute, and stops as soon as
                // a title has been taken.
                for (var i = 0; i < 600 && shown == null; i++)
                {
                    Thread.Sleep(100);
                    foreach (var form in Application.OpenForms.OfType<ErrorForm>().ToList())
                    {
                        shown = form.Text;
                        // BeginInvoke runs Close on the thread that owns the form, as Windows
                        // Forms requires.
                        form.BeginInvoke(new Action(form.Close));
                    }
                }
            }) { IsBackground = true };
            closer.Start();
            Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new FailingModule(addonData, "Something nobody expected"));
                return modules;
            }, "menu BOY_TEST_FAIL", "quit");
            // The window's title names the add-on; shown stays null if no error window opened in
            // time.
            Assert.Contains("Test Add-on", shown);
        }
    }
}
