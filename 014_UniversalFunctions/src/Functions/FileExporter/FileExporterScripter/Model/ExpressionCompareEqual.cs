/*
 * Equality node: numbers and yyyy-MM-dd dates compare by value. Text that is neither compares
 * while ignoring case under the invariant culture, so 'ABC' equals 'abc'.
 */
using System;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class ExpressionCompareEqual : CompareRootExpression
    {
        public ExpressionCompareEqual(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        protected override bool DoubleOperation(double a, double b)
        {
            return a == b;
        }

        protected override bool IntegerOperation(int a, int b)
        {
            return a == b;
        }

        protected override bool DateOperation(DateTime a, DateTime b)
        {
            return DateTime.Compare(a, b) == 0;
        }

        protected override bool StringOp(string a, string b)
        {
            return a.Equals(b, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
