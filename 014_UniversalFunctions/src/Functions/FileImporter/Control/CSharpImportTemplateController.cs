namespace UniversalFunctions.Functions.FileImporter.Control
{
    /// <summary>
    /// The starting code of a file importer and its references. The runtime compiles the code with
    /// the references and calls FileImport.Import once for each file of the work folder: a file
    /// whose import returns goes to the success folder, one whose import throws to the error
    /// folder.
    /// </summary>
    public static class CSharpImportTemplateController
    {
        /// <summary>
        /// The C# code a new file importer starts with.
        /// </summary>
        public static string GetImportTemplate()
        {
            return @"using System.IO;

public class FileImport
{
    // Imports one file. Throw an exception when the file cannot be imported.
    public void Import(SAPbobsCOM.Company company, string file)
    {
        string[] lines = File.ReadAllLines(file);
    }
}
";
        }

        /// <summary>
        /// The references a new file importer is compiled with, separated by ';'.
        /// </summary>
        public static string GetDefaultReferences()
        {
            return "System.dll;System.Core.dll;System.Data.dll;System.Xml.dll;SAPbobsCOM.dll";
        }
    }
}
