/*
 * Runs the add-on in a scripted client session through Start.Run, using text actions such as open,
 * set, select, press, key, menu, dump and quit, and checks the printed output and the
 * configuration and order tables. Each test first writes the single configuration row through
 * Configure, switching on only the features it uses. It then runs one or more sessions, asserts on
 * the dumped form and item lines, and ends with Configure() so that no switch stays on for the
 * next test. Run registers AmountDueModule before the toolbox module, so payment forms have an
 * amount for the toolbox's payment functions to use.
 */
using System.Linq;
using System.Text.RegularExpressions;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.Toolbox
{
    /// <summary>
    /// The client's part of the payment means window (146/196): once loaded it shows the payment's
    /// amount due (field 46), before the add-on's handlers of the load.
    /// </summary>
    public class AmountDueModule : ModuleAdapter
    {
        public AmountDueModule(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Adds the form load event for the two payment form types to the module's filter.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_LOAD, new[] { "146", "196" });
            return EventFilter;
        }

        public override void EventItem(SBO.UI.Events.B1ItemEvent pVal, SBO.UI.B1Form eventForm)
        {
            // The base handler runs first. The amount is written only while the form is loading,
            // so later item events on the same form leave field 46 alone.
            base.EventItem(pVal, eventForm);
            if (pVal.IsFormLoading())
                eventForm.EditTexts["46"].String = "1250.00";
        }
    }

    /// <summary>
    /// The toolbox: its configuration form and its functions on the client's forms, each acting
    /// only while switched on.
    /// </summary>
    public class ToolboxTests
    {
        /// <summary>
        /// Builds a fresh module list for each session and returns everything the session printed.
        /// Tests search this text for dump lines and messages.
        /// </summary>
        private static string Run(params string[] actions)
        {
            return Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new AmountDueModule(addonData));
                modules.Add(new global::Toolbox.Module(addonData));
                return modules;
            }, actions);
        }

        /// <summary>
        /// The configuration row with only the given switches on ("U_BOY_…" = 'Y'), as the next
        /// start reads it.
        /// </summary>
        private static void Configure(params string[] switchesOn)
        {
            // Opens the connection DataLayer uses before the first query of a test.
            Host.Connect();
            // The add-on makes its table at start.
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'BOY_TOOLBOX_CONFIG'", QueryParsingOptions.NoConversion) == 0)
                Run("quit");
            // Removes every configuration row and inserts exactly one, 'Setup', so the switch
            // UPDATEs without WHERE and Flag's lookup by Code all act on that row. U_BOY_PWLEN 12
            // is why the password tests expect 12 characters.
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_TOOLBOX_CONFIG\"", QueryParsingOptions.NoConversion);
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_TOOLBOX_CONFIG\" (\"Code\", \"Name\", \"U_BOY_PWLEN\") VALUES ('Setup', 'Setup', 12)", QueryParsingOptions.NoConversion);
            // Each switch is its own UPDATE setting that column to 'Y'. Columns not named keep
            // whatever value the INSERT left them.
            foreach (var field in switchesOn)
                DataLayer.ExecuteCommand("UPDATE \"@BOY_TOOLBOX_CONFIG\" SET \"" + field + "\" = 'Y'", QueryParsingOptions.NoConversion);
        }

        private static void Option(string field, string value)
        {
            // Writes non-switch settings, such as a tab number or an account, on the same single
            // row.
            DataLayer.ExecuteCommand("UPDATE \"@BOY_TOOLBOX_CONFIG\" SET \"" + field + "\" = '" + value + "'", QueryParsingOptions.NoConversion);
        }

        private static string Flag(string field)
        {
            return DataLayer.GetValueAsString("SELECT \"" + field + "\" FROM \"@BOY_TOOLBOX_CONFIG\" WHERE \"Code\" = 'Setup'", QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void The_configuration_form_saves_the_switches_and_options_of_each_tab()
        {
            Configure();
            var output = Run("menu BOY_TOOLBOX_CONFIG",
                "check BOY_TOOLBOX_CONFIG BOY_10", "set BOY_TOOLBOX_CONFIG BOY_12 16",
                "press BOY_TOOLBOX_CONFIG BOY_F_2", "check BOY_TOOLBOX_CONFIG BOY_20",
                "press BOY_TOOLBOX_CONFIG BOY_F_5", "check BOY_TOOLBOX_CONFIG BOY_50", "select BOY_TOOLBOX_CONFIG BOY_50T 4", "set BOY_TOOLBOX_CONFIG BOY_50A 1010",
                "press BOY_TOOLBOX_CONFIG BOY_F_7", "check BOY_TOOLBOX_CONFIG BOY_80",
                "press BOY_TOOLBOX_CONFIG 1", "dump BOY_TOOLBOX_CONFIG", "quit");
            // After pressing 1, the form must be back in OK mode with the last folder clicked,
            // BOY_F_7, still shown.
            Assert.True(output.Contains("mode=fm_OK_MODE pane=7"), output);
            Assert.Equal("Y", Flag("U_BOY_PWGEN"));
            Assert.Equal("16", Flag("U_BOY_PWLEN"));
            Assert.Equal("Y", Flag("U_BOY_DIMS"));
            Assert.Equal("Y", Flag("U_BOY_PMIN"));
            Assert.Equal("4", Flag("U_BOY_PMINTAB"));
            Assert.Equal("1010", Flag("U_BOY_PMINACT"));
            Assert.Equal("Y", Flag("U_BOY_ARROW"));
            // BOY_80 was ticked but no line-search check box was, so saving stores 'N' for
            // U_BOY_LINES.
            Assert.Equal("N", Flag("U_BOY_LINES"));
            Configure();
        }

        [Fact]
        public void Purchasing_units_are_copied_to_sales_on_the_item_form_only_when_switched_on()
        {
            // One script for both runs. 150 is opened, 66, 54 and 61 are filled, combo 51 gets kg
            // and then pcs, combo 75 gets kg, and BOY_UP_1 is pressed.
            var actions = new[]
            {
                "open 150", "set 150 66 Box", "set 150 54 2", "set 150 61 10", "select 150 51 kg", "select 150 51 pcs", "select 150 75 kg",
                "press 150 BOY_UP_1", "dump 150", "quit"
            };
            Configure("U_BOY_DIMS");
            var output = Run(actions);
            // With the switch on, the run ends with 51 at kg, 66's Box in 37 and 61's 10 in 99.
            Assert.True(output.Contains("[item] 51 it_COMBO_BOX \"kg\""), output);
            Assert.True(output.Contains("[item] 37 it_EDIT \"Box\""), output);
            Assert.True(output.Contains("[item] 99 it_EDIT \"10\""), output);

            Configure();
            output = Run(actions);
            // With the switch off, 51 keeps pcs, the last value chosen in it, and 37 never
            // receives Box.
            Assert.True(output.Contains("[item] 51 it_COMBO_BOX \"pcs\""), output);
            Assert.False(output.Contains("[item] 37 it_EDIT \"Box\""), output);
        }

        [Fact]
        public void The_password_button_on_the_partner_form_writes_a_password_of_the_set_length()
        {
            Configure("U_BOY_PWGEN", "U_BOY_PWBTN");
            var output = Run("open 134 C20000", "press 134 BOY_UP_1", "dump 134", "quit");
            // Twelve letters or digits, the length stored by Configure.
            Assert.True(Regex.IsMatch(output, "\\[item\\] 185 it_EDIT \"[A-Za-z0-9]{12}\""), output);

            // A password already there is only replaced once the user agrees.
            output = Run("open 134 C20000", "set 134 185 secret", "press 134 BOY_UP_1", "dump 134", "quit");
            Assert.True(output.Contains("A password already exists"), output);
            Assert.True(Regex.IsMatch(output, "\\[item\\] 185 it_EDIT \"[A-Za-z0-9]{12}\""), output);
            Configure();
        }

        [Fact]
        public void A_changed_payment_term_is_given_to_the_open_sales_orders_of_the_partner()
        {
            // Two open ('O') orders and one closed ('C') order for C30000, all with GroupNum -1.
            // Any rows left from an earlier failed run are deleted first.
            Configure("U_BOY_PAYTRM");
            DataLayer.ExecuteCommand("DELETE FROM \"ORDR\" WHERE \"DocEntry\" IN (9101, 9102, 9103)", QueryParsingOptions.NoConversion);
            DataLayer.ExecuteCommand("INSERT INTO \"ORDR\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"DocStatus\", \"GroupNum\") VALUES (9101, 9101, 'C30000', 'O', -1), (9102, 9102, 'C30000', 'O', -1), (9103, 9103, 'C30000', 'C', -1)", QueryParsingOptions.NoConversion);
            try
            {
                // Choosing 1 in combo 75 and pressing 1 twice must report the 2 open orders and
                // completion.
                var output = Run("open 134 C30000", "set 134 5 C30000", "select 134 75 1", "press 134 1", "press 134 1", "quit");
                Assert.True(output.Contains("update the 2 open sales orders"), output);
                Assert.True(output.Contains("The update of the sales orders is complete"), output);
                // Only the open orders take the new GroupNum 1; the closed order keeps -1.
                Assert.Equal(2, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"ORDR\" WHERE \"DocEntry\" IN (9101, 9102) AND \"GroupNum\" = 1", QueryParsingOptions.NoConversion));
                Assert.Equal(-1, DataLayer.GetValueAsInteger("SELECT \"GroupNum\" FROM \"ORDR\" WHERE \"DocEntry\" = 9103", QueryParsingOptions.NoConversion));
            }
            finally
            {
                // Runs even when an assertion fails, so the inserted orders and the switches never
                // leak into other tests.
                DataLayer.ExecuteCommand("DELETE FROM \"ORDR\" WHERE \"DocEntry\" IN (9101, 9102, 9103)", QueryParsingOptions.NoConversion);
                Configure();
            }
        }

        [Fact]
        public void Forms_start_in_the_name_field_only_where_switched_on_and_again_in_find_mode()
        {
            Configure("U_BOY_BPSIN", "U_BOY_DOCSIN");
            try
            {
                var output = Run("open 134", "dump 134", "set 134 5 C30000", "menu 1281", "dump 134",
                    "open 139", "dump 139", "open 150", "dump 150", "quit");
                // The four [form] lines appear in dump order: 134 when opened, 134 after menu
                // 1281, 139, and 150.
                var forms = Regex.Matches(output, @"\[form\] [^\n]*").Cast<Match>().Select(m => m.Value).ToList();
                Assert.True(forms.Count == 4, output);
                Assert.EndsWith("focus=7", forms[0].TrimEnd());
                // Menu 1281 switches 134 to find mode, and the focus returns to 7 there as well.
                Assert.Contains("mode=fm_FIND_MODE", forms[1]);
                Assert.EndsWith("focus=7", forms[1].TrimEnd());
                Assert.EndsWith("focus=54", forms[2].TrimEnd());
                // 150 has no switch of its own, so no field gets the focus.
                Assert.DoesNotContain("focus=", forms[3]);
            }
            finally
            {
                Configure();
            }
        }

        [Fact]
        public void The_line_search_on_a_document_selects_the_next_matching_line_from_the_button_or_enter()
        {
            Configure("U_BOY_LINES");
            // Matrix 38 holds A00001, B00002 and A00003. The search text a000 matches rows 1 and 3
            // despite the case difference. The button and then Enter (key 13), twice, step 1, 3
            // and then back to 1, wrapping past the end.
            var output = Run("open 139", "select 139 3 I", "set 139 38 1 1 A00001", "set 139 38 1 2 B00002", "set 139 38 1 3 A00003",
                "set 139 BOY_97_4 a000", "press 139 BOY_97_2", "key 139 BOY_97_4 13", "key 139 BOY_97_4 13", "set 139 BOY_97_4 zz", "press 139 BOY_97_2", "quit");
            var found = Regex.Matches(output, @"Line found on position: (\d+)").Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.True(string.Join(",", found) == "1,3,1", output);
            Assert.True(output.Contains("No line containing 'zz' was found"), output);

            Configure();
            output = Run("open 139", "dump 139", "quit");
            // With the switch off, the search field is never added to the form.
            Assert.False(output.Contains("BOY_97_4"), output);
        }

        [Fact]
        public void The_refresh_button_on_unpaid_foreign_currency_reselects_the_chosen_type()
        {
            Configure("U_BOY_OPENUP");
            // Type 4 is chosen and refreshed, then type 11 is chosen and refreshed. The combo must
            // still show 11 afterwards, and the output must hold no [script] line.
            var output = Run("open 152", "select 152 3 4", "press 152 BOY_UP_1", "select 152 3 11", "press 152 BOY_UP_1", "dump 152", "quit");
            Assert.True(output.Contains("[item] BOY_UP_1 it_BUTTON \"Update\""), output);
            Assert.True(output.Contains("[item] 3 it_COMBO_BOX \"11\""), output);
            Assert.False(output.Contains("[script]"), output);

            Configure();
            output = Run("open 152", "dump 152", "quit");
            Assert.False(output.Contains("BOY_UP_1"), output);
        }

        [Fact]
        public void Payments_open_the_configured_means_with_the_amount_and_the_default_account()
        {
            Configure("U_BOY_PMIN", "U_BOY_PMINSUM", "U_BOY_PMOUT", "U_BOY_PMOUTSUM");
            Option("U_BOY_PMINTAB", "4");
            Option("U_BOY_PMINACT", "1100");
            Option("U_BOY_PMOUTTAB", "6");
            Option("U_BOY_PMOUTACT", "1200");
            var output = Run("open 146", "dump 146", "open 196", "dump 196", "quit");
            // Everything before the first type=196 in the output belongs to 146's dump, and the
            // rest to 196's dump.
            var incoming = output.Substring(0, output.IndexOf("type=196", System.StringComparison.Ordinal));
            var outgoing = output.Substring(incoming.Length);
            Assert.True(incoming.Contains("[item] 4 it_FOLDER \"\" (selected)"), output);
            // The 1250.00 written by AmountDueModule appears in 34 on 146 and in 38 on 196, next
            // to each form's configured folder and account.
            Assert.True(incoming.Contains("[item] 34 it_EDIT \"1250.00\""), output);
            Assert.True(incoming.Contains("[item] 26 it_EDIT \"1100\""), output);
            Assert.True(outgoing.Contains("[item] 6 it_FOLDER \"\" (selected)"), output);
            Assert.True(outgoing.Contains("[item] 38 it_EDIT \"1250.00\""), output);
            Assert.True(outgoing.Contains("[item] 32 it_EDIT \"1200\""), output);

            Configure();
            output = Run("open 146", "dump 146", "quit");
            // With every switch off, no folder on 146 is selected.
            Assert.False(output.Contains("(selected)"), output);
        }

        [Fact]
        public void The_arrow_keys_move_the_default_button_of_a_message_box_only_when_switched_on()
        {
            // The same script as the password test, plus one key on the message box (form 0)
            // before the dump.
            var actions = new[] { "open 134 C20000", "set 134 185 secret", "press 134 BOY_UP_1", "key 0 39", "dump 134", "quit" };
            Configure("U_BOY_PWGEN", "U_BOY_PWBTN", "U_BOY_ARROW");
            var output = Run(actions);
            // With U_BOY_ARROW on, the key moves the box's default button away from replacing, so
            // the existing password survives.
            Assert.True(output.Contains("[item] 185 it_EDIT \"secret\""), output);

            Configure("U_BOY_PWGEN", "U_BOY_PWBTN");
            output = Run(actions);
            // Without U_BOY_ARROW, the key has no effect, and the box's answer replaces the
            // password with a new 12-character one.
            Assert.True(Regex.IsMatch(output, "\\[item\\] 185 it_EDIT \"[A-Za-z0-9]{12}\""), output);
            Configure();
        }
    }
}
