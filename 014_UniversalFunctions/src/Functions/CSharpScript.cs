using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using Microsoft.CSharp;

namespace UniversalFunctions
{
    /// <summary>
    /// The C# sources of the file exporter and importer: whole classes, compiled in memory with
    /// System, System.Core, System.Data, System.Xml, SAPbobsCOM and the function's own references,
    /// and called by the names their templates give.
    /// </summary>
    internal static class CSharpScript
    {
        private static readonly string[] DefaultReferences = { "System.dll", "System.Core.dll", "System.Data.dll", "System.Xml.dll" };

        /// <summary>
        /// Compiles the source. References are separated by ';' or ',' (or lines); one found in
        /// the add-on's folder is taken from there, and one named like a default reference is not
        /// added twice. Compile errors fail with their lines.
        /// </summary>
        public static Assembly Compile(string code, string references)
        {
            var parameters = new CompilerParameters { GenerateExecutable = false, GenerateInMemory = true };
            var added = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string reference in DefaultReferences.Concat(new[] { typeof(SAPbobsCOM.Company).Assembly.Location }))
            {
                parameters.ReferencedAssemblies.Add(reference);
                added.Add(Path.GetFileName(reference));
            }

            foreach (string reference in (references ?? string.Empty).Split(new[] { ';', ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()))
            {
                if (reference.Length == 0 || !added.Add(Path.GetFileName(reference)))
                    continue;
                string inAddonFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, reference);
                parameters.ReferencedAssemblies.Add(File.Exists(inAddonFolder) ? inAddonFolder : reference);
            }

            CompilerResults results;
            using (var provider = new CSharpCodeProvider())
                results = provider.CompileAssemblyFromSource(parameters, code);
            if (results.Errors.HasErrors)
            {
                var errors = new StringBuilder("The code could not be compiled:");
                foreach (CompilerError compilerError in results.Errors.Cast<CompilerError>().Where(x => !x.IsWarning))
                {
                    errors.AppendLine();
                    errors.AppendFormat("Line {0}: {1}", compilerError.Line, compilerError.ErrorText);
                }
                throw new Exception(errors.ToString());
            }

            return results.CompiledAssembly;
        }

        /// <summary>
        /// The method of the class with the name (in any namespace); fails when the code has no
        /// such class or method.
        /// </summary>
        public static MethodInfo GetMethod(Assembly assembly, string className, string methodName)
        {
            Type type = assembly.GetTypes().FirstOrDefault(x => x.Name == className);
            if (type == null)
                throw new Exception(string.Format("The code has no class {0}", className));
            MethodInfo method = type.GetMethod(methodName);
            if (method == null)
                throw new Exception(string.Format("The class {0} has no method {1}", className, methodName));
            return method;
        }

        /// <summary>
        /// Calls the method on a new object of its class (or on none when it is static); an
        /// exception the method throws is passed on as it is.
        /// </summary>
        public static object Call(MethodInfo method, params object[] arguments)
        {
            try
            {
                return method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType), arguments);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
