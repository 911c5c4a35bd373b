using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using SBO.Logging;
using SBO.UI;
using UniversalFunctions.Functions.DynamicCode.Model;
using UniversalFunctions.Model;

namespace UniversalFunctions
{
    /// <summary>
    /// Dynamic code: C# or VB.Net statements compiled in-process and run with the company, the
    /// client application and the current form at hand.
    /// </summary>
    public partial class Function
    {
        /// <summary>
        /// The name of the class (C#) or module (VB.Net) that wraps the code.
        /// </summary>
        private const string DynamicCodeTypeName = "DynamicCode";

        /// <summary>
        /// Dynamic code: compiles and runs the stored code on the arguments' form; errors are shown.
        /// </summary>
        partial void ActivateDynamicCode(IFunctionActivationArguments arguments, Configuration configuration)
        {
            ConfigurationDynamicCode dynamicCode = configuration.DynamicCode;
            CompileAndRunCode(dynamicCode.Code, dynamicCode.Language, dynamicCode.References, dynamicCode.Usings, arguments, false);
        }

        /// <summary>
        /// Compiles the code as the body of a method with the variables company
        /// (SAPbobsCOM.Company), application (SAPbouiCOM.Application) and form (SAPbouiCOM.Form,
        /// the current form of the arguments) and runs it. References and usings/imports are
        /// lists separated by ';' or ','; a reference found in the add-on's folder is taken from
        /// there. Compile errors (with their line in the code) and errors of the run are logged
        /// and, unless silent, shown in a message box. Returns true when the code compiled and ran.
        /// </summary>
        public static bool CompileAndRunCode(string code, ProgrammingLanguage language, string additionalReferences, string additionalUsings, IFunctionActivationArguments arguments, bool silent)
        {
            string header = GetDynamicCodeHeader(language, SplitList(additionalUsings));
            string footer = language == ProgrammingLanguage.VbNet
                ? Environment.NewLine + "    End Sub" + Environment.NewLine + "End Module"
                : Environment.NewLine + "    }" + Environment.NewLine + "}";
            // The code starts on the line after the header, so compiler lines are moved back by
            // the header's line count.
            int headerLines = header.Split('\n').Length - 1;

            string error;
            try
            {
                var parameters = new CompilerParameters { GenerateExecutable = false, GenerateInMemory = true };
                parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Core.dll", "System.Data.dll", "System.Xml.dll" });
                parameters.ReferencedAssemblies.Add(typeof(SAPbobsCOM.Company).Assembly.Location);
                parameters.ReferencedAssemblies.Add(typeof(SAPbouiCOM.Application).Assembly.Location);
                foreach (string reference in SplitList(additionalReferences))
                {
                    string inAddonFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, reference);
                    parameters.ReferencedAssemblies.Add(File.Exists(inAddonFolder) ? inAddonFolder : reference);
                }

                CodeDomProvider provider = language == ProgrammingLanguage.VbNet ? (CodeDomProvider)new VBCodeProvider() : new CSharpCodeProvider();
                CompilerResults results = provider.CompileAssemblyFromSource(parameters, header + code + footer);
                if (results.Errors.HasErrors)
                {
                    var errors = new StringBuilder("The code could not be compiled:");
                    foreach (CompilerError compilerError in results.Errors.Cast<CompilerError>().Where(x => !x.IsWarning))
                    {
                        errors.AppendLine();
                        errors.AppendFormat("Line {0}: {1}", compilerError.Line - headerLines, compilerError.ErrorText);
                    }
                    error = errors.ToString();
                }
                else
                {
                    SAPbouiCOM.Form form = arguments.CurrentForm == null ? null : arguments.CurrentForm.InnerForm;
                    results.CompiledAssembly.GetType(DynamicCodeTypeName).GetMethod("Run")
                        .Invoke(null, new object[] { SBO.DI.Connection.SboCompany, Connection.SboApplication, form });
                    return true;
                }
            }
            catch (TargetInvocationException ex)
            {
                error = "The code failed: " + ex.InnerException.Message;
            }
            catch (Exception ex)
            {
                error = "The code could not be compiled: " + ex.Message;
            }

            Log.WriteDefaultLogEntry(error, LogEntryType.Error);
            if (!silent)
                Notification.MessageBox(error);
            return false;
        }

        /// <summary>
        /// The source up to the first line of the code: the usings/imports, the wrapping type and
        /// the head of its Run method.
        /// </summary>
        private static string GetDynamicCodeHeader(ProgrammingLanguage language, string[] usings)
        {
            var header = new StringBuilder();
            if (language == ProgrammingLanguage.VbNet)
            {
                header.AppendLine("Imports System");
                foreach (string import in usings)
                    header.AppendLine("Imports " + import);
                header.AppendLine("Public Module " + DynamicCodeTypeName);
                header.AppendLine("    Public Sub Run(ByVal company As SAPbobsCOM.Company, ByVal application As SAPbouiCOM.Application, ByVal form As SAPbouiCOM.Form)");
            }
            else
            {
                header.AppendLine("using System;");
                foreach (string usingNamespace in usings)
                    header.AppendLine("using " + usingNamespace + ";");
                header.AppendLine("public static class " + DynamicCodeTypeName);
                header.AppendLine("{");
                header.AppendLine("    public static void Run(SAPbobsCOM.Company company, SAPbouiCOM.Application application, SAPbouiCOM.Form form)");
                header.AppendLine("    {");
            }
            return header.ToString();
        }

        /// <summary>
        /// The entries of a list separated by ';' or ',' (or lines), trimmed, empty ones left out.
        /// </summary>
        private static string[] SplitList(string list)
        {
            return (list ?? string.Empty).Split(new[] { ';', ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
        }
    }
}
