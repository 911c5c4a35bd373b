/*
 * Base of every expression node: keeps the NodeRoot context it was built in, for subclasses to
 * use, and requires GetValue to evaluate the node.
 */
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public abstract class RootExpression: object
    {
        protected readonly NodeRoot NodeRoot;

        protected RootExpression(NodeRoot nodeRoot)
        {
            NodeRoot = nodeRoot;
        }

        public abstract Value GetValue();
    }
}
