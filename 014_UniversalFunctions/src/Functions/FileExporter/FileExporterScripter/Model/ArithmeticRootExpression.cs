/*
 * Base for binary arithmetic nodes: GetValue evaluates both children, then picks the integer,
 * floating-point or string hook according to how the two values parse.
 */
using System.Globalization;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public abstract class ArithmeticRootExpression : BasicExpresssion
    {
        protected ArithmeticRootExpression(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        public override Value GetValue()
        {
            var left = Left.GetValue();
            var right = Right.GetValue();

            // When both sides are whole numbers, the integer hook runs and the result is formatted
            // invariantly; for example, '2' and '3' through ExpressionAdd give '5'.
            if (left.IsInt() && right.IsInt())
            {
                var l = left.GetIntValue();
                var r = right.GetIntValue();
                return new Value(IntegerOperation(l, r).ToString(CultureInfo.InvariantCulture));
            }
            // Any mix that includes a decimal goes to doubles, so '2' and '1.5' add to '3.5'.
            // '1,5' counts as a decimal too, because Value reads commas as dots.
            if (left.IsDouble() && right.IsDouble() || left.IsInt() && right.IsDouble() || left.IsDouble() && right.IsInt())
            {
                var l = left.GetDoubleValue();
                var r = right.GetDoubleValue();
                return new Value(DoubleOperation(l, r).ToString(CultureInfo.InvariantCulture));
            }

            // Anything else reaches the string hook: ExpressionAdd concatenates, while the divide,
            // modulus, multiply and subtract nodes throw.
            return new Value(StringOperation(left.ToString(), right.ToString()));
        }

        protected abstract double DoubleOperation(double a, double b);
        protected abstract int IntegerOperation(int a, int b);
        protected abstract string StringOperation(string a, string b);

        protected abstract string OperationName();

        private Value GenericOpration(Value a, Value b)
        {
            return null;
        }
    }
}
