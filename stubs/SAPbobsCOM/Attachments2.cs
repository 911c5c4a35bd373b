// Stand-in for the client's DI API (SAPbobsCOM): an attachment (Attachments2): Add copies each
// line's file (SourcePath, FileName, FileExtension) into the company's attachments folder
// (OADP.AttachPath) and writes the attachment (OATC) with its files (ATC1).
using System;
using System.IO;
using System.Linq;

namespace SAPbobsCOM
{
    public class Attachments2_Lines
    {
        internal class Line
        {
            internal string SourcePath = string.Empty, FileName = string.Empty, FileExtension = string.Empty;
            internal BoYesNoEnum Override = BoYesNoEnum.tNO;
        }

        internal readonly Lines<Line> Lines = new Lines<Line>(x => string.IsNullOrEmpty(x.FileName));

        public string SourcePath { get => Lines.Current.SourcePath; set => Lines.Current.SourcePath = value ?? string.Empty; }
        public string FileName { get => Lines.Current.FileName; set => Lines.Current.FileName = value ?? string.Empty; }
        public string FileExtension { get => Lines.Current.FileExtension; set => Lines.Current.FileExtension = value ?? string.Empty; }
        /// <summary>Whether a file of the same name in the attachments folder is replaced (otherwise Add fails).</summary>
        public BoYesNoEnum Override { get => Lines.Current.Override; set => Lines.Current.Override = value; }
        public int Count => Lines.Count;
        public void SetCurrentLine(int lineNum) => Lines.SetCurrentLine(lineNum);
        public void Add() => Lines.Add();
    }

    /// <summary>
    /// This stub offers only Add. The DI API's Attachments2 can also read an existing attachment
    /// (GetByKey) and change it (Update).
    /// </summary>
    public class Attachments2
    {
        private readonly Company _company;

        internal Attachments2(Company company)
        {
            _company = company;
        }

        public Attachments2_Lines Lines { get; } = new Attachments2_Lines();

        /// <summary>Adds the attachment; its AbsEntry is the new object key.</summary>
        public int Add()
        {
            _company.ClearError();
            var lines = Lines.Lines.Filled.ToList();
            if (lines.Count == 0) return _company.Fail(-5002, "An attachment needs at least one file");
            var folder = Convert.ToString(_company.Scalar("SELECT \"AttachPath\" FROM \"OADP\""));
            try
            {
                foreach (var line in lines)
                {
                    var source = Path.Combine(line.SourcePath, line.FileName + "." + line.FileExtension);
                    if (!File.Exists(source)) return _company.Fail(-5002, "File not found: " + source);
                    if (line.Override != BoYesNoEnum.tYES && File.Exists(Path.Combine(folder, Path.GetFileName(source))))
                        return _company.Fail(-5002, "The attachment file already exists: " + Path.GetFileName(source));
                }
                var absEntry = _company.NextNumber("OATC", "AbsEntry");
                _company.Exec("INSERT INTO \"OATC\" (\"AbsEntry\") VALUES (@p0)", absEntry);
                Directory.CreateDirectory(folder);
                for (var n = 0; n < lines.Count; n++)
                {
                    File.Copy(Path.Combine(lines[n].SourcePath, lines[n].FileName + "." + lines[n].FileExtension), Path.Combine(folder, lines[n].FileName + "." + lines[n].FileExtension), true);
                    _company.Exec("INSERT INTO \"ATC1\" (\"AbsEntry\", \"Line\", \"srcPath\", \"trgtPath\", \"FileName\", \"FileExt\", \"Date\", \"UsrID\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, CURRENT_DATE, @p6)",
                        absEntry, n + 1, lines[n].SourcePath, folder, lines[n].FileName, lines[n].FileExtension, _company.UserSignature);
                }
                _company.SetNewObject(absEntry.ToString(), "221");
                return 0;
            }
            catch (Exception e)
            {
                return _company.Fail(e);
            }
        }
    }
}
