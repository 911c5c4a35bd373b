using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.UniversalFunctions
{
    /// <summary>
    /// Batches and schedules of universal functions (part 014) from the add-on's start.
    /// </summary>
    public class BatchTests
    {
        private const string Form = "BOY_41_BATCHCFFORM";

        private static string Run(params string[] actions)
        {
            return Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new global::Shared.Module(addonData));
                modules.Add(new global::UniversalFunctions.Module(addonData));
                return modules;
            }, actions);
        }

        private static string Value(string sql)
        {
            Host.Connect();
            return DataLayer.GetValueAsString(sql, QueryParsingOptions.NoConversion);
        }

        /// <summary>
        /// No batches, schedules or functions but a file exporter UF1.
        /// </summary>
        private static void Clean()
        {
            Host.Connect();
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'BOY_41_UFBATCHES'", QueryParsingOptions.NoConversion) == 0)
                Run("quit");
            foreach (var table in new[] { "@BOY_41_UFBATCHES", "@BOY_41_UFSCHEDULES", "@BOY_41_FUNCTIONS" })
                DataLayer.ExecuteCommand("DELETE FROM \"" + table + "\"", QueryParsingOptions.NoConversion);
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_GRIDORCHART\") VALUES ('UF1', 'Export', 1, '00000010', '1')", QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void A_batch_of_a_file_exporter_needs_its_sql_and_cannot_be_removed_while_a_schedule_uses_it()
        {
            Clean();
            var output = Run("menu BOY_41_UFBATCH", "set " + Form + " BOY_E2 Nightly", "choose " + Form + " BOY_E6 UF1", "press " + Form + " 1",
                "set " + Form + " BOY_E4 SELECT CardCode FROM OCRD", "press " + Form + " 1", "quit");
            Assert.True(output.Contains("[status:error] Missing: "), output);
            var code = Value("SELECT \"Code\" FROM \"@BOY_41_UFBATCHES\" WHERE \"Name\" = 'Nightly'");
            Assert.True(Value("SELECT \"U_BOY_UNI\" FROM \"@BOY_41_UFBATCHES\" WHERE \"Name\" = 'Nightly'") == "UF1", output);

            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_UFSCHEDULES\" (\"DocEntry\", \"DocNum\", \"U_BOY_NAME\", \"U_BOY_UNI\") VALUES (1, 1, 'Every night', '" + code + "')", QueryParsingOptions.NoConversion);
            output = Run("menu BOY_41_UFBATCH", "menu 1281", "set " + Form + " BOY_E1 " + code, "press " + Form + " 1", "menu 1283", "quit");
            Assert.True(output.Contains("Every night"), output);
            Assert.Equal(code, Value("SELECT \"Code\" FROM \"@BOY_41_UFBATCHES\" WHERE \"Name\" = 'Nightly'"));
        }

        [Fact]
        public void A_schedule_of_a_batch_is_saved_with_its_recurrence()
        {
            Clean();
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_UFBATCHES\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_UNI\", \"U_BOY_ACTIVE\", \"U_BOY_SQL\") VALUES ('UFB-1', 'Nightly', 1, 'UF1', 'Y', 'SELECT 1 FROM DUMMY')", QueryParsingOptions.NoConversion);
            var output = Run("menu BOY_41_UFSCHEDULES", "choose BOY_41_UFSCHEDULE BOY_100 UFB-1", "set BOY_41_UFSCHEDULE BOY_58 22", "set BOY_41_UFSCHEDULE BOY_59 30",
                "set BOY_41_UFSCHEDULE BOY_79 20270101", "set BOY_41_UFSCHEDULE BOY_82 ops@example.com", "press BOY_41_UFSCHEDULE 1", "quit");
            var confId = Value("SELECT \"U_BOY_CONFID\" FROM \"@BOY_41_UFSCHEDULES\" WHERE \"U_BOY_UNI\" = 'UFB-1'");
            Assert.True(!string.IsNullOrEmpty(confId), output);
            Assert.Contains("ops@example.com", Value("SELECT MAX(\"U_BOY_DATA\") FROM \"@BOY_SCHEDULES\""));
        }
    }
}
