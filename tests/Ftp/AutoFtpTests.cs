/*
 * Runs AutoFtp.exe under mono as a separate process, from a copy in a fresh temp folder, and
 * checks both the files it moves and the messages in its Logs/Eventlog.xml. Each test instance
 * gets its own temp folder and a randomly named remote folder. The constructor makes the remote
 * folder under FTP_ROOT, and Dispose deletes it along with the temp folder, so tests do not see
 * each other's files. Job builds one Configuration element per job, and WriteConfig saves them as
 * Config.xml next to the exe before Run starts it with a job ID. The editor test drives the
 * program's window with xdotool instead and then reads back the Config.xml it saved.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Elderix.Utilities;
using Xunit;

namespace Tests.Ftp
{
    /// <summary>
    /// AutoFtp.exe as a process (a copy in a folder of its own, with its Config.xml and Logs) against
    /// the local FTP server (stubs/ftp-servers.sh); the server's files are looked at in FTP_ROOT.
    /// </summary>
    public class AutoFtpTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so _dir already exists when the exe
        /// is copied into it.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "autoftp-" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// Ten hex characters of a GUID make the name unique for each test instance. It starts with
        /// a slash as an FTP path, and OnServer trims that slash to reach the same folder on disk.
        /// </summary>
        private readonly string _remote = "/af" + Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// Host, port and credentials come from environment variables, with defaults. The SFTP
        /// tests read theirs through the same Setting.
        /// </summary>
        private readonly string _server = Setting("FTP_HOST", "127.0.0.1");
        private readonly string _port = Setting("FTP_PORT", "2121");

        public AutoFtpTests()
        {
            // The exe is copied from the test assembly's folder so that its Config.xml and Logs
            // land in this instance's folder.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(AutoFtpTests).Assembly.Location), "AutoFtp.exe"), Path.Combine(_dir, "AutoFtp.exe"));
            Directory.CreateDirectory(OnServer(string.Empty));
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            Directory.Delete(OnServer(string.Empty), true);
        }

        internal static string Setting(string name, string fallback)
        {
            return Environment.GetEnvironmentVariable(name) ?? fallback;
        }

        [Fact]
        public void DownloadJobsFetchTheMatchingFilesAndDeleteThemWhenAsked()
        {
            foreach (var name in new[] { "a.txt", "b.txt", "c.csv" })
                File.WriteAllText(OnServer(name), name);
            // Job 1 downloads only *.txt files, in passive mode. Job 2 downloads every file and
            // removes each one from the server.
            WriteConfig(Job(1, "Download", Local("in1"), "*.txt", passive: true), Job(2, "DownloadWithDelete", Local("in2")));

            var log = Run("1");
            // Files sorts names ordinally, so the expected arrays are written in ordinal order.
            Assert.Equal(new[] { "a.txt", "b.txt" }, Files(Local("in1")));
            // A plain download leaves all three files on the server.
            Assert.Equal(3, Files(OnServer(string.Empty)).Length);
            Assert.Contains("Found 2 files to download", log);
            // The expected message joins the local folder and the file name with a backslash.
            Assert.Contains(string.Format("Downloaded {0}/a.txt to {1}\\a.txt", _remote, Local("in1")), log);

            log = Run("2");
            Assert.Equal(new[] { "a.txt", "b.txt", "c.csv" }, Files(Local("in2")));
            Assert.Equal("c.csv", File.ReadAllText(Path.Combine(Local("in2"), "c.csv")));
            Assert.Empty(Files(OnServer(string.Empty)));
            Assert.Contains(string.Format("Downloaded {0}/c.csv to {1}\\c.csv and removed the remote file", _remote, Local("in2")), log);
            // Done is the last message of a completed run.
            Assert.Equal("Done", log.Last());
        }

        [Fact]
        public void UploadJobsSendTheFilesAndDeleteOrMoveThemAsConfigured()
        {
            // Upload jobs point at the up subfolder (see Job). Each job has its own local folder
            // with its files, and they all share one error folder. Job 6 gets a wrong password so
            // that it fails.
            WriteConfig(
                Job(3, "Upload", Local("up3", "x.txt"), error: Local("err")),
                Job(4, "UploadAndArchive", Local("up4", "y.txt", "skip.csv"), "*.txt", archive: Local("archive"), error: Local("err"), passive: true),
                Job(5, "UploadWithDelete", Local("up5", "z.txt"), error: Local("err")),
                Job(6, "Upload", Local("up6", "bad.txt"), password: "wrong", error: Local("err")));

            // Each job runs in its own process, must exit with code 0 and must log its upload
            // result.
            foreach (var id in new[] { "3", "4", "5" })
                Assert.Contains("Done with FTP operation (Upload). Result below", Run(id));
            // x from Upload, y from UploadAndArchive and z from UploadWithDelete all reach the
            // server's up folder.
            Assert.Equal(new[] { "x.txt", "y.txt", "z.txt" }, Files(OnServer("up")));
            Assert.Equal("y.txt", File.ReadAllText(OnServer("up/y.txt")));
            Assert.Empty(Files(Local("up3")));
            // The *.txt filter leaves skip.csv behind, and the file that was sent is moved to the
            // archive folder.
            Assert.Equal(new[] { "skip.csv" }, Files(Local("up4")));
            Assert.Equal(new[] { "y.txt" }, Files(Local("archive")));
            Assert.Empty(Files(Local("up5")));

            // After the failed login, the file is moved to the error folder. Its log line starts
            // with the failure and ends with the path it was moved to.
            var log = Run("6");
            Assert.Equal(new[] { "bad.txt" }, Files(Local("err")));
            Assert.Contains(log, x => x.StartsWith("bad.txt: Failed - Error during upload: ") && x.EndsWith("(moved to " + Path.Combine(Local("err"), "bad.txt") + ")"));
        }

        [Fact]
        public void AnUnknownIdIsLoggedAndANonNumericArgumentEndsTheRunUnlogged()
        {
            WriteConfig(Job(1, "Download", Local("in")));

            // An unknown ID is still logged through to Done and exits with code 0.
            var unknown = new[] { "Starting", "Got a configuration ID: 99", "No configuration for ID: 99 found. Please check the Config.xml.", "Done" };
            Assert.Equal(unknown, Run("99"));

            // Converted before the try: the run ends with the unhandled exception, nothing more logged.
            int code;
            // The log accumulates across runs in the same folder, so it holds the earlier run's
            // four messages followed by only this run's Starting.
            var log = Run("abc", out code);
            Assert.NotEqual(0, code);
            Assert.Equal(unknown.Concat(new[] { "Starting" }), log);
        }

        [Fact]
        public void TheEditorAddsAJobThatIsSavedWithItsPasswordEncryptedAndThenRuns()
        {
            File.WriteAllText(OnServer("e.txt"), "editor");
            // An empty argument opens the editor window.
            using (var editor = Start(string.Empty))
            {
                try
                {
                    // Each string is one xdotool call, because typed text ends its call (see Xdo).
                    // The first call finds the window, clicks into it, presses alt+a and types the
                    // name. The rest tab from field to field, and alt+s ends the sequence.
                    Xdo("search --sync --name \"AutoFtp jobs\" mousemove --window %1 5 5 click 1 sleep 1 key alt+a sleep 0.5 type \"Editor job\"", "key Tab type " + _server,
                        "key Tab type " + _port, "key Tab type " + Setting("FTP_USER", "ftptest"),
                        "key Tab type \"" + Setting("FTP_PASSWORD", "ftptest") + "\"", "key Tab type " + _remote, "key Tab type " + Local("in"), "key alt+s");
                    // Waits up to 100 × 100 ms, about 10 seconds, for Config.xml to appear, then
                    // half a second more so the file can be written out before the editor is
                    // killed.
                    for (var i = 0; i < 100 && !File.Exists(Path.Combine(_dir, "Config.xml")); i++)
                        Thread.Sleep(100);
                    Thread.Sleep(500);
                }
                finally
                {
                    // The editor is killed in finally, so a failed xdotool step does not leave the
                    // window running.
                    editor.Kill();
                }
            }

            // Single requires exactly one saved job, and that job must have ID 1.
            var job = XDocument.Load(Path.Combine(_dir, "Config.xml")).Root.Elements("Configuration").Single();
            Assert.Equal("1", (string)job.Attribute("Id"));
            Assert.Equal("Editor job", (string)job.Element("Name"));
            Assert.Equal(_server, (string)job.Element("Server"));
            Assert.Equal(_port, (string)job.Element("Port"));
            Assert.Equal(Local("in"), (string)job.Element("LocalFolder"));
            // The stored password differs from the typed one, and decrypting it with the key that
            // Job also uses gives the typed password back.
            Assert.NotEqual(Setting("FTP_PASSWORD", "ftptest"), (string)job.Element("Password"));
            Assert.Equal(Setting("FTP_PASSWORD", "ftptest"), Encryption.Decrypt((string)job.Element("Password"), "ENCRYPTION_KEY_PLACEHOLDER"));

            // The saved job then runs like any other and downloads e.txt into the local folder
            // that was typed in.
            Assert.Equal("Done", Run("1").Last());
            Assert.Equal("editor", File.ReadAllText(Path.Combine(Local("in"), "e.txt")));
        }

        private string OnServer(string path)
        {
            return Path.Combine(Setting("FTP_ROOT", "/tmp/torlavik-ftp"), _remote.TrimStart('/'), path);
        }

        /// <summary>
        /// A local folder of this test; the named files are made in it.
        /// </summary>
        private string Local(string folder, params string[] files)
        {
            // The folder is made only when files are given. Download targets are left for AutoFtp
            // to create.
            var path = Path.Combine(_dir, folder);
            if (files.Length > 0)
                Directory.CreateDirectory(path);
            foreach (var file in files)
                File.WriteAllText(Path.Combine(path, file), file);
            return path;
        }

        private static string[] Files(string folder)
        {
            // Returns names only, in ordinal order, so comparisons do not depend on the listing
            // order or the culture.
            return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal).ToArray();
        }

        private XElement Job(int id, string operation, string local, string filter = "*.*", string archive = "", string error = "", string password = null, bool passive = false)
        {
            // Upload jobs use the remote up subfolder, which keeps uploaded files apart from the
            // download sources.
            var remote = operation.StartsWith("Upload") ? _remote + "/up" : _remote;
            // Operation is stored as its index in this list, so UploadAndArchive gives 4. A name
            // not in the list gives -1.
            var operationNumber = new[] { "Download", "DownloadWithDelete", "Upload", "UploadWithDelete", "UploadAndArchive" }.ToList().IndexOf(operation);
            return new XElement("Configuration", new XAttribute("Id", id), new XAttribute("Type", 0), new XAttribute("Logging", "true"),
                new XElement("Name", operation + " " + id), new XElement("Server", _server), new XElement("Port", _port), new XElement("Username", Setting("FTP_USER", "ftptest")),
                new XElement("Password", Encryption.Encrypt(password ?? Setting("FTP_PASSWORD", "ftptest"), "ENCRYPTION_KEY_PLACEHOLDER")),
                new XElement("RemoteFolder", remote), new XElement("LocalFolder", local), new XElement("UploadArchiveFolder", archive),
                new XElement("UploadErrorFolder", error), new XElement("Filter", filter), new XElement("Operation", operationNumber),
                new XElement("UserPassive", passive ? "Y" : "N"));
        }

        private void WriteConfig(params XElement[] jobs)
        {
            new XElement("Configurations", jobs).Save(Path.Combine(_dir, "Config.xml"));
        }

        private Process Start(string argument)
        {
            // Starts the copied exe through mono with output and error redirected. The path is
            // quoted so it can contain spaces.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(_dir, "AutoFtp.exe") + "\" " + argument)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // MONO_IOMAP=all makes mono map paths case-insensitively and accept backslashes.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(start);
        }

        private string[] Run(string argument)
        {
            int code;
            var log = Run(argument, out code);
            Assert.Equal(0, code);
            return log;
        }

        /// <summary>
        /// Runs AutoFtp.exe with the argument and gives the messages of its log so far.
        /// </summary>
        private string[] Run(string argument, out int code)
        {
            using (var process = Start(argument))
            {
                // Standard error is read to its end before waiting, so the process cannot block on
                // a full error pipe.
                process.StandardError.ReadToEnd();
                // Waits up to a minute for the process to end.
                Assert.True(process.WaitForExit(60000), "AutoFtp did not end");
                code = process.ExitCode;
            }
            // The log is read after the process exits and holds every run in this folder so far,
            // not only this one.
            return XDocument.Load(Path.Combine(_dir, "Logs", "Eventlog.xml")).Root.Elements("Event").Select(x => (string)x.Element("Message")).ToArray();
        }

        /// <summary>
        /// Runs xdotool commands on the display of the test run (xvfb-run), one call each (a typed text
        /// ends its call).
        /// </summary>
        private static void Xdo(params string[] commands)
        {
            foreach (var command in commands)
            {
                using (var process = Process.Start(new ProcessStartInfo("xdotool", command) { UseShellExecute = false, RedirectStandardError = true }))
                {
                    // Reading standard error asynchronously keeps xdotool from blocking on a full
                    // pipe.
                    process.BeginErrorReadLine();
                    // After 30 seconds the call is killed and the test fails, naming the command.
                    if (!process.WaitForExit(30000))
                    {
                        process.Kill();
                        Assert.Fail("xdotool did not end: " + command);
                    }
                }
                // The pause after each call gives the window time to take the input.
                Thread.Sleep(300);
            }
        }
    }
}
