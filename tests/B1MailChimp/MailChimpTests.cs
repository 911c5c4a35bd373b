using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using B1MailChimp.Control;
using MailChimpService;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.B1MailChimp
{
    /// <summary>
    /// The mailing-list sync behind its licence gate (product BOY_MAILCHIMP, refused by the
    /// licence stand-in): the module is started directly, against the local service stand-in
    /// reached through B1_MAILCHIMP_URL.
    /// </summary>
    public class MailChimpTests : IDisposable
    {
        private const string Key = "f00dfeed-us5";
        private const string Conf = "BOY_18_CONF";
        private readonly Server _service;

        public MailChimpTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _service = new Server(port, Key);
            Environment.SetEnvironmentVariable("B1_MAILCHIMP_URL", _service.Url);
            // A first start sets up the module's tables and contact fields.
            Run("quit");
            // Resets the module's state for each test: no configuration row (so no API key), no
            // merge tags, and every contact's bounce, unsubscribe and exclude flags back to 'N'.
            // The cache is cleared so that values read before the reset are not reused.
            Sql("DELETE FROM \"@BOY_18_CONFIG\"; DELETE FROM \"@BOY_18_MERGETAGS\"; UPDATE OCPR SET \"U_BOY_18_BOUNCE\" = 'N', \"U_BOY_18_UNSUB\" = 'N', \"U_BOY_18_Exclude\" = 'N'");
            CacheController.ClearAllCache();
        }

        public void Dispose()
        {
            Sql("DELETE FROM \"@BOY_18_CONFIG\"; DELETE FROM \"@BOY_18_MERGETAGS\"; UPDATE OCPR SET \"U_BOY_18_BOUNCE\" = 'N', \"U_BOY_18_UNSUB\" = 'N', \"U_BOY_18_Exclude\" = 'N'");
            CacheController.ClearAllCache();
            Environment.SetEnvironmentVariable("B1_MAILCHIMP_URL", null);
            _service.Dispose();
        }

        private static void Sql(string sql)
        {
            DataLayer.ExecuteCommand(sql, QueryParsingOptions.NoConversion);
        }

        private static string Value(string sql)
        {
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(sql, QueryParsingOptions.NoConversion);
        }

        private static string Run(params string[] actions)
        {
            // Each run gets a fresh module list with the Shared module added before the
            // mailing-list module. The returned text is the run's output, which the tests search
            // for dumped form contents and status messages.
            return Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new global::Shared.Module(addonData));
                modules.Add(new global::B1MailChimp.Module(addonData));
                return modules;
            }, actions);
        }

        private static void Configure()
        {
            Sql("DELETE FROM \"@BOY_18_CONFIG\"; INSERT INTO \"@BOY_18_CONFIG\" (\"Code\", \"Name\", \"U_BOY_18_APIKEY\", \"U_BOY_18_SECURE\") VALUES ('Setup', 'MailChimp Config', '" + Key + "', 'N')");
            CacheController.ClearAllCache();
        }

        [Fact]
        public void SetupAndConfigurationStoreTheKeyAndSecureFlag()
        {
            Assert.Equal("N", Value("SELECT \"U_BOY_18_Exclude\" FROM OCPR WHERE \"CntctCode\" = 1"));
            // Opens the setup form, types the key into BOY_01, ticks BOY_03 and presses "1". The
            // next asserts expect the key stored and SECURE turned to 'Y' by that tick.
            var output = Run("menu BOY_18_CONFIG", "set " + Conf + " BOY_01 " + Key, "check " + Conf + " BOY_03", "press " + Conf + " 1", "quit");
            Assert.Equal(Key, Value("SELECT \"U_BOY_18_APIKEY\" FROM \"@BOY_18_CONFIG\" WHERE \"Code\" = 'Setup'"));
            Assert.True(Value("SELECT \"U_BOY_18_SECURE\" FROM \"@BOY_18_CONFIG\" WHERE \"Code\" = 'Setup'") == "Y", output);
            var config = ConfigurationController.GetConfiguration();
            Assert.True(config.SecureConnection && config.Api != null, output);
        }

        [Fact]
        public void SyncFlagsUnsubscribedAndCleanedContactsAndSendsChangedMergeFields()
        {
            // Contacts 1, 2 and 3 carry norm's, mary's and bob's addresses. The asserts expect
            // norm's "unsubscribed" to set contact 1's unsubscribe flag, mary's "cleaned" to set
            // contact 2's bounce flag, and bob's "subscribed" to leave contact 3 at 'N'.
            Configure();
            var list = _service.State.AddList("News");
            list.MergeVars["FNAME"] = "First Name";
            _service.State.AddMember(list, "norm@customer.example", "unsubscribed");
            _service.State.AddMember(list, "mary@maxiteq.example", "cleaned");
            var bob = _service.State.AddMember(list, "bob@acme.example", "subscribed");
            bob.Merges["FNAME"] = "Robert";
            Sql("INSERT INTO \"@BOY_18_MERGETAGS\" (\"Code\", \"Name\", \"U_BOY_18_LIST\", \"U_BOY_18_FIELD\", \"U_BOY_18_TABLE\", \"U_BOY_18_MERGETAG\") VALUES ('1', '1', '" + list.Id + "', 'FirstName', '2', 'FNAME')");
            // Required after inserting the mapping, so the mapper does not keep a cached, empty
            // mapping.
            MergeTagsMapperController.ResetCache();

            var notes = new System.Collections.Generic.List<string>();
            // Messages from the sync are collected only to serve as failure text for the asserts.
            SharedSync.DoSyncEx(notes.Add);

            var all = string.Join("\n", notes);
            Assert.True(Value("SELECT \"U_BOY_18_UNSUB\" FROM OCPR WHERE \"CntctCode\" = 1") == "Y", all);
            Assert.Equal("Y", Value("SELECT \"U_BOY_18_BOUNCE\" FROM OCPR WHERE \"CntctCode\" = 2"));
            Assert.Equal("N", Value("SELECT \"U_BOY_18_UNSUB\" FROM OCPR WHERE \"CntctCode\" = 3"));
            Assert.True(bob.Merges["FNAME"] == "Bob", all);
        }

        [Fact]
        public void ContactsWithoutKeyOrExcludedAreLeftAlone()
        {
            // No API key: the sync refuses, from the setup form too; an excluded contact is not touched.
            Assert.Throws<Exception>(() => SharedSync.DoSyncEx(s => { }));
            // Presses BOY_05 on the setup form with no key stored. The wait lets the form's
            // attempt report its status before quit, so a missing "synchronization complete"
            // really means the sync was refused.
            var refused = Run("menu BOY_18_CONFIG", "press " + Conf + " BOY_05", "wait 3000", "quit");
            Assert.True(refused.Contains("[status:error] API Key not valid") && !refused.Contains("synchronization complete"), refused);
            Configure();
            var list = _service.State.AddList("News");
            _service.State.AddMember(list, "norm@customer.example", "unsubscribed");
            Sql("UPDATE OCPR SET \"U_BOY_18_Exclude\" = 'Y' WHERE \"CntctCode\" = 1");
            SharedSync.DoSyncEx(s => { });
            Assert.Equal("N", Value("SELECT \"U_BOY_18_UNSUB\" FROM OCPR WHERE \"CntctCode\" = 1"));
            // Nor can it be unsubscribed in the partner form's contacts.
            var output = Run("open 134 C20000", "set 134 107 U_BOY_18_UNSUB 1 Y", "dump 134", "quit");
            Assert.True(output.Contains("8=\"norm@customer.example\" U_BOY_18_BOUNCE=\"N\" U_BOY_18_UNSUB=\"N\"") && output.Contains("excluded"), output);
        }
        [Fact]
        public void ClearCacheRereadsTheListsAndTheScheduleIsSavedAndRemoved()
        {
            Configure();
            _service.State.AddList("News");
            // This read caches one list; "Offers" is added afterwards, so only BOY_04's cache
            // clear can make the count 2.
            Assert.Single(ListController.Lists());
            _service.State.AddList("Offers");
            // Besides clearing the cache, ticks BOY_14 and fills the error e-mail in BOY_10 and 3
            // in BOY_07. After "1", the schedule row is expected to hold that e-mail and a start
            // of T03:00:00.
            var output = Run("menu BOY_18_CONFIG", "press " + Conf + " BOY_04",
                "check " + Conf + " BOY_14", "set " + Conf + " BOY_10 errors@company.example", "set " + Conf + " BOY_07 3", "press " + Conf + " 1", "quit");
            Assert.True(output.Contains("Cache cleared") && ListController.Lists().Count == 2, output);
            var id = Value("SELECT \"U_BOY_18_CONFID\" FROM \"@BOY_18_CONFIG\" WHERE \"Code\" = 'Setup'");
            var schedule = Value("SELECT CONCAT_WS('|', \"U_BOY_E_EMAIL\", \"U_BOY_START\") FROM \"@BOY_SBO_SCHEDULE\" WHERE \"U_BOY_CONF_ID\" = '" + id + "'");
            Assert.True(id.Length > 0 && schedule.Contains("errors@company.example") && schedule.Contains("T03:00:00"), output + schedule);
            // Ticking BOY_14 again and saving is expected to delete the schedule row and empty the
            // configuration's schedule id.
            output = Run("menu BOY_18_CONFIG", "check " + Conf + " BOY_14", "press " + Conf + " 1", "quit");
            Assert.True(Value("SELECT COUNT(*) FROM \"@BOY_SBO_SCHEDULE\" WHERE \"U_BOY_CONF_ID\" = '" + id + "'") == "0", output);
            Assert.Equal("", Value("SELECT \"U_BOY_18_CONFID\" FROM \"@BOY_18_CONFIG\" WHERE \"Code\" = 'Setup'"));
        }

        [Fact]
        public void MergeTagMapperSavesTheMappedTagsOfTheList()
        {
            Configure();
            var list = _service.State.AddList("News");
            list.MergeVars["FNAME"] = "First Name";
            const string Form = "BOY_18_MERGETAGS";
            // Selects the list in BOY_01, fills Table 2 and Field FirstName in row 1 of the BOY_02
            // matrix, and saves. Exactly one mapping row FNAME|2|FirstName is expected.
            var output = Run("menu BOY_18_CONFIG", "press " + Conf + " BOY_06", "select " + Form + " BOY_01 News",
                "set " + Form + " BOY_02 Table 1 2", "set " + Form + " BOY_02 Field 1 FirstName", "press " + Form + " 1", "quit");
            Assert.True(Value("SELECT COUNT(*) FROM \"@BOY_18_MERGETAGS\"") == "1", output);
            Assert.Equal("FNAME|2|FirstName", Value("SELECT CONCAT(\"U_BOY_18_MERGETAG\", '|', \"U_BOY_18_TABLE\", '|', \"U_BOY_18_FIELD\") FROM \"@BOY_18_MERGETAGS\" WHERE \"U_BOY_18_LIST\" = '" + list.Id + "'"));
        }

        [Fact]
        public void AddSubscribersSubscribesTheTickedContactsWithTheirGroupsAndTags()
        {
            Configure();
            var list = _service.State.AddList("News");
            list.MergeVars["FNAME"] = "First Name";
            list.Groupings.Add(new Grouping { Id = 7, Name = "Interests", Groups = { "Tech", "Food" } });
            _service.State.AddMember(list, "norm@customer.example", "subscribed");
            _service.State.AddList("Plain");
            Sql("INSERT INTO \"@BOY_18_MERGETAGS\" (\"Code\", \"Name\", \"U_BOY_18_LIST\", \"U_BOY_18_FIELD\", \"U_BOY_18_TABLE\", \"U_BOY_18_MERGETAG\") VALUES ('1', '1', '" + list.Id + "', 'FirstName', '2', 'FNAME')");
            const string Form = "BOY_18_ADDSUB";
            // "Plain" is chosen before "News" so the form moves from one list to another before
            // the grouping "Interests" is picked. Row 0 is then ticked in the groups matrix and in
            // the contacts matrix. The asserts expect bob subscribed with FNAME "Bob" and only
            // group "Tech" under grouping 7, and mary's contact not added.
            var output = Run("menu BOY_18_SUBR", "select " + Form + " BOY_06 Plain", "select " + Form + " BOY_06 News", "select " + Form + " BOY_11 Interests",
                "set " + Form + " BOY_17 BOY_13b 0 Y", "set " + Form + " BOY_02 BOY_01a 0 Y", "press " + Form + " 1", "dump " + Form, "quit");
            var bob = list.Members.FirstOrDefault(m => m.Email == "bob@acme.example");
            Assert.True(bob != null && bob.Status == "subscribed" && bob.Merges["FNAME"] == "Bob", output);
            Assert.True(bob.Groups.ContainsKey(7) && bob.Groups[7].SequenceEqual(new[] { "Tech" }), output);
            Assert.DoesNotContain(list.Members, m => m.Email == "mary@maxiteq.example");
        }

        [Fact]
        public void ReportsFlagBouncedAndUnsubscribedContactsAndStatisticsShowTheActivity()
        {
            Configure();
            var list = _service.State.AddList("News");
            _service.State.AddMember(list, "mary@maxiteq.example", "cleaned");
            var norm = _service.State.AddMember(list, "norm@customer.example", "subscribed");
            // The campaign records an open and then an unsubscribe by norm. Norm's member status
            // and reason are changed between the two, so the reports see a reason text and the
            // statistics an open.
            var campaign = _service.State.Send(list, "Spring news");
            campaign.Activities.Add(new Activity { Email = norm.Email, Action = "open", Time = DateTime.Now });
            norm.Status = "unsubscribed";
            norm.Reason = "NORMAL";
            norm.ReasonText = "too many mails";
            campaign.Activities.Add(new Activity { Email = norm.Email, Action = "unsub", Time = DateTime.Now });
            // Runs the bounce report and the unsubscribe report, each dumped from the shared
            // report form, then loads the statistics of the campaign chosen in BOY_CB1 with
            // BOY_B2.
            var output = Run("menu BOY_18_BOUNCR", "dump BOY_18_REPORT", "menu BOY_18_UNSUBR", "dump BOY_18_REPORT",
                "menu BOY_18_STATS", "select BOY_18_MCSF BOY_CB1 \"Spring news\"", "press BOY_18_MCSF BOY_B2", "dump BOY_18_MCSF", "quit");
            Assert.True(Value("SELECT \"U_BOY_18_BOUNCE\" FROM OCPR WHERE \"CntctCode\" = 2") == "Y", output);
            Assert.Equal("Y", Value("SELECT \"U_BOY_18_UNSUB\" FROM OCPR WHERE \"CntctCode\" = 1"));
            Assert.True(output.Contains("Mary Maxi") && output.Contains("too many mails") && output.Contains("open"), output);
        }

        [Fact]
        public void PartnerFormSynchronisesTheContactAndOpensItsPropertiesAndStatistics()
        {
            Configure();
            var news = _service.State.AddList("News");
            news.MergeVars["FNAME"] = "First Name";
            var norm = _service.State.AddMember(news, "norm@customer.example", "subscribed");
            _service.State.AddMember(_service.State.AddList("Offers"), norm.Email, "cleaned");
            _service.State.Send(news, "Spring news");
            Sql("INSERT INTO \"@BOY_18_MERGETAGS\" (\"Code\", \"Name\", \"U_BOY_18_LIST\", \"U_BOY_18_FIELD\", \"U_BOY_18_TABLE\", \"U_BOY_18_MERGETAG\") VALUES ('1', '1', '" + news.Id + "', 'FirstName', '2', 'FNAME')");
            // Uses the choices BOY_04_8, BOY_04_7 and BOY_04_9 of the partner form's BOY_04_6
            // button. The asserts expect them, in that order, to sync the contact (bounce 'Y' from
            // its cleaned "Offers" membership), open its properties form listing each list's
            // status, and open the statistics form for C20000, where BOY_CK2 and BOY_B1 load data.
            var output = Run("open 134 C20000", "select 134 BOY_04_6 BOY_04_8", "press 134 BOY_04_6", "dump 134",
                "select 134 BOY_04_6 BOY_04_7", "press 134 BOY_04_6", "dump BOY_18_PROF", "select 134 BOY_04_6 BOY_04_9", "press 134 BOY_04_6", "dump BOY_18_MCSF",
                "check BOY_18_MCSF BOY_CK2", "press BOY_18_MCSF BOY_B1", "quit");
            Assert.True(norm.Merges.TryGetValue("FNAME", out var name) && name == "Norm", output);
            Assert.Contains("U_BOY_18_BOUNCE=\"Y\" U_BOY_18_UNSUB=\"N\"", output);
            Assert.True(output.Contains("type=BOY_18_PROF") && output.Contains("List=\"Offers\" Status=\"cleaned\""), output);
            Assert.Contains("C20000", output.Substring(output.IndexOf("type=BOY_18_MCSF", StringComparison.Ordinal)));
            Assert.Contains("Data loaded", output);
        }

        [Fact]
        public void UnsubscribingInTheContactsMatrixUnsubscribesEveryListAndResubscribingIsRefused()
        {
            Configure();
            var news = _service.State.AddMember(_service.State.AddList("News"), "norm@customer.example", "subscribed");
            // Off Offers already: the service's refusal there counts as done.
            var offers = _service.State.AddMember(_service.State.AddList("Offers"), news.Email, "unsubscribed");
            // After saving with "1", setting the cell back to 'N' is expected to leave it 'Y' and
            // the form in OK mode, since a resubscribe is refused.
            var output = Run("open 134 C20000", "set 134 107 U_BOY_18_UNSUB 1 Y", "press 134 1", "set 134 107 U_BOY_18_UNSUB 1 N", "dump 134", "quit");
            Assert.True(news.Status == "unsubscribed" && offers.Status == "unsubscribed", output);
            Assert.Equal("Y", Value("SELECT \"U_BOY_18_UNSUB\" FROM OCPR WHERE \"CntctCode\" = 1"));
            Assert.True(output.Contains("mode=fm_OK_MODE") && output.Contains("8=\"norm@customer.example\" U_BOY_18_BOUNCE=\"N\" U_BOY_18_UNSUB=\"Y\""), output);
        }
    }
}
