using System;
using System.Diagnostics;
using System.IO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.AccountBalance
{
    /// <summary>
    /// The account balance statement (part 003) through the start with its module: the dialog, the
    /// properties dialog and the PDF made from seeded journal lines (read back with pdftotext).
    /// </summary>
    public class AccountBalanceTests : IDisposable
    {
        /// <summary>
        /// Both menu entries BOY_10_KONTOUDTOG1 and BOY_10_KONTOUDTOG2 open a form of this type, so
        /// dumps and actions address it by this name.
        /// </summary>
        private const string Form = "BOY_10_KONTOUDTOG";
        /// <summary>
        /// Every statement is written to this one fixed file in the temp folder. Each test deletes
        /// it before running, so its existence afterwards shows that this run wrote it.
        /// </summary>
        private static readonly string PdfPath = string.Format(@"{0}\Account Balance.pdf", Path.GetTempPath());
        /// <summary>
        /// Static because xUnit builds a new instance for every test. The first start, which sets
        /// up the module's tables, then runs once per test process, not once per test.
        /// </summary>
        private static bool _tablesMade;

        public AccountBalanceTests()
        {
            Host.Connect();
            if (!_tablesMade)
            {
                Run("quit");
                _tablesMade = true;
            }

            // Cleaning first removes rows an interrupted earlier run left behind, which would
            // otherwise collide with the inserts below.
            Clean();
            // Partners 4711 (an opening balance, a paid invoice, an invoice and a payment in January
            // 2024) and 4712 (only an opening balance); 123 and C40000 one invoice each.
            Sql("INSERT INTO OCRD (CardCode, CardName, CardType, GroupCode, Address, ZipCode, City, Country) VALUES " +
                "('4711', 'Statement Test ApS', 'C', 100, 'Testvej 1', '8000', 'Aarhus', 'DK'), ('4712', 'Primo Only ApS', 'C', 100, 'Testvej 2', '8000', 'Aarhus', 'DK'), " +
                "('123', 'Short Code ApS', 'C', 100, 'Testvej 3', '8000', 'Aarhus', 'DK')");
            // Expected balance of 4711 for January 2024: invoice 101 falls before the period, so
            // it becomes the opening balance of 1,000.00. Then +100 gives 1,100.00, +500 gives
            // 1,600.00 and -300 gives 1,300.00. Partner 4712 has only its 250.00 opening balance.
            Sql("INSERT INTO JDT1 (TransId, Line_ID, ShortName, Debit, Credit, BalDueDeb, BalDueCred, TransType, BaseRef, RefDate, DueDate, LineMemo) VALUES " +
                "(97001, 0, '4711', 1000, 0, 1000, 0, '13', '101', '2023-12-10', '2024-01-09', 'Invoice 101'), " +
                "(97002, 0, '4711', 100, 0, 0, 0, '13', '103', '2024-01-10', '2024-01-10', 'Invoice 103 paid'), " +
                "(97003, 0, '4711', 500, 0, 500, 0, '13', '102', '2024-01-15', '2024-02-14', 'Invoice 102'), " +
                "(97004, 0, '4711', 0, 300, 0, 300, '24', '5', '2024-01-20', '2024-01-20', 'Payment 5'), " +
                "(97005, 0, '4712', 250, 0, 250, 0, '13', '104', '2023-11-01', '2023-12-01', 'Invoice 104'), " +
                "(97006, 0, '123', 40, 0, 40, 0, '13', '105', '2024-01-05', '2024-01-05', 'Invoice 105'), " +
                "(97007, 0, 'C40000', 60, 0, 60, 0, '13', '106', '2024-01-05', '2024-01-05', 'Invoice 106')");
            // These company settings reappear in the payment line of the slip as "+71<" and
            // "+87654321<". Clean sets them back to NULL.
            Sql("UPDATE OADM SET PayInType = '71', PayInNum = '87654321'");
        }

        public void Dispose()
        {
            Clean();
            // The flag is static, so it would otherwise carry into later tests.
            global::AccountBalance.Module.UseBankModule = false;
        }

        [Fact]
        public void The_dialog_opens_from_either_menu_with_the_defaults_of_its_settings_table()
        {
            var output = Run("menu BOY_10_KONTOUDTOG1", "dump " + Form, "quit");
            // With no row in the settings table, the period start defaults to the first of the
            // current month.
            var firstOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).ToString("yyyyMMdd");
            Assert.True(output.Contains("BOY_30 it_OPTION_BUTTON \"Customers\" (selected)") && output.Contains("BOY_8 it_EDIT \"" + firstOfMonth + "\"") && output.Contains("BOY_37 it_EDIT \"30\""), output);

            // Once a Setup row exists, its card type, lines per page and fixed dates replace the
            // defaults.
            Sql("INSERT INTO \"@BOY_KU_CONFIG\" (Code, Name, U_BOY_KU_CARDTYPE, U_BOY_KU_LINES, U_BOY_KU_FROMMODE, U_BOY_KU_FROMDATE, U_BOY_KU_TOMODE, U_BOY_KU_TODATE) " +
                "VALUES ('Setup', 'Setup', 'S', 40, 'FD', '2024-01-01', 'FD', '2024-01-31')");
            output = Run("menu BOY_10_KONTOUDTOG2", "dump " + Form, "quit");
            Assert.True(output.Contains("BOY_31 it_OPTION_BUTTON \"Suppliers\" (selected)") && output.Contains("BOY_8 it_EDIT \"20240101\"") && output.Contains("BOY_12 it_EDIT \"20240131\"") && output.Contains("BOY_37 it_EDIT \"40\""), output);
        }

        [Fact]
        public void Lines_per_page_are_kept_from_1_to_55()
        {
            // The out-of-range values are clamped: 99 becomes 55 and 0 becomes 1, each time with
            // the message.
            var output = Run("menu BOY_10_KONTOUDTOG1", "set " + Form + " BOY_37 99", "dump " + Form, "set " + Form + " BOY_37 0", "dump " + Form, "quit");
            Assert.True(output.Contains("The value must be a whole number from 1 to 55") && output.Contains("BOY_37 it_EDIT \"55\"") && output.Contains("BOY_37 it_EDIT \"1\""), output);
        }

        [Fact]
        public void Switching_to_suppliers_clears_the_partner_range_and_lists_the_supplier_groups()
        {
            // A customer code entered before the switch must not survive as a supplier range. The
            // Vendors group shows as value 101 in the combo.
            var output = Run("menu BOY_10_KONTOUDTOG1", "set " + Form + " BOY_10 C20000", "press " + Form + " BOY_31", "select " + Form + " BOY_39 Vendors", "dump " + Form, "quit");
            Assert.True(output.Contains("BOY_10 it_EDIT \"\"") && output.Contains("BOY_39 it_COMBO_BOX \"101\""), output);
        }

        [Fact]
        public void The_properties_dialog_writes_the_selection_back()
        {
            var output = Run("menu BOY_10_KONTOUDTOG1", "press " + Form + " BOY_43", "check BOY_10_KU_PROP BOY_3", "check BOY_10_KU_PROP BOY_P1", "check BOY_10_KU_PROP BOY_P3",
                "press BOY_10_KU_PROP BOY_5", "press BOY_10_KU_PROP BOY_2", "dump " + Form, "quit");
            // Three boxes are ticked, yet the summary counts only two properties, followed by the
            // and/or mode.
            Assert.True(output.Contains("BOY_44 it_EDIT \"2 Properties ]OR[\""), output);
        }

        [Fact]
        public void An_or_selection_without_a_ticked_property_leaves_the_partners_unfiltered()
        {
            // Only BOY_3 is ticked and no property is, so no partner is filtered away.
            var text = Statement("4711", "4712", "press " + Form + " BOY_43", "check BOY_10_KU_PROP BOY_3", "press BOY_10_KU_PROP BOY_5", "press BOY_10_KU_PROP BOY_2");
            Assert.Contains("Statement Test ApS", text);
        }

        [Fact]
        public void Ok_writes_the_statement_of_the_period_from_the_journal_lines()
        {
            var text = Statement("4711", "4712", "check " + Form + " BOY_26", "check " + Form + " BOY_41");
            foreach (var expected in new[] { "Statement Test ApS", "Testvej 1", "Opening balance", "Invoice 103 paid", "Invoice 102", "Payment 5", "1,000.00", "1,100.00", "1,600.00", "1,300.00", "Not due", "Primo Only ApS", "250.00" })
                Assert.True(text.Contains(expected), expected + " missing in: " + text);
            // Invoice 101 lies before the period, so it appears only inside the opening balance.
            Assert.DoesNotContain("Invoice 101", text);

            // Only open lines: the paid invoice is left out; without the option a partner with only an
            // opening balance gets no page.
            text = Statement("4711", "4712", "check " + Form + " BOY_25");
            // BOY_25 alone drops both the paid invoice and 4712, whose only amount is an opening
            // balance.
            Assert.True(text.Contains("Invoice 102") && !text.Contains("Invoice 103") && !text.Contains("Primo Only ApS"), text);
        }

        [Fact]
        public void With_the_bank_module_the_statement_has_the_payment_line_and_fills_the_invoice_table()
        {
            global::AccountBalance.Module.UseBankModule = true;
            // 4711 is both ends of the range, so only that partner is printed.
            var text = Statement("4711", "4711", "check " + Form + " BOY_24", "check " + Form + " BOY_38");
            // The reference is the partner code followed by zeros to 15 digits, here ending in 8.
            Assert.True(text.Contains("+71<471100000000008 +87654321<"), text);
            // All rows for 4711 carry that same reference.
            Assert.Equal(4, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"@BOY_ACCOUNT_BANK\" WHERE U_BOY_CUS = '4711' AND U_BOY_FIK = '471100000000008'", SBO.QueryParsingOptions.NoConversion));
            Assert.Equal(311, DataLayer.GetValueAsInteger("SELECT SUM(U_BOY_BINR) FROM \"@BOY_ACCOUNT_BANK\" WHERE U_BOY_CUS = '4711'", SBO.QueryParsingOptions.NoConversion));
        }

        [Fact]
        public void The_payment_reference_ends_in_its_check_digit_and_needs_a_numeric_code()
        {
            // For code 123 the reference is padded the same way and ends in 2.
            Assert.Contains("+71<123000000000002 +87654321<", Statement("123", "123", "check " + Form + " BOY_24"));
            // With the amount on the slip: a balance below 1,000 has no thousands separator.
            Assert.Contains("+71<123000000000002 +87654321<", Statement("123", "123", "check " + Form + " BOY_24", "check " + Form + " BOY_27"));

            File.Delete(PdfPath);
            // C40000 is not a number, so the slip is refused with a message.
            var output = Run(Dialog("C40000", "C40000", "check " + Form + " BOY_24"));
            Assert.True(output.Contains("Payment slips are not supported for business partners with alphanumeric codes"), output);
        }

        [Fact]
        public void An_empty_period_or_a_missing_date_writes_no_statement()
        {
            File.Delete(PdfPath);
            // January 2030 has no journal lines. The second press, with the start cleared, fails
            // before any data is read.
            var output = Run("menu BOY_10_KONTOUDTOG1", "set " + Form + " BOY_8 20300101", "set " + Form + " BOY_9 20300131", "set " + Form + " BOY_10 4711", "set " + Form + " BOY_11 4711",
                "press " + Form + " BOY_23", "set " + Form + " BOY_8 \"\"", "press " + Form + " BOY_23", "quit");
            Assert.True(output.Contains("No data found") && output.Contains("No period start chosen") && !File.Exists(PdfPath), output);
        }

        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_ACCT" }, actions);
        }

        private static string[] Dialog(string from, string to, params string[] options)
        {
            // Every statement covers 1 to 31 January 2024 for the partner range from..to. The
            // options are applied before the press of BOY_23, and quit ends the run.
            var actions = new System.Collections.Generic.List<string> { "menu BOY_10_KONTOUDTOG1", "set " + Form + " BOY_8 20240101", "set " + Form + " BOY_9 20240131", "set " + Form + " BOY_10 " + from, "set " + Form + " BOY_11 " + to };
            actions.AddRange(options);
            actions.Add("press " + Form + " BOY_23");
            actions.Add("quit");
            return actions.ToArray();
        }

        // Generates the statement for January 2024 and returns the PDF's text.
        private static string Statement(string from, string to, params string[] options)
        {
            File.Delete(PdfPath);
            var output = Run(Dialog(from, to, options));
            Assert.True(File.Exists(PdfPath), output);
            var copy = Path.Combine(Path.GetTempPath(), "account-balance-test.pdf");
            File.Copy(PdfPath, copy, true);
            // pdftotext with "-" writes the text to standard output. The output is read to the end
            // before WaitForExit, so a full pipe buffer cannot stall the child process.
            using (var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + copy + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                var text = pdftotext.StandardOutput.ReadToEnd();
                pdftotext.WaitForExit();
                File.Delete(copy);
                return text;
            }
        }

        private static void Sql(string sql)
        {
            DataLayer.ExecuteCommand(sql, SBO.QueryParsingOptions.NoConversion);
        }

        private static void Clean()
        {
            // This range covers every journal line the constructor seeds.
            Sql("DELETE FROM JDT1 WHERE TransId BETWEEN 97001 AND 97099");
            // C40000 is not inserted by these tests, so it is not deleted either.
            Sql("DELETE FROM OCRD WHERE CardCode IN ('4711', '4712', '123')");
            Sql("DELETE FROM \"@BOY_ACCOUNT_BANK\" WHERE U_BOY_CUS IN ('4711', '4712', '123', 'C40000')");
            Sql("DELETE FROM \"@BOY_KU_CONFIG\"");
            Sql("UPDATE OADM SET PayInType = NULL, PayInNum = NULL");
        }
    }
}
