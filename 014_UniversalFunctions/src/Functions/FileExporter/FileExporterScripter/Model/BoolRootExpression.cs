/*
 * Base for logical nodes: evaluates both operands every time, with no short-circuit, and maps the
 * hook's result onto the shared TrueValue or FalseValue.
 */
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public abstract class BoolRootExpression : BasicExpresssion
    {
        protected BoolRootExpression(NodeRoot nodeRoot, RootExpression left, RootExpression right) : base(nodeRoot, left, right)
        {
        }

        public override Value GetValue()
        {
            var left = Left.GetValue();
            var right = Right.GetValue();

            // A null operand yields null rather than a boolean.
            if (left == null || right == null)
                return null;

            // Text that does not parse as a boolean counts as false.
            var l = left.GetBoolValue();
            var r = right.GetBoolValue();

            if (BoolOperation(l, r) == false)
            {
                return Value.FalseValue;
            }

            return Value.TrueValue;
        }

        protected abstract bool BoolOperation(bool a, bool b);
    }
}
