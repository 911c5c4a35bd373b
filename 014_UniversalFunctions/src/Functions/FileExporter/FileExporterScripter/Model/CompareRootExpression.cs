/*
 * Base for comparison nodes: evaluates both operands and tries integer, date, double and then
 * string comparison in that order. It always answers with the shared TrueValue or FalseValue
 * instance.
 */
using System;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public abstract class CompareRootExpression : BasicExpresssion
    {
        protected CompareRootExpression(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        public override Value GetValue()
        {
            var left = Left.GetValue();
            var right = Right.GetValue();

            // A missing operand makes every comparison false, not-equal included.
            if (left == null || right == null)
                return Value.FalseValue;

            // Integers are tried first, so '10' and '9' compare numerically; compared as strings,
            // '10' would sort before '9'.
            if (left.IsInt() && right.IsInt())
            {
                var l = left.GetIntValue();
                var r = right.GetIntValue();
                if (IntegerOperation(l,r)==false)
                {
                    return Value.FalseValue;
                }
                return Value.TrueValue;
            }
            // Both sides must match yyyy-MM-dd exactly; a date compared with a number falls
            // through to string comparison.
            if (left.IsDateTime() && right.IsDateTime())
            {
                var l = left.GetDateTimeValue();
                var r = right.GetDateTimeValue();
                if (DateOperation(l, r) == false)
                {
                    return Value.FalseValue;
                }
                return Value.TrueValue;
            }
            // Any pairing that includes a decimal compares as doubles, so '2' against '2.0' counts
            // as equal.
            if (left.IsDouble() && right.IsDouble() || left.IsInt() && right.IsDouble() || left.IsDouble() && right.IsInt())
            {
                var l = left.GetDoubleValue();
                var r = right.GetDoubleValue();
                if (DoubleOperation(l, r) == false)
                {
                    return Value.FalseValue;
                }
                return Value.TrueValue;
            }
            // Remaining cases compare the raw text through the subclass's string hook.
            if (StringOp(left.GetStringValue(), right.GetStringValue()) == false)
            {
                return Value.FalseValue;
            }
            return Value.TrueValue;
        }

        protected abstract bool DoubleOperation(double a, double b);
        protected abstract bool IntegerOperation(int a, int b);
        protected abstract bool DateOperation(DateTime a, DateTime b);
        protected abstract bool StringOp(string a, string b);
    }
}
