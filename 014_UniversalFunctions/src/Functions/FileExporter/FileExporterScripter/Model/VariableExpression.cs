/*
 * Node for a variable reference: stores the raw text and, on every evaluation, passes it with its
 * NodeRoot to a new StringFunctionReplacer's DoWork, returning the result as a new Value.
 */
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Helpers;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class VariableExpression : RootExpression
    {
        private readonly Value _val;

        public VariableExpression(NodeRoot nodeRoot, string val) : base(nodeRoot)
        {
            _val = new Value(val);
        }

        public override Value GetValue()
        {
            var s = new StringFunctionReplacer();
            var root = NodeRoot.FunctionConnectedTo;
            // When the attached function is an if function, the parent node's function is passed
            // instead.
            if (root.IsIfFunction())
            {
                root = NodeRoot.Parent.FunctionConnectedTo;
            }

            return new Value(s.DoWork(NodeRoot,root,_val.ToString()));
        }
    }
}
