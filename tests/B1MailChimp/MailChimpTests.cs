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
            var output = Run("menu BOY_18_CONFIG", "set " + Conf + " BOY_01 " + Key, "check " + Conf + " BOY_03", "press " + Conf + " 1", "quit");
            Assert.Equal(Key, Value("SELECT \"U_BOY_18_APIKEY\" FROM \"@BOY_18_CONFIG\" WHERE \"Code\" = 'Setup'"));
            Assert.True(Value("SELECT \"U_BOY_18_SECURE\" FROM \"@BOY_18_CONFIG\" WHERE \"Code\" = 'Setup'") == "Y", output);
            var config = ConfigurationController.GetConfiguration();
            Assert.True(config.SecureConnection && config.Api != null, output);
        }

        [Fact]
        public void SyncFlagsUnsubscribedAndCleanedContactsAndSendsChangedMergeFields()
        {
            Configure();
            var list = _service.State.AddList("News");
            list.MergeVars["FNAME"] = "First Name";
            _service.State.AddMember(list, "norm@customer.example", "unsubscribed");
            _service.State.AddMember(list, "mary@maxiteq.example", "cleaned");
            var bob = _service.State.AddMember(list, "bob@acme.example", "subscribed");
            bob.Merges["FNAME"] = "Robert";
            Sql("INSERT INTO \"@BOY_18_MERGETAGS\" (\"Code\", \"Name\", \"U_BOY_18_LIST\", \"U_BOY_18_FIELD\", \"U_BOY_18_TABLE\", \"U_BOY_18_MERGETAG\") VALUES ('1', '1', '" + list.Id + "', 'FirstName', '2', 'FNAME')");
            MergeTagsMapperController.ResetCache();

            var notes = new System.Collections.Generic.List<string>();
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
            // No API key: the sync refuses; an excluded contact is not touched.
            Assert.Throws<Exception>(() => SharedSync.DoSyncEx(s => { }));
            Configure();
            var list = _service.State.AddList("News");
            _service.State.AddMember(list, "norm@customer.example", "unsubscribed");
            Sql("UPDATE OCPR SET \"U_BOY_18_Exclude\" = 'Y' WHERE \"CntctCode\" = 1");
            SharedSync.DoSyncEx(s => { });
            Assert.Equal("N", Value("SELECT \"U_BOY_18_UNSUB\" FROM OCPR WHERE \"CntctCode\" = 1"));
        }
    }
}
