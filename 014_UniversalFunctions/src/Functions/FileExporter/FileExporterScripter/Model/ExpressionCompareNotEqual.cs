/*
 * Not-equal node, the exact negation of the equality checks: text compares case-insensitively
 * under the invariant culture, so 'ABC' and 'abc' count as equal here. A null operand still gives
 * false through the base.
 */
using System;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class ExpressionCompareNotEqual : CompareRootExpression
    {
        public ExpressionCompareNotEqual(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        protected override bool DoubleOperation(double a, double b)
        {
            return !(a == b);
        }

        protected override bool IntegerOperation(int a, int b)
        {
            return !(a == b);
        }

        protected override bool DateOperation(DateTime a, DateTime b)
        {
            return  DateTime.Compare(a, b) != 0;
        }

        protected override bool StringOp(string a, string b)
        {
            return a.Equals(b, StringComparison.InvariantCultureIgnoreCase) == false;
        }
    }
}
