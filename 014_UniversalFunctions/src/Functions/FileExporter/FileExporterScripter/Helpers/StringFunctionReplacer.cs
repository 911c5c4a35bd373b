using System;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Helpers
{
    /// <summary>
    /// Puts the value of a script variable in place of its name.
    /// </summary>
    public class StringFunctionReplacer
    {
        /// <summary>
        /// Looks the variable up in the given function, then in the functions of the enclosing
        /// nodes; an unknown variable fails the evaluation.
        /// </summary>
        public string DoWork(NodeRoot nodeRoot, FunctionNode function, string variableName)
        {
            string value;
            if (function != null && function.Variables.TryGetValue(variableName, out value))
                return value;

            for (var node = nodeRoot; node != null; node = node.Parent)
            {
                if (node.FunctionConnectedTo != null && node.FunctionConnectedTo.Variables.TryGetValue(variableName, out value))
                    return value;
            }

            throw new Exception(string.Format("Unknown variable: @{0}", variableName));
        }
    }
}
