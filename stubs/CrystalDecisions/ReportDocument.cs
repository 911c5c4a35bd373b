// Stand-in for the report engine's report (CrystalDecisions.CrystalReports.Engine.ReportDocument):
// it loads a report file, lists its parameters, takes their values and a database logon, and
// "renders" the report as plain text: the report file, the logon (without the password), the
// format or printer, and each parameter with the value it got, one a line.
// A report file here is plain text, one parameter a line, "name;kind" or "name;kind;subreport":
// kind is a ParameterValueKind name (for example StringParameter), and the third part, when given,
// names the subreport the parameter belongs to. Blank lines are skipped.
// Export writes that text to the file named, whatever the format. There is no printer here:
// printing appends the text (with printer and copies) to print.txt in the folder named by the
// setting CRYSTAL_PRINTER_FOLDER, the plainest trace a test can read; with no such setting printing
// fails as with no printer. Collation and page range are not rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// A report loaded from a report file.
    /// </summary>
    public class ReportDocument
    {
        // The setting naming the folder that stands for the printers.
        private const string PrinterFolderSetting = "CRYSTAL_PRINTER_FOLDER";

        private readonly ParameterFields _parameterFields = new ParameterFields();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly PrintOptions _printOptions = new PrintOptions();
        private string _fileName;
        private string _logon;

        /// <summary>
        /// The parameters of the report and of its subreports, in file order.
        /// </summary>
        public ParameterFields ParameterFields
        {
            get { return _parameterFields; }
        }

        /// <summary>
        /// The printer the report is printed on.
        /// </summary>
        public PrintOptions PrintOptions
        {
            get { return _printOptions; }
        }

        /// <summary>
        /// Reads the report file; a missing file or a line with an unknown kind throws.
        /// </summary>
        public void Load(string filename)
        {
            foreach (var line in File.ReadAllLines(filename))
            {
                if (line.Trim().Length == 0)
                    continue;
                var parts = line.Split(';');
                if (parts.Length < 2)
                    throw new FormatException("Report file line is not \"name;kind\": " + line);
                var kind = (ParameterValueKind)Enum.Parse(typeof(ParameterValueKind), parts[1].Trim());
                var reportName = parts.Length > 2 ? parts[2].Trim() : string.Empty;
                _parameterFields.Add(new ParameterField(parts[0].Trim(), kind, reportName));
            }
            _fileName = filename;
        }

        /// <summary>
        /// Gives a parameter of the main report its value; a name the main report has not throws.
        /// </summary>
        public void SetParameterValue(string name, object val)
        {
            for (int i = 0; i < _parameterFields.Count; i++)
            {
                if (_parameterFields[i].Name == name && _parameterFields[i].ReportName.Length == 0)
                {
                    _values[name] = val;
                    return;
                }
            }
            throw new ArgumentException("The report has no parameter " + name, "name");
        }

        /// <summary>
        /// Logs the report's tables on to a database.
        /// </summary>
        public void SetDatabaseLogon(string user, string password, string server, string database)
        {
            _logon = user + "@" + server + "/" + database;
        }

        /// <summary>
        /// Writes the report to a file.
        /// </summary>
        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            File.WriteAllText(fileName, Render("Format: " + formatType));
        }

        /// <summary>
        /// Prints the report on the printer of the print options.
        /// </summary>
        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            var folder = Environment.GetEnvironmentVariable(PrinterFolderSetting);
            if (string.IsNullOrEmpty(folder))
                throw new InvalidOperationException("No printer: the setting " + PrinterFolderSetting + " names no folder");
            File.AppendAllText(Path.Combine(folder, "print.txt"),
                Render(string.Format(CultureInfo.InvariantCulture, "Printer: {0}, copies: {1}", _printOptions.PrinterName, nCopies)));
        }

        /// <summary>
        /// Closes the report; it keeps nothing open here.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Frees the report; it holds nothing here.
        /// </summary>
        public void Dispose()
        {
        }

        private string Render(string output)
        {
            var text = new StringBuilder();
            text.AppendLine("Report: " + _fileName);
            if (_logon != null)
                text.AppendLine("Logon: " + _logon);
            text.AppendLine(output);
            for (int i = 0; i < _parameterFields.Count; i++)
            {
                var field = _parameterFields[i];
                object value;
                if (field.ReportName.Length == 0 && _values.TryGetValue(field.Name, out value))
                    text.AppendLine(field.Name + ": " + string.Format(CultureInfo.InvariantCulture, "{0}", value));
            }
            return text.ToString();
        }
    }
}
