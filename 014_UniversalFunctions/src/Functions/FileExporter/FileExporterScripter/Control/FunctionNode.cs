using System;
using System.Collections.Generic;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control
{
    /// <summary>
    /// A function of a script (a template block or an If branch) with the variables it provides.
    /// </summary>
    public class FunctionNode
    {
        public string Name { get; private set; }
        public Dictionary<string, string> Variables { get; private set; }

        public FunctionNode(string name, Dictionary<string, string> variables)
        {
            Name = name;
            Variables = new Dictionary<string, string>(variables ?? new Dictionary<string, string>(), StringComparer.InvariantCultureIgnoreCase);
        }

        public bool IsIfFunction()
        {
            return Name.Equals("If", StringComparison.InvariantCultureIgnoreCase)
                   || Name.Equals("ElseIf", StringComparison.InvariantCultureIgnoreCase)
                   || Name.Equals("Else", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
