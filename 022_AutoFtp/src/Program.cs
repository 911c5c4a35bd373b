/*
 * Entry point with two modes. With a command-line argument, it runs the saved configuration whose
 * Id matches and logs to Logs\Eventlog.xml under the startup path, recording any exception instead
 * of letting it escape. Without arguments, it opens ConfigurationForm for editing. Entries written
 * through Log directly, such as "Starting", "Done" and errors, ignore the per-configuration
 * logging flag, while entries written through LogController follow it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AutoFtp.Control;
using AutoFtp.Control.Logging;
using AutoFtp.Model;

namespace AutoFtp
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Log.DefaultLog = new Log("EventLog : Auto program", Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "Logs" + System.IO.Path.DirectorySeparatorChar + "Eventlog.xml", "Eventlog");
            Log.WriteDefaultLogEntry("Starting");

            if (args.Length > 0)
            {
                // Only the first argument is read, and it must be an integer Id. It is parsed
                // before the try block, so a non-numeric value throws out of Main without the
                // error entry below.
                var id = Convert.ToInt32(args[0]);

                Log.WriteDefaultLogEntry(String.Format("Got a configuration ID: {0}", id));

                try
                {
                    var configuration = ConfigurationController
                            .GetConfigurations()
                            .FirstOrDefault(x => x.Id == id);

                    if (configuration != null)
                    {
                        // Set before the first LogController entry, so the configuration's Logging
                        // attribute decides whether controller messages are written.
                        LogController.Initialize(configuration.LogEnabled);

                        switch (configuration.Type)
                        {
                            case ConfigurationType.Ftp:

                                LogController.WriteDefaultLogEntry(String.Format("Found an FTP configuration to run: {0}", configuration.Name));

                                FtpController.Execute((FtpConfiguration)configuration);

                                break;

                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    else
                        Log.WriteDefaultLogEntry(String.Format("No configuration for ID: {0} found. Please check the Config.xml.", id));
                }
                catch (Exception ex)
                {
                    // Validation messages from the controllers, connection failures and load
                    // errors all end up here, and "Done" is still logged afterwards.
                    Log.WriteDefaultLogEntry(String.Format("Error executing config with id: {0}. Exception: {1}", id, ex));
                }
            }
            else
            {
                // In editor mode, controller logging is always on.
                LogController.Initialize(true);

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new ConfigurationForm());
            }

            Log.WriteDefaultLogEntry("Done");
        }
    }
}
