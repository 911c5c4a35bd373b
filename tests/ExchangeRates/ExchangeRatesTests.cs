/*
 * Runs the exchange-rate module end to end through Start.Program and checks its effects in the
 * database. Each test first calls Prepare, which writes a rate file into a temporary folder and
 * points EXCHANGE_RATES_SOURCE at it. Prepare then starts the add-on once so the module's tables
 * and configuration row exist, empties ORTT and resets the configuration fields before applying
 * the test's own additions. Tests then start the add-on again with scripted actions and read the
 * stored rates back with Rate, or search the recorded output. All tests share ORTT and the one
 * configuration row, so each relies on Prepare having reset them first.
 */
using System;
using System.IO;
using ExchangeRates.Control;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.ExchangeRates
{
    /// <summary>
    /// Exchange rates (part 015) started with the shared module: setup, the configuration form and
    /// the rates set at login and on demand, read from a local rate source.
    /// </summary>
    public class ExchangeRatesTests
    {
        /// <summary>
        /// Fixed once when the class loads, in the same yyyy-MM-dd text that Day and the SQL date
        /// comparisons use.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        /// <summary>
        /// Starts the add-on with only the BOY_VEK module and the given actions, and returns the
        /// recorded output that the assertions search.
        /// </summary>
        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_VEK" }, actions);
        }

        /// <summary>
        /// Day(0) is today and Day(-7) a week back; the rate file and the ORTT queries both use
        /// this text, so their dates match.
        /// </summary>
        private static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd");

        /// <summary>
        /// A rate source with EUR as base: USD 0.8 (EUR 1.25 in USD), GBP 1.2 (1.5), DKK 0.134
        /// (0.1675) today; a week back USD 0.8, GBP 1.0, DKK 0.134.
        /// </summary>
        private static void Prepare(string configSql)
        {
            // The folder name is fixed, so each call overwrites ECB.txt with the same lines.
            var folder = Path.Combine(Path.GetTempPath(), "rates-test");
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "ECB.txt"), new[]
            {
                "base;EUR", Day(-7) + ";USD;0.8", Day(-7) + ";GBP;1.0", Day(-7) + ";DKK;0.134",
                Today + ";USD;0.8", Today + ";GBP;1.2", Today + ";DKK;0.134"
            });
            // Set before the start below, so that start and every later one in the process read
            // this folder.
            Environment.SetEnvironmentVariable("EXCHANGE_RATES_SOURCE", folder);
            // A first start lets the module create its tables and configuration before the two
            // statements below change them.
            Run("quit");
            // Clears every stored rate, so any rate found afterwards was written by the test's own
            // inserts or a later start.
            DataLayer.ExecuteCommand("DELETE FROM \"ORTT\"", QueryParsingOptions.NoConversion);
            // configSql is appended to the SET list, so callers pass a leading comma. With
            // U_BOY_DNSRWULI left at 'N', a plain start sets rates; tests that append 'Y' get no
            // rates at login.
            DataLayer.ExecuteCommand("UPDATE \"@BOY_EXCHANGE_CONFIG\" SET \"U_BOY_SRC\" = 0, \"U_BOY_RND\" = 4, \"U_BOY_INT\" = 'D', \"U_BOY_FM\" = 0, \"U_BOY_SIF\" = 0, \"U_BOY_DWP\" = 100, \"U_BOY_PFEE\" = 0, \"U_BOY_DFEE\" = 0, \"U_BOY_DNSRWULI\" = 'N'" + configSql, QueryParsingOptions.NoConversion);
        }

        private static string Rate(string currency, int dayOffset)
        {
            // CAST to CHAR yields six decimals, so 1.25 reads "1.250000". A currency and day with
            // no row read as the empty string, which the assertions treat as "no rate".
            return DataLayer.GetValueAsString("SELECT CAST(\"Rate\" AS CHAR) FROM \"ORTT\" WHERE \"Currency\" = '" + currency + "' AND \"RateDate\" = '" + Day(dayOffset) + "'", QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void Setup_makes_the_configuration_with_the_localization_default_and_copies_the_ISO_codes()
        {
            Prepare(string.Empty);
            // Emptying the ISO code column and the configuration table makes the next start run
            // setup again, which fills both back.
            DataLayer.ExecuteCommand("UPDATE \"OCRN\" SET \"U_BOY_EXCODE\" = NULL", QueryParsingOptions.NoConversion);
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_EXCHANGE_CONFIG\"", QueryParsingOptions.NoConversion);
            Run("quit");

            // The ISO code is copied from the currency code, as USD and EUR show.
            Assert.Equal("USD", DataLayer.GetValueAsString("SELECT \"U_BOY_EXCODE\" FROM \"OCRN\" WHERE \"CurrCode\" = 'USD'", QueryParsingOptions.NoConversion));
            Assert.Equal("EUR", DataLayer.GetValueAsString("SELECT \"U_BOY_EXCODE\" FROM \"OCRN\" WHERE \"CurrCode\" = 'EUR'", QueryParsingOptions.NoConversion));
            // The company is US: the European Central Bank (0) with the fields' defaults.
            Assert.Equal("0|4|D|100", DataLayer.GetValueAsString("SELECT CONCAT_WS('|', \"U_BOY_SRC\", \"U_BOY_RND\", \"U_BOY_INT\", \"U_BOY_DWP\") FROM \"@BOY_EXCHANGE_CONFIG\" WHERE \"Code\" = 'Setup'", QueryParsingOptions.NoConversion));
        }

        [Fact]
        public void The_configuration_form_saves_settings_credentials_and_the_server_schedule()
        {
            // 'Y' keeps the starts below from setting rates at login, so only the form's actions
            // change the tables.
            Prepare(", \"U_BOY_DNSRWULI\" = 'Y'");
            // The credentials window BOY_EXCHANGE_CRE is filled and confirmed between the setting
            // actions. The last three set actions fill the schedule fields before button 1 saves.
            var output = Run(
                "menu BOY_EXCHANGE_CONFIG",
                "set BOY_EXCHANGE_CONFIG BOY_6 2",
                "set BOY_EXCHANGE_CONFIG BOY_14 5",
                "select BOY_EXCHANGE_CONFIG BOY_9 9",
                "set BOY_EXCHANGE_CRE BOY_E1 alice",
                "press BOY_EXCHANGE_CRE 1",
                "check BOY_EXCHANGE_CONFIG BOY_25",
                "set BOY_EXCHANGE_CONFIG BOY_31 errors@company.example",
                "set BOY_EXCHANGE_CONFIG BOY_20 6",
                "set BOY_EXCHANGE_CONFIG BOY_21 30",

                "press BOY_EXCHANGE_CONFIG 1",
                "quit");

            // The expected text pairs each set value with its column: U_BOY_SRC 9 from BOY_9, and
            // U_BOY_RND 2 and U_BOY_PFEE 5 from the two edits. ROUND drops the fee's decimals
            // before the values are joined.
            Assert.True("9|2|5|alice" == DataLayer.GetValueAsString("SELECT CONCAT_WS('|', \"U_BOY_SRC\", \"U_BOY_RND\", ROUND(\"U_BOY_PFEE\"), \"U_BOY_USER\") FROM \"@BOY_EXCHANGE_CONFIG\"", QueryParsingOptions.NoConversion), output);
            var id = DataLayer.GetValueAsString("SELECT \"U_BOY_CONFID\" FROM \"@BOY_EXCHANGE_CONFIG\"", QueryParsingOptions.NoConversion);
            // The schedule row is found through the configuration's U_BOY_CONFID. SUBSTRING from
            // position 12 for 5 characters takes the hour and minute out of the date-time text, so
            // hour 6 and minute 30 give "06:30".
            var schedule = DataLayer.GetValueAsString("SELECT CONCAT_WS('|', \"U_BOY_E_EMAIL\", SUBSTRING(\"U_BOY_START\", 12, 5), \"U_BOY_COMPONENT\") FROM \"@BOY_SBO_SCHEDULE\" WHERE \"U_BOY_CONF_ID\" = '" + id + "'", QueryParsingOptions.NoConversion);
            Assert.True("errors@company.example|06:30|Exchange rates" == schedule, output);
            // A new start reopens the form to show that the saved schedule fields are loaded back
            // into its items.
            output = Run("menu BOY_EXCHANGE_CONFIG", "dump BOY_EXCHANGE_CONFIG", "quit");
            Assert.True(output.Contains("BOY_31 it_EDIT \"errors@company.example\"") && output.Contains("BOY_21 it_EDIT \"30\""), output);
        }

        [Fact]
        public void The_converter_converts_with_the_latest_rates_from_the_menu_and_on_the_cockpit()
        {
            // USD is local; GBP's latest rate 1.5, EUR 1.25: 100 EUR = 83.33 GBP, 30 GBP = 45 USD.
            Prepare(", \"U_BOY_DNSRWULI\" = 'Y'");
            // The older GBP rate of 1 on the day before checks that the latest date's 1.5 is used.
            // Then 100 × 1.25 / 1.5 = 83.33, and 30 × 1.5 with USD as 1 gives 45.
            DataLayer.ExecuteCommand("INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES ('" + Day(-1) + "', 'GBP', 1), ('" + Today + "', 'GBP', 1.5), ('" + Today + "', 'EUR', 1.25)", QueryParsingOptions.NoConversion);
            const string Widget = "BOY_EXCHANGE_CONVWIDGET";
            // The same conversion runs first on the menu's window and then on its widget placed on
            // the cockpit under the form type in Widget. The last edit empties the amount.
            var output = Run("menu BOY_EXCHANGE_CONVERT", "set BOY_EXCHANGE_CONV BOY_E1 100", "select BOY_EXCHANGE_CONV BOY_C1 EUR", "select BOY_EXCHANGE_CONV BOY_C2 GBP", "dump BOY_EXCHANGE_CONV",
                "widget BOY_EXCHANGE_CONV w1", "select " + Widget + " BOY_C1 GBP", "select " + Widget + " BOY_C2 USD", "set " + Widget + " BOY_E1 30", "dump " + Widget,
                "set " + Widget + " BOY_E1 \"\"", "dump " + Widget, "quit");
            // The three E2 values match the two conversions and the emptied amount, which leaves
            // the result empty as well.
            Assert.True(output.Contains("BOY_E2 it_EDIT \"83.33\"") && output.Contains("BOY_E2 it_EDIT \"45.0\"") && output.Contains("BOY_E2 it_EDIT \"\""), output);
        }

        [Fact]
        public void Rates_are_set_at_login_and_on_demand_in_local_currency()
        {
            Prepare(string.Empty);
            // With 'N' from Prepare, this plain start sets today's rates, each the source value
            // over USD's: 1 / 0.8 = 1.25, 1.2 / 0.8 = 1.5 and 0.134 / 0.8 = 0.1675.
            Run("quit");
            Assert.Equal("1.250000|1.500000|0.167500", Rate("EUR", 0) + "|" + Rate("GBP", 0) + "|" + Rate("DKK", 0));

            Prepare(", \"U_BOY_DNSRWULI\" = 'Y'");
            // With 'Y' the start leaves ORTT empty, so the only rates come from pressing BOY_17 on
            // the configuration form.
            Run("quit");
            Assert.Equal(string.Empty, Rate("EUR", 0));
            var output = Run("menu BOY_EXCHANGE_CONFIG", "press BOY_EXCHANGE_CONFIG BOY_17", "quit");
            // The count covers EUR, GBP and DKK, the three currencies in the file besides USD.
            Assert.True(output.Contains("3 rate(s) set from ECB"), output);
            Assert.Equal("1.250000", Rate("EUR", 0));
        }

        [Fact]
        public void Fees_are_added_before_rounding()
        {
            // 1.25 * 1.1 + 0.01 = 1.385 -> 1.39; 0.1675 * 1.1 + 0.01 = 0.19425 -> 0.19
            Prepare(", \"U_BOY_PFEE\" = 10, \"U_BOY_DFEE\" = 0.01, \"U_BOY_RND\" = 2");
            // GBP follows the same rule: 1.5 × 1.1 + 0.01 = 1.66, which already has two decimals.
            Run("quit");
            Assert.Equal("1.390000|1.660000|0.190000", Rate("EUR", 0) + "|" + Rate("GBP", 0) + "|" + Rate("DKK", 0));
        }

        [Fact]
        public void Missing_days_are_filled_future_days_set_and_deviations_reported()
        {
            // Eight days back: day -8 has no rate and is skipped; -2 keeps its rate; -3 and -1 take the week-old GBP 1.0 / 0.8.
            Prepare(", \"U_BOY_FM\" = 8, \"U_BOY_SIF\" = 2, \"U_BOY_DWP\" = 10");
            DataLayer.ExecuteCommand("INSERT INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\") VALUES ('" + Day(-2) + "', 'GBP', 1.3)", QueryParsingOptions.NoConversion);
            // Deviations is a static counter kept across starts, so it is read before the run and
            // compared after it.
            var deviations = SetCurrencyRatesController.Deviations;
            var output = Run("quit");

            // Day -7's GBP 1.0 / 0.8 = 1.25 fills days -3 and -1. Today's 1.5 is also set for days
            // 1 and 2, while day 3 stays empty.
            Assert.Equal("|1.250000|1.300000|1.250000|1.500000|1.500000|1.500000|",
                Rate("GBP", -8) + "|" + Rate("GBP", -3) + "|" + Rate("GBP", -2) + "|" + Rate("GBP", -1) + "|" + Rate("GBP", 0) + "|" + Rate("GBP", 1) + "|" + Rate("GBP", 2) + "|" + Rate("GBP", 3));
            // GBP -2: 1.3 -> 1.25 is within 10 %; today 1.25 -> 1.5 (20 %) is reported.
            Assert.True(output.Contains("Exchange rate of GBP") && output.Contains("has no rate"), output);
            // Exactly one deviation is counted by this start.
            Assert.Equal(deviations + 1, SetCurrencyRatesController.Deviations);
        }
    }
}
