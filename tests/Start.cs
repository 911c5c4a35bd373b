using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;

namespace Tests
{
    /// <summary>
    /// Starts the add-on in-process on the stand-ins, as MainClass does, with the user's actions
    /// from a script, and returns what the client printed once the script's quit ended the run.
    /// Every run uses one thread, because Mono's WinForms pumps messages only on the thread that
    /// first used it.
    /// </summary>
    public static class Start
    {
        private static readonly BlockingCollection<Action> Runs = new BlockingCollection<Action>();
        private static readonly object Lock = new object();

        static Start()
        {
            var thread = new Thread(() =>
            {
                foreach (var run in Runs.GetConsumingEnumerable())
                    run();
            }) { IsBackground = true, Name = "add-on main thread" };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private static bool _programMade;

        /// <summary>
        /// The modules as MainClass joins them (Config and Shared), after what earlier starts in
        /// this process left behind is forgotten.
        /// </summary>
        public static AddonModules Hub(AddonData addonData)
        {
            // The configuration read by an earlier start in this process is read again.
            typeof(global::Config.Controller.ConfigurationController).GetField("_cachedConfiguration", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // The hubs of earlier starts leave the static events they joined, as one process
            // of the client starts only one: else they, and the connections they reach, stay.
            typeof(Addon).GetField("LicenseCheckCompleted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            typeof(global::Shared.View.ConfigCategoriesForm).GetField("OverviewFormOpenEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            return new AddonModules { new global::Config.Module(addonData), new global::Shared.Module(addonData) };
        }

        /// <summary>
        /// Starts the program as MainClass joins it (Config and Shared) with only the named modules
        /// switched on in the main configuration (their flags, e.g. "BOY_QC"), all off again after.
        /// </summary>
        public static string Program(string[] modulesOn, params string[] actions)
        {
            Func<AddonData, AddonModules> program = Hub;
            if (!_programMade)
                Run(program, "quit");
            _programMade = true;
            Func<Func<string, string>, string> flags = flag => "UPDATE \"@BOY_SOLVABEX_CONFIG\" SET " + string.Join(", ",
                global::Config.Module.SubModules.Where(x => !x.SpecialModule && !x.IsPlugin).Select(x => "\"U_" + x.Uid + "\" = '" + flag(x.Uid) + "'"));
            DataLayer.ExecuteCommand(flags(uid => modulesOn.Contains(uid) ? "Y" : "N"), QueryParsingOptions.NoConversion);
            try
            {
                return Run(program, actions);
            }
            finally
            {
                DataLayer.ExecuteCommand(flags(uid => "N"), QueryParsingOptions.NoConversion);
            }
        }

        public static string Run(Func<AddonData, AddonModules> modules, params string[] actions)
        {
            lock (Lock)
            {
                var script = Path.GetTempFileName();
                File.WriteAllLines(script, actions);
                Environment.SetEnvironmentVariable("B1_SCRIPT", script);
                var console = Console.Out;
                var output = new StringWriter();
                Console.SetOut(TextWriter.Synchronized(output));
                Exception failure = null;
                var ended = new ManualResetEventSlim();
                Runs.Add(() =>
                {
                    try
                    {
                        var addonData = new AddonData("TORLAVIK", "Test Add-on", true, true);
                        Addon.Start(addonData, modules(addonData));
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                    ended.Set();
                });
                var inTime = ended.Wait(TimeSpan.FromMinutes(3));
                Console.SetOut(console);
                Environment.SetEnvironmentVariable("B1_SCRIPT", null);
                File.Delete(script);
                if (!inTime)
                    throw new TimeoutException("The add-on did not end: " + output);
                if (failure != null)
                    throw new Exception("The add-on's start failed: " + output, failure);
                return output.ToString();
            }
        }
    }
}
