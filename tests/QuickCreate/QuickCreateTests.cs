/*
 * Drives quick create through scripted sessions of the BOY_QC module and checks the partners and
 * items it writes. Dispose runs after every test: it deletes every QC code, including partner
 * addresses and contacts, and resets the configuration switches and provider flags to fixed
 * values, so the tests do not depend on their order. The partner tests press End in item 5 of an
 * empty partner form and fill in the quick create form. The item test does the same from an item
 * form and from a document line.
 */
using System;
using System.Text.RegularExpressions;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.QuickCreate
{
    /// <summary>
    /// Quick create (part 018, no licence check): a business partner or an item from End on an
    /// empty code, and its configuration.
    /// </summary>
    public class QuickCreateTests : IDisposable
    {
        public void Dispose()
        {
            // Addresses and contacts are deleted before the partners that own them. QCT from the
            // tax test also matches QC%.
            Sql("DELETE FROM \"CRD1\" WHERE \"CardCode\" LIKE 'QC%'; DELETE FROM \"OCPR\" WHERE \"CardCode\" LIKE 'QC%'; DELETE FROM \"OCRD\" WHERE \"CardCode\" LIKE 'QC%'; DELETE FROM \"OITM\" WHERE \"ItemCode\" LIKE 'QC%'");
            Sql("UPDATE \"@BOY_23_QCCFG\" SET \"U_BOY_UCCBP\" = 'Y', \"U_BOY_BP_UBTANDST\" = 'N', \"U_BOY_UCCITM\" = 'Y', \"U_BOY_BP_CFTID\" = 'N'; UPDATE \"@BOY_23_QCP\" SET \"U_BOY_ISACTIVE\" = 'N'");
        }

        private static void Sql(string sql)
        {
            // Nothing here connects, so a test that writes before its first session starts the
            // program once with quit.
            DataLayer.ExecuteCommand(sql, QueryParsingOptions.NoConversion);
        }

        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_QC" }, actions);
        }

        [Fact]
        public void End_on_an_empty_partner_code_opens_quick_create_and_Add_creates_the_partner_with_contact_and_addresses()
        {
            Run("quit");
            // With this switch on, the street and city entered below end up in two CRD1 rows, as
            // the last assert counts.
            Sql("UPDATE \"@BOY_23_QCCFG\" SET \"U_BOY_BP_UBTANDST\" = 'Y'");

            var output = Run("open 134", "menu 1282", "key 134 5 35", "dump BOY_23_01",
                "select BOY_23_01 BOY_CB1 -1", "set BOY_23_01 BOY_23_14 QC1", "set BOY_23_01 BOY_23_15 \"Quick Partner\"", "set BOY_23_01 BOY_23_16 \"Main St 1\"",
                "set BOY_23_01 BOY_23_18 Springfield", "set BOY_23_01 BOY_23_74 \"Jane Doe\"", "press BOY_23_01 BOY_23_31", "dump 134", "quit");

            Assert.True(output.Contains("type=BOY_23_01 title=\"Quick Create\""), output);
            // Item 5 of the partner form must now show the new code.
            Assert.True(output.Contains("[item] 5 it_EDIT \"QC1\""), output);
            // The partner form finds and shows the new partner.
            Assert.True(Regex.IsMatch(output, @"type=134 [^\n]*mode=fm_OK_MODE"), output);
            Assert.Equal("Quick Partner", DataLayer.GetValueAsString("SELECT \"CardName\" FROM \"OCRD\" WHERE \"CardCode\" = 'QC1'"));
            Assert.Equal(1, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OCPR\" WHERE \"CardCode\" = 'QC1' AND \"Name\" = 'Jane Doe'"));
            Assert.Equal(2, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"CRD1\" WHERE \"CardCode\" = 'QC1' AND \"Street\" = 'Main St 1' AND \"City\" = 'Springfield'"));
        }
    
        [Fact]
        public void An_empty_name_is_refused_and_no_partner_is_added()
        {
            // No name is typed, so the add press must be refused with an error.
            var output = Run("open 134", "menu 1282", "key 134 7 35", "select BOY_23_01 BOY_CB1 -1", "set BOY_23_01 BOY_23_14 QC2",
                "press BOY_23_01 BOY_23_31", "quit");

            Assert.True(output.Contains("[status:error] Enter a business partner name"), output);
            Assert.Equal(0, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OCRD\" WHERE \"CardCode\" = 'QC2'"));
        }

        [Fact]
        public void A_federal_tax_id_in_use_is_asked_about_when_the_check_is_on_and_not_when_it_is_off()
        {
            Run("quit");
            // QCT already holds tax ID NO123, which the new partners below reuse.
            Sql("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"LicTradNum\") VALUES ('QCT', 'Tax Holder', 'C', 'NO123')");
            Sql("UPDATE \"@BOY_23_QCCFG\" SET \"U_BOY_BP_CFTID\" = 'Y'");
            // Add builds one session for a code and a queued answer. The answer action comes
            // before the add press, so it replies to any message box that the press raises.
            string[] Add(string code, string answer) => new[] { "open 134", "menu 1282", "key 134 5 35", "select BOY_23_01 BOY_CB1 -1", "set BOY_23_01 BOY_23_14 " + code,
                "set BOY_23_01 BOY_23_15 \"Tax Partner\"", "set BOY_23_01 BOY_23_19 NO123", "answer " + answer, "press BOY_23_01 BOY_23_31", "quit" };
            // The message box's output line ends with the chosen button, so the checks append "No"
            // or "Yes".
            const string Asked = "[messagebox] The federal tax ID is already in use. Do you wish to continue? -> ";

            // The default answer (No) refuses; Yes adds.
            var output = Run(Add("QC3", "0"));
            Assert.True(output.Contains(Asked + "No"), output);
            Assert.Equal(0, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OCRD\" WHERE \"CardCode\" = 'QC3'"));
            output = Run(Add("QC3", "1"));
            Assert.True(output.Contains(Asked + "Yes"), output);
            Assert.Equal("NO123", DataLayer.GetValueAsString("SELECT \"LicTradNum\" FROM \"OCRD\" WHERE \"CardCode\" = 'QC3'"));

            // With the check off, even answer 0 must add QC4, and no message box may appear.
            Sql("UPDATE \"@BOY_23_QCCFG\" SET \"U_BOY_BP_CFTID\" = 'N'");
            output = Run(Add("QC4", "0"));
            Assert.False(output.Contains("[messagebox]"), output);
            Assert.Equal(1, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OCRD\" WHERE \"CardCode\" = 'QC4'"));
        }

        [Fact]
        public void Clear_fields_on_the_right_click_empties_the_quick_create_fields()
        {
            var output = Run("open 134", "menu 1282", "key 134 5 35", "set BOY_23_01 BOY_23_15 \"Clear Me\"", "set BOY_23_01 BOY_23_18 Springfield", "dump BOY_23_01",
                "rightclick BOY_23_01 BOY_23_15 then menu BOY_23_QCRCCF", "dump BOY_23_01", "quit");

            // LastIndexOf, with ordinal comparison, takes the text from the second dump onward, so
            // the cleared checks cannot match the first dump's values.
            var cleared = output.Substring(output.LastIndexOf("type=BOY_23_01", StringComparison.Ordinal));
            // The first dump must show the typed values, which proves there was something to
            // clear.
            Assert.True(output.Contains("[item] BOY_23_15 it_EDIT \"Clear Me\"") && output.Contains("[item] BOY_23_18 it_EDIT \"Springfield\""), output);
            Assert.True(cleared.Contains("[item] BOY_23_15 it_EDIT \"\"") && cleared.Contains("[item] BOY_23_18 it_EDIT \"\""), output);
            // The disabled automatic code keeps its value.
            Assert.True(Regex.IsMatch(cleared, @"\[item\] BOY_23_14 it_EDIT ""C\d+"" \(disabled\)"), output);
        }

        [Fact]
        public void The_configuration_saves_its_switches_and_providers()
        {
            // Two switches are ticked and row 1 of the provider matrix is pressed before button 1
            // is pressed.
            var output = Run("menu BOY_23_QCCONF", "check BOY_23_QCC BOY_S2", "check BOY_23_QCC BOY_S4", "press BOY_23_QCC BOY_M1 BOY_M1D 1", "press BOY_23_QCC 1", "quit");

            Assert.False(output.Contains("[script]"), output);
            // Ticking the boxes turned the partner switch that Dispose sets to Y into N, and
            // turned the tax ID check on.
            Assert.Equal("N", DataLayer.GetValueAsString("SELECT \"U_BOY_UCCBP\" FROM \"@BOY_23_QCCFG\""));
            Assert.Equal("Y", DataLayer.GetValueAsString("SELECT \"U_BOY_BP_CFTID\" FROM \"@BOY_23_QCCFG\""));
            // Provider 2 must be active, and four provider rows must exist in all.
            Assert.Equal("Y", DataLayer.GetValueAsString("SELECT \"U_BOY_ISACTIVE\" FROM \"@BOY_23_QCP\" WHERE \"Code\" = '2'"));
            Assert.Equal(4, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"@BOY_23_QCP\""));
            // Default data of the setup: one configuration row and the partner form's fields.
            Assert.Equal(1, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"@BOY_23_QCCFG\""));
            Assert.Equal(15, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"@BOY_23_QCCBF\" WHERE \"U_BOY_POSITION\" < 999"));
        }

        [Fact]
        public void End_on_an_empty_item_code_in_item_master_or_a_document_line_quick_creates_the_item()
        {
            // From form 150, End in item 5 opens BOY_23_02, and the new code must appear in item
            // 5.
            var output = Run("open 150", "menu 1282", "key 150 5 35", "set BOY_23_02 BOY_23_I1 QCI1", "set BOY_23_02 BOY_23_I2 \"Quick Item\"",
                "press BOY_23_02 BOY_23_IA", "dump 150", "quit");

            Assert.True(output.Contains("[item] 5 it_EDIT \"QCI1\""), output);
            Assert.Equal("Quick Item", DataLayer.GetValueAsString("SELECT \"ItemName\" FROM \"OITM\" WHERE \"ItemCode\" = 'QCI1'"));

            // Here the key action names item 38 with two more values before the key, and the dump
            // must show the new code in row 1, column 1.
            output = Run("open 139", "menu 1282", "key 139 38 1 1 35", "set BOY_23_02 BOY_23_I1 QCI2", "set BOY_23_02 BOY_23_I2 \"Line Item\"",
                "press BOY_23_02 BOY_23_IA", "dump 139", "quit");

            Assert.True(output.Contains("[row 1] 1=\"QCI2\""), output);
            Assert.Equal("Line Item", DataLayer.GetValueAsString("SELECT \"ItemName\" FROM \"OITM\" WHERE \"ItemCode\" = 'QCI2'"));
        }
    }
}
