/*
 * Unary minus node: negates the child's value when it parses as an integer or a double, and
 * otherwise passes it through unchanged, so 'abc' stays 'abc'.
 */
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class NegationExpression : RootExpression
    {
        private readonly RootExpression _e;

        public NegationExpression(NodeRoot nodeRoot, RootExpression e) : base(nodeRoot)
        {
            _e = e;
        }

        public override Value GetValue()
        {
            var val = _e.GetValue();
            // Integers are checked first, so '5' becomes '-5'. The double path formats with the
            // current culture, and Value's comma-to-dot handling still reads that result back.
            if (val.IsInt())
                val = new Value((-val.GetIntValue()).ToString());
            else if (val.IsDouble())
                val = new Value((-val.GetDoubleValue()).ToString());
            return val;
        }
    }
}
