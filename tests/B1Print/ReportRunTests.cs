/*
 * Runs reports end to end and checks the files, mail, documents and delivery-log rows they
 * produce. Runs start from the partner form, from the report viewer, from code with no form, and
 * from the mass delivery previews. The constructor seeds a Setup row with the delivery log on,
 * report definition CR-1 whose single parameter CardCode is fed DocKey@, and configuration 1 as
 * the default for form type 134. Each test then adds its action rows and refreshes the cached
 * configurations so the module sees them. Print and RunWithCallers start add-on sessions, Receive
 * plays the SMTP server for the e-mail test, and Dispose empties the user tables written here and
 * removes the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using global::B1Print.Model;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.B1Print
{
    /// <summary>
    /// A report run from a client form (the partner form's Print) with the action its
    /// configuration gives the button, behind the licence gate, with its delivery-log row.
    /// </summary>
    public class ReportRunTests : IDisposable
    {
        /// <summary>
        /// One fresh folder per test instance, holding the report file and every exported or
        /// printed file the asserts look for.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "b1print-" + Guid.NewGuid().ToString("N"));
        private readonly string _report;

        public ReportRunTests()
        {
            ReportDefinitionTests.Run("quit");
            Directory.CreateDirectory(_folder);
            _report = Path.Combine(_folder, "partner.rpt");
            // The report has one string parameter, CardCode; the printed and exported output shows
            // it as "CardCode: " followed by the value passed.
            File.WriteAllLines(_report, new[] { "CardCode;StringParameter" });
            // The delivery log is switched on here; every assert on @BOY_85_DEL_LOG depends on it.
            Sql("INSERT INTO \"@BOY_85_BASECONFIG\" (\"Code\", \"Name\", \"U_BOY_USE_DEL_LOG\") VALUES ('Setup', 'Setup', 'Y')");
            Sql("INSERT INTO \"@BOY_85_REP_DEF\" (\"Code\", \"Name\", \"U_BOY_FILE\", \"U_BOY_SOURCE\") VALUES ('CR-1', 'Partner', '" + _report + "', 0)");
            // CardCode gets the DocKey@ keyword, so a partner run passes C20000, while an invoice
            // run passes the DocEntry (entry 7 prints "CardCode: 7").
            Sql("INSERT INTO \"@BOY_85_REP_DEF_L\" (\"Code\", \"LineId\", \"U_BOY_PNAME\", \"U_BOY_PVALUE\") VALUES ('CR-1', 1, 'CardCode', 'DocKey@')");
            // Configuration 1, marked default for form type 134, is the one the partner form's
            // Print uses; its lines are added by each test.
            Sql("INSERT INTO \"@BOY_85_REP_CONF\" (\"Code\", \"DocEntry\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_DEFAULT\") VALUES ('1', 1, 'Partners', '134', 'Y')");
        }

        public void Dispose()
        {
            // Lines go before their headers, and the delivery log is emptied because several tests
            // expect a single matching row per action type.
            Sql("DELETE FROM \"@BOY_85_REP_CONF_L\"; DELETE FROM \"@BOY_85_REP_CONF\"; DELETE FROM \"@BOY_85_REP_ACT\"; DELETE FROM \"@BOY_85_SMTP\"; DELETE FROM \"@BOY_85_DEL_LOG\"; " +
                "DELETE FROM \"@BOY_85_REP_DEF_L\"; DELETE FROM \"@BOY_85_REP_DEF\"; DELETE FROM \"@BOY_85_BASECONFIG\"");
            Directory.Delete(_folder, true);
        }

        private static void Sql(string sql)
        {
            DataLayer.ExecuteCommand(sql, QueryParsingOptions.NoConversion);
        }

        private static string Value(string sql)
        {
            return DataLayer.GetValueAsString(sql, QueryParsingOptions.NoConversion);
        }

        /// <summary>
        /// Gives the Print button of the partner configuration the action (columns and values of
        /// @BOY_85_REP_ACT) and prints partner C20000. Paths are stored as the client writes them.
        /// </summary>
        private static string Print(string columns, string values)
        {
            // columns and values are spliced into the SQL as given, so string values must carry
            // their own quotes, for example "2, '2'" for type 2 with U_BOY_COPIES '2'.
            Sql("INSERT INTO \"@BOY_85_REP_ACT\" (\"Code\", \"Name\", " + columns + ") VALUES ('A1', 'Action', " + values + ")");
            Sql("INSERT INTO \"@BOY_85_REP_CONF_L\" (\"Code\", \"LineId\", \"U_BOY_REPDEF\", \"U_BOY_PRINT\") VALUES ('1', 1, 'CR-1', 'A1')");
            // Without this refresh the cached configurations would not include the rows just
            // inserted.
            global::B1Print.Control.ReportConfigurationController.RefreshCachedConfigurations();
            // One session opens form 134 on partner C20000 and fires menu 520, which these tests
            // use as the Print command.
            return ReportDefinitionTests.Run("open 134 C20000", "menu 520", "quit");
        }

        [Fact]
        public void Print_prints_the_report_with_its_parameters_and_logs_it()
        {
            // The folder for print.txt comes from this environment variable, so the printed copy
            // can be read back below.
            Environment.SetEnvironmentVariable("CRYSTAL_PRINTER_FOLDER", _folder);
            var output = Print("\"U_BOY_TYPE\", \"U_BOY_COPIES\"", "2, '2'");
            var printed = File.ReadAllText(Path.Combine(_folder, "print.txt"));
            // Both the copy count from U_BOY_COPIES and the DocKey@ value passed for CardCode must
            // reach the printed output.
            Assert.True(printed.Contains("copies: 2") && printed.Contains("CardCode: C20000"), output + printed);
            Assert.True(Value("SELECT \"U_BOY_NOTES\" FROM \"@BOY_85_DEL_LOG\" WHERE \"U_BOY_CARDCODE\" = 'C20000' AND \"U_BOY_ACTION\" = 2").Contains("2 copies"), output);
        }

        [Fact]
        public void Save_exports_the_report_to_the_named_file()
        {
            // The report file is stored by bare name and resolved against the shared folder for
            // this run.
            Sql(RelativeReport);
            // Type 3 saves with export type 1 to a backslash path as the client writes it; DocKey@
            // becomes C20000, giving partner_C20000.pdf in the folder.
            var output = Print("\"U_BOY_TYPE\", \"U_BOY_EXPTYPE\", \"U_BOY_FILE\"", "3, 1, '" + _folder.Replace('/', '\\') + "\\partner_DocKey@'");
            string file = Path.Combine(_folder, "partner_C20000.pdf");
            Assert.True(File.Exists(file) && File.ReadAllText(file).Contains("CardCode: C20000"), output);
            // The log note of the save action ends with the file it wrote.
            Assert.True(Value("SELECT \"U_BOY_NOTES\" FROM \"@BOY_85_DEL_LOG\" WHERE \"U_BOY_ACTION\" = 3").EndsWith("partner_C20000.pdf"), output);
        }

        /// <summary>
        /// Show opens the report in the viewer form; a click on a report link of a table opens the
        /// record's client form, a link of a table the add-on does not know only tells so.
        /// </summary>
        [Fact]
        public void Show_opens_the_viewer_whose_report_links_open_the_record()
        {
            // A background watcher polls every 100 ms, up to 100 times (about ten seconds), for
            // the viewer window and then clicks two report links. The first goes to item A00001 in
            // OITM and the second to a table OXYZ the add-on does not handle; as a background
            // thread it does not keep the process alive if no viewer appears.
            new Thread(() =>
            {
                for (var i = 0; i < 100; i++)
                {
                    Thread.Sleep(100);
                    var viewer = System.Windows.Forms.Application.OpenForms.OfType<global::Shared.View.CrystalViewer>().FirstOrDefault();
                    if (viewer == null)
                        continue;
                    // Single expects exactly one report viewer control inside the viewer window.
                    var report = viewer.Controls.OfType<CrystalDecisions.Windows.Forms.CrystalReportViewer>().Single();
                    // The clicks run through Invoke on the viewer's UI thread, as Windows Forms
                    // controls require.
                    viewer.Invoke(new Action(() =>
                    {
                        report.ClickObject("http://$b1$/link?table=OITM&key=A00001");
                        report.ClickObject("http://$b1$/link?table=OXYZ&key=1");
                    }));
                    return;
                }
            }) { IsBackground = true }.Start();
            // The action is type 1 and sits in the Preview column, so menu 519 on the partner form
            // opens it in the viewer.
            Sql("INSERT INTO \"@BOY_85_REP_ACT\" (\"Code\", \"Name\", \"U_BOY_TYPE\") VALUES ('A1', 'Action', 1)");
            Sql("INSERT INTO \"@BOY_85_REP_CONF_L\" (\"Code\", \"LineId\", \"U_BOY_REPDEF\", \"U_BOY_PREVIEW\") VALUES ('1', 1, 'CR-1', 'A1')");
            global::B1Print.Control.ReportConfigurationController.RefreshCachedConfigurations();

            // Links of tables without an object type are looked up among the universal functions.
            var output = Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new global::B1Print.Module(addonData));
                modules.Add(new global::UniversalFunctions.Module(addonData));
                return modules;
            }, "open 134 C20000", "menu 519", "dump BOY_85_CVCFORM", "wait 300", "wait 300", "wait 300", "wait 300", "dump 150", "quit");
            // The four waits give the watcher time to click, and "dump 150" then lists the form
            // the item link opened, which must show Item Master Data for A00001.
            Assert.True(output.Contains("BOY_85_CVCFORM"), output);
            Assert.True(output.Contains("Item Master Data") && output.Contains("A00001"), output);
            // The OXYZ link opens nothing and only produces this message.
            Assert.True(output.Contains("Not supported crystal table link 'OXYZ'"), output);
        }

        [Fact]
        public void Email_sends_the_exported_report_through_smtp_and_logs_it()
        {
            // Port 0 lets the system pick a free port, which is then written into the SMTP row;
            // SMTP_HOST overrides the loopback address for both.
            var listener = new TcpListener(IPAddress.Parse(ReportRunTestsSetting("SMTP_HOST", "127.0.0.1")), 0);
            listener.Start();
            var received = new StringBuilder();
            // The sink thread serves a single connection and records every line it receives into
            // received.
            var sink = new Thread(() => Receive(listener, received));
            sink.Start();
            Sql("INSERT INTO \"@BOY_85_SMTP\" (\"Code\", \"Name\", \"U_BOY_SERVER\", \"U_BOY_PORT\", \"U_BOY_FROM\") VALUES ('S1', 'Sink', '" + ReportRunTestsSetting("SMTP_HOST", "127.0.0.1") + "', " +
                ((IPEndPoint)listener.LocalEndpoint).Port + ", 'print@company.example')");

            // Type 4 with delivery 1 through server S1 and export type 1. The $[OCRD.CardName]
            // field in the subject is filled from the partner, and DocKey@ names the attachment
            // statement_C20000.pdf.
            var output = Print("\"U_BOY_TYPE\", \"U_BOY_DELIVERY\", \"U_BOY_SMTP\", \"U_BOY_SUBJECT\", \"U_BOY_BODY\", \"U_BOY_EXPTYPE\", \"U_BOY_FILE\"",
                "4, 1, 'S1', 'Statement $[OCRD.CardName]', 'Dear customer', 1, 'statement_DocKey@'");
            // Waits at most ten seconds for the mail session; Stop then makes a still-pending
            // accept throw a SocketException, which Receive ignores.
            sink.Join(10000);
            listener.Stop();

            string mail = received.ToString();
            // The recorded session must show the recipient, the subject with the partner's name
            // filled in, and the attachment name.
            Assert.True(mail.Contains("RCPT TO:<norm@customer.example>") && mail.Contains("Statement Norm Thompson") && mail.Contains("statement_C20000.pdf"), output + mail);
            Assert.True(Value("SELECT \"U_BOY_NOTES\" FROM \"@BOY_85_DEL_LOG\" WHERE \"U_BOY_ACTION\" = 4").Contains("norm@customer.example"), output);
        }

        /// <summary>
        /// A multiple action: an activity for the partner (its default contact person, assigned to
        /// the manager) with the report attached, and an internal message to the manager linking
        /// the partner; each with its delivery-log row.
        /// </summary>
        [Fact]
        public void Activity_and_internal_message_are_added_with_the_report_attached()
        {
            // The activity picks the partner's default contact person, so one is set here and
            // cleared again in finally.
            Sql("UPDATE \"OCRD\" SET \"CntctPrsn\" = 'Norm Thompson' WHERE \"CardCode\" = 'C20000'");
            // The attachment is expected in the attachments folder read from OADP, named by the
            // action's file pattern act_DocKey@.
            string attached = Path.Combine(Value("SELECT \"AttachPath\" FROM \"OADP\""), "act_C20000.pdf");
            try
            {
                // A2 is type 8, an activity: with U_BOY_ATTACH Y and export type 1 the report is
                // exported and attached, and U_BOY_REMARKS "Printed DocKey@" becomes the details
                // "Printed C20000".
                Sql("INSERT INTO \"@BOY_85_REP_ACT\" (\"Code\", \"DocEntry\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_SUBJECT\", \"U_BOY_REMARKS\", \"U_BOY_CPTYPE\", \"U_BOY_ASSIGNED\", \"U_BOY_ATTACH\", " +
                    "\"U_BOY_EXPTYPE\", \"U_BOY_FILE\") VALUES ('A2', 2, 'Activity', 8, '1', 'Printed DocKey@', 1, 1, 'Y', 1, 'act_DocKey@')");
                // A3 is type 9, a message to user manager with a link row titled Partner, whose
                // description DocKey@ becomes the link key C20000.
                Sql("INSERT INTO \"@BOY_85_REP_ACT\" (\"Code\", \"DocEntry\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_USERS\", \"U_BOY_SUBJECT\", \"U_BOY_BODY\", \"U_BOY_LINK\", \"U_BOY_LINKTITLE\", " +
                    "\"U_BOY_LINKDESC\") VALUES ('A3', 3, 'Message', 9, 'manager', 'Printed DocKey@', 'See the report', 'Y', 'Partner', 'DocKey@')");
                // Type 6 runs the actions named in U_BOY_SUBACTS, separated by semicolons, as
                // sub-actions of one Print.
                var output = Print("\"U_BOY_TYPE\", \"U_BOY_SUBACTS\"", "6, 'A2;A3'");

                // The || concatenation joins details, contact code, assigned user and attachment
                // file name into one string, so a single compare checks the activity and its
                // attachment row together.
                Assert.Equal("Printed C20000|1|1|act_C20000.pdf", Value("SELECT T0.\"Details\" || '|' || T0.\"CntctCode\" || '|' || T0.\"AttendUser\" || '|' || T1.\"FileName\" || '.' || T1.\"FileExt\" " +
                    "FROM \"OCLG\" T0 INNER JOIN \"ATC1\" T1 ON T1.\"AbsEntry\" = T0.\"AtcEntry\" WHERE T0.\"CardCode\" = 'C20000'"));
                Assert.Contains("CardCode: C20000", File.ReadAllText(attached));
                // The join through OAIB with UserSign 1 checks that the message reached a user's
                // inbox, and ALR2 holds its link with object type 2 and key C20000.
                Assert.Equal("Printed C20000|See the report|Partner|2|C20000", Value("SELECT T0.\"Subject\" || '|' || T0.\"UserText\" || '|' || T2.\"ColName\" || '|' || T2.\"ObjType\" || '|' || T2.\"KeyStr\" " +
                    "FROM \"OALR\" T0 INNER JOIN \"OAIB\" T1 ON T1.\"AlertCode\" = T0.\"Code\" AND T1.\"UserSign\" = 1 INNER JOIN \"ALR2\" T2 ON T2.\"Code\" = T0.\"Code\""));
                Assert.True(Value("SELECT \"U_BOY_NOTES\" FROM \"@BOY_85_DEL_LOG\" WHERE \"U_BOY_ACTION\" = 8").StartsWith("Created activity number") &&
                    Value("SELECT \"U_BOY_NOTES\" FROM \"@BOY_85_DEL_LOG\" WHERE \"U_BOY_ACTION\" = 9") == "To: manager: subject: Printed C20000", output);
            }
            finally
            {
                // These standard tables are not emptied by Dispose, so cleanup runs here even when
                // an assert fails.
                Sql("UPDATE \"OCRD\" SET \"CntctPrsn\" = NULL WHERE \"CardCode\" = 'C20000'; DELETE FROM \"OCLG\"; DELETE FROM \"ATC1\"; DELETE FROM \"OATC\"; " +
                    "DELETE FROM \"OALR\"; DELETE FROM \"ALR2\"; DELETE FROM \"OAIB\"");
                File.Delete(attached);
            }
        }

        /// <summary>
        /// Runs without a form (mass delivery, scheduler): a single run and a batch of invoices,
        /// each saved through the invoice configuration with the invoice's fields in the file
        /// name, and each with its delivery-log row.
        /// </summary>
        [Fact]
        public void Runs_without_a_form_save_each_invoice_single_and_in_a_batch()
        {
            // Two invoices of C20000: entries 7 and 8, numbers 1007 and 1008, customer references
            // PO-7 and PO-8.
            Sql(RelativeReport + "; INSERT INTO \"OINV\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"NumAtCard\") VALUES (7, 1007, 'C20000', 'PO-7'), (8, 1008, 'C20000', 'PO-8')");
            try
            {
                Sql("INSERT INTO \"@BOY_85_REP_CONF\" (\"Code\", \"DocEntry\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_DEFAULT\") VALUES ('2', 2, 'Invoices', '133', 'Y')");
                // The file pattern joins DocKey@, the invoice's NumAtCard and a formatted fixed
                // date. For entry 7 this gives inv_7_PO-7_ followed by the date as eight digits,
                // then .pdf.
                Sql("INSERT INTO \"@BOY_85_REP_ACT\" (\"Code\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_EXPTYPE\", \"U_BOY_FILE\") VALUES ('A1', 'Action', 3, 1, '" +
                    _folder.Replace('/', '\\') + "\\inv_DocKey@_$[OINV.NumAtCard]_DateFormat(2024-03-05|yyyyMMdd)')");
                Sql("INSERT INTO \"@BOY_85_REP_CONF_L\" (\"Code\", \"LineId\", \"U_BOY_REPDEF\", \"U_BOY_PRINT\") VALUES ('2', 1, 'CR-1', 'A1')");
                global::B1Print.Control.ReportConfigurationController.RefreshCachedConfigurations();
                // Runs through the DI controller with no UI session; Notify messages are collected
                // only to explain a failure.
                var run = new global::B1Print.Control.DI.DiReportExecutionController();
                var notes = new List<string>();
                run.Notify += e => notes.Add(e.Message);

                // A single run under BOY_85_CDPRINT; DocKey@ is the DocEntry here, so the file
                // holds "CardCode: 7".
                var single = run.ReactToNoneBatchRun("BOY_85_CDPRINT", ReportEvent.PrintButton, Invoice(7, 1007), null, ExecutionSource.External);
                string file = Path.Combine(_folder, "inv_7_PO-7_20240305.pdf");
                // The failure text lists the notes, the errors and the folder's files, to show
                // what name was actually written.
                Assert.True(single.Executed && single.Errors.Count == 0 && File.Exists(file) && File.ReadAllText(file).Contains("CardCode: 7"),
                    string.Join("\n", notes) + string.Join("\n", single.Errors.ConvertAll(e => e.ToString())) + string.Join("\n", Directory.GetFiles(_folder)));

                // BatchBegin announces 2 documents and each run adds 1, so the notes must contain
                // a progress message starting "2/2: " once both are done.
                run.BatchBegin(2);
                var post = new PostExecutionResult();
                foreach (var invoice in new[] { Invoice(7, 1007), Invoice(8, 1008) })
                {
                    // Every batch call shares one PostExecutionResult and gets its own new GUID
                    // string.
                    var result = run.ReactToEventBatchRun("BOY_85_CDPRINT", ReportEvent.PrintButton, invoice, post, Guid.NewGuid().ToString(), ExecutionSource.External);
                    Assert.True(result.Executed && result.Errors.Count == 0, string.Join("\n", notes));
                    run.BatchIncrementCounter(1);
                }
                run.BatchEnd();
                Assert.True(File.Exists(Path.Combine(_folder, "inv_8_PO-8_20240305.pdf")) && notes.Exists(n => n.StartsWith("2/2: ")), string.Join("\n", notes));
                // Invoice 7 runs twice, once single and once in the batch, so two log rows carry
                // object type '13' and number 1007.
                Assert.Equal("2", Value("SELECT COUNT(*) FROM \"@BOY_85_DEL_LOG\" WHERE \"U_BOY_OBJTYPE\" = '13' AND \"U_BOY_DOCNUM\" = '1007' AND \"U_BOY_ACTION\" = 3"));
                // The log note of entry 8 holds the saved path; only its file name is compared.
                Assert.Equal("inv_8_PO-8_20240305.pdf", Path.GetFileName(Value("SELECT \"U_BOY_NOTES\" FROM \"@BOY_85_DEL_LOG\" WHERE \"U_BOY_ENTRY\" = '8'")));
            }
            finally
            {
                Sql("DELETE FROM \"OINV\"");
            }
        }

        /// <summary>
        /// The custom mass delivery preview: rows from its SQL, select none/all, and OK runs the
        /// worker over the ticked rows (the Print action of the partner configuration per partner,
        /// without a form).
        /// </summary>
        [Fact]
        public void The_custom_preview_lists_the_rows_of_its_sql_and_ok_runs_the_ticked_ones()
        {
            // A1 saves one md_DocKey@ file per partner through configuration 1, the partner
            // configuration the custom preview uses.
            Sql("INSERT INTO \"@BOY_85_REP_ACT\" (\"Code\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_EXPTYPE\", \"U_BOY_FILE\") VALUES ('A1', 'Action', 3, 1, '" +
                _folder.Replace('/', '\\') + "\\md_DocKey@')");
            Sql("INSERT INTO \"@BOY_85_REP_CONF_L\" (\"Code\", \"LineId\", \"U_BOY_REPDEF\", \"U_BOY_PRINT\") VALUES ('1', 1, 'CR-1', 'A1')");
            global::B1Print.Control.ReportConfigurationController.RefreshCachedConfigurations();
            const string F = "BOY_85_CCDPPF";
            // BOY_14 selects none and BOY_13 selects all, then BOY_7 (OK) runs the worker; the
            // 3000 ms wait lets it finish before the second dump.
            var output = RunWithCallers("menu BOY_TEST_MD", "press " + F + " BOY_14", "dump " + F, "press " + F + " BOY_13", "press " + F + " BOY_7", "wait 3000", "dump " + F, "quit");
            Assert.True(output.Contains("C20000") && output.Contains("C30000"), output);
            Assert.True(File.Exists(Path.Combine(_folder, "md_C20000.pdf")) && File.Exists(Path.Combine(_folder, "md_C30000.pdf")), output);
        }

        /// <summary>
        /// The preview of a standard mass delivery (bills of materials): the rows of its SQL with
        /// the columns of their type, select none/all, and OK runs the worker over the ticked rows
        /// (the Print action of the BoM configuration, keyed by the BoM's item code).
        /// </summary>
        [Fact]
        public void The_preview_lists_the_boms_of_its_sql_and_ok_runs_them_by_item_code()
        {
            // Two BoMs with tree types P and S; the pattern bom_DocKey@_$[OITT.TreeType] turns
            // them into bom_A00001_P.pdf and bom_A00002_S.pdf.
            Sql("INSERT INTO \"OITT\" (\"Code\", \"TreeType\") VALUES ('A00001', 'P'), ('A00002', 'S')");
            try
            {
                // Configuration 3, default for type '672', is the one the BoM rows run through.
                Sql("INSERT INTO \"@BOY_85_REP_CONF\" (\"Code\", \"DocEntry\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_DEFAULT\") VALUES ('3', 3, 'BoMs', '672', 'Y')");
                Sql("INSERT INTO \"@BOY_85_REP_ACT\" (\"Code\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_EXPTYPE\", \"U_BOY_FILE\") VALUES ('A1', 'Action', 3, 1, '" +
                    _folder.Replace('/', '\\') + "\\bom_DocKey@_$[OITT.TreeType]')");
                Sql("INSERT INTO \"@BOY_85_REP_CONF_L\" (\"Code\", \"LineId\", \"U_BOY_REPDEF\", \"U_BOY_PRINT\") VALUES ('3', 1, 'CR-1', 'A1')");
                global::B1Print.Control.ReportConfigurationController.RefreshCachedConfigurations();
                const string F = "BOY_85_CDPPF";
                // Trace: select all, select none, OK (nothing ticked, nothing runs), then select
                // all and OK again, which saves both BoMs.
                var output = RunWithCallers("menu BOY_TEST_MDS", "dump " + F, "press " + F + " BOY_13", "press " + F + " BOY_14", "press " + F + " BOY_7", "wait 2000",
                    "press " + F + " BOY_13", "press " + F + " BOY_7", "wait 3000", "quit");
                Assert.True(output.Contains("IBM Infoprint 1312") && output.Contains("IBM Infoprint 1222"), output);
                Assert.True(File.Exists(Path.Combine(_folder, "bom_A00001_P.pdf")) && File.Exists(Path.Combine(_folder, "bom_A00002_S.pdf")), output);
                // Exactly two files shows the first OK, with no row ticked, ran nothing.
                Assert.Equal(2, Directory.GetFiles(_folder, "bom_*").Length);
            }
            finally
            {
                Sql("DELETE FROM \"OITT\"");
            }
        }

        /// <summary>
        /// The preview of the partners' account balances runs the ticked partner through the
        /// account balance's configuration, with its delivery-log row.
        /// </summary>
        [Fact]
        public void The_preview_of_account_balances_runs_them_by_the_account_balance_configuration()
        {
            // Configuration 4 uses the form type BOY_85_ACCTBAL as its type, which the account
            // balance preview runs through.
            Sql("INSERT INTO \"@BOY_85_REP_CONF\" (\"Code\", \"DocEntry\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_DEFAULT\") VALUES ('4', 4, 'Balances', 'BOY_85_ACCTBAL', 'Y')");
            Sql("INSERT INTO \"@BOY_85_REP_ACT\" (\"Code\", \"Name\", \"U_BOY_TYPE\", \"U_BOY_EXPTYPE\", \"U_BOY_FILE\") VALUES ('A1', 'Action', 3, 1, '" +
                _folder.Replace('/', '\\') + "\\ab_DocKey@')");
            Sql("INSERT INTO \"@BOY_85_REP_CONF_L\" (\"Code\", \"LineId\", \"U_BOY_REPDEF\", \"U_BOY_PRINT\") VALUES ('4', 1, 'CR-1', 'A1')");
            global::B1Print.Control.ReportConfigurationController.RefreshCachedConfigurations();
            // Select all and OK over the single row of the preview's SQL, partner C20000.
            var output = RunWithCallers("menu BOY_TEST_MDA", "press BOY_85_CDPPF BOY_13", "press BOY_85_CDPPF BOY_7", "wait 3000", "quit");
            Assert.True(File.Exists(Path.Combine(_folder, "ab_C20000.pdf")), output);
            // The partner code itself is logged as the entry key.
            Assert.True(Value("SELECT \"U_BOY_ENTRY\" FROM \"@BOY_85_DEL_LOG\" WHERE \"U_BOY_ACTION\" = 3") == "C20000", output);
        }

        /// <summary>
        /// CallerModule is added beside the print module so the BOY_TEST menu entries exist in the
        /// session.
        /// </summary>
        private static string RunWithCallers(params string[] actions)
        {
            return Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new global::B1Print.Module(addonData));
                modules.Add(new CallerModule(addonData));
                return modules;
            }, actions);
        }

        /// <summary>
        /// The definition's report stored relative to the shared folder.
        /// </summary>
        private string RelativeReport => "UPDATE \"@BOY_85_REP_DEF\" SET \"U_BOY_FILE\" = 'partner.rpt'; UPDATE \"@BOY_85_BASECONFIG\" SET \"U_BOY_SHAREDIR\" = '" + _folder + "'";

        private static ExternalFormPrintingData Invoice(int docEntry, int docNum)
        {
            // Document-printing data for an OINV of C20000; DocKey@ resolves to the DocEntry
            // passed here, not the document number.
            return new ExternalFormPrintingData(ExternalPrintSource.DocumentPrinting, "OINV", "C20000", null, new DocumentData(docEntry, docNum));
        }

        private static string ReportRunTestsSetting(string name, string fallback)
        {
            // A set environment variable wins; otherwise the fallback is used.
            return Environment.GetEnvironmentVariable(name) ?? fallback;
        }

        /// <summary>
        /// A one-message SMTP sink: it answers each command and keeps what it got.
        /// </summary>
        private static void Receive(TcpListener listener, StringBuilder received)
        {
            try
            {
                // Accepts exactly one client; the nested usings close the reader, the writer and
                // the connection when the method returns.
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                using (var reader = new StreamReader(stream, Encoding.ASCII))
                using (var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                {
                    // The 220 greeting must come first, before the client sends its first command.
                    writer.WriteLine("220 sink");
                    bool data = false;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        received.AppendLine(line);
                        // In data mode every line is message content until a lone "." ends it;
                        // that line gets 250 and command parsing resumes.
                        if (data)
                        {
                            if (line == ".")
                            {
                                data = false;
                                writer.WriteLine("250 queued");
                            }
                            continue;
                        }

                        // Commands are matched by prefix, ignoring case: DATA gets 354 and starts
                        // content mode, QUIT gets 221 and ends the session.
                        string command = line.ToUpperInvariant();
                        if (command.StartsWith("DATA"))
                        {
                            data = true;
                            writer.WriteLine("354 go on");
                        }
                        else if (command.StartsWith("QUIT"))
                        {
                            writer.WriteLine("221 bye");
                            return;
                        }
                        else
                        {
                            // Any other command, such as EHLO, MAIL FROM or RCPT TO, is simply
                            // accepted.
                            writer.WriteLine("250 ok");
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
        }
    }
}
