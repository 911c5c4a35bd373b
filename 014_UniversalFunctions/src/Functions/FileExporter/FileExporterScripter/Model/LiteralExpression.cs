/*
 * Constant node: wraps its text in a Value once at construction, or takes a ready Value, and
 * GetValue returns that same instance every time.
 */
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class LiteralExpression : RootExpression
    {
        private readonly Value _val;

        public LiteralExpression(NodeRoot nodeRoot, string val) : base(nodeRoot)
        {
            _val = new Value(val);
        }

        public LiteralExpression(NodeRoot nodeRoot, Value val) : base(nodeRoot)
        {
            _val = val;
        }

        public override Value GetValue()
        {
            return _val;
        }
    }
}
