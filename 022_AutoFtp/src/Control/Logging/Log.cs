using System;
using System.IO;
using System.Xml;

namespace AutoFtp.Control.Logging
{
    /// <summary>
    /// An event log kept as an XML file: an "Events" root named after the log, one "Event" element an
    /// entry with its date, time, type and source and its message. The file and its folder are
    /// made on the first entry.
    /// </summary>
    public class Log
    {
        private static readonly object Lock = new object();

        private readonly string _name;
        private readonly string _path;
        private readonly string _source;

        public Log(string name, string path, string source)
        {
            _name = name;
            _path = path;
            _source = source;
        }

        /// <summary>
        /// The log that WriteDefaultLogEntry writes to; set at start.
        /// </summary>
        public static Log DefaultLog { get; set; }

        public static void WriteDefaultLogEntry(string message)
        {
            DefaultLog?.WriteEntry(message);
        }

        /// <summary>
        /// Appends an Information entry. A log that cannot be written never stops the program.
        /// </summary>
        public void WriteEntry(string message)
        {
            lock (Lock)
            {
                try
                {
                    var document = new XmlDocument { XmlResolver = null };
                    if (File.Exists(_path))
                        document.Load(_path);
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
                        var root = document.AppendChild(document.CreateElement("Events"));
                        ((XmlElement)root).SetAttribute("LogName", _name);
                    }

                    var now = DateTime.Now;
                    var entry = document.CreateElement("Event");
                    entry.SetAttribute("Date", now.ToString("yyyy-MM-dd"));
                    entry.SetAttribute("Time", now.ToString("HH:mm:ss"));
                    entry.SetAttribute("Type", "Information");
                    entry.SetAttribute("Source", _source);
                    entry.AppendChild(document.CreateElement("Message")).AppendChild(document.CreateTextNode(message ?? string.Empty));
                    document.DocumentElement.AppendChild(entry);
                    document.Save(_path);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Could not write to the log " + _path + ": " + ex.Message);
                }
            }
        }
    }
}
