/*
 * Less-than node: the numeric and date hooks compare by value, while text uses string.CompareTo.
 * That is a current-culture comparison, unlike the case-insensitive invariant check in the
 * equality node.
 */
using System;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class ExpressionCompareLessThan : CompareRootExpression
    {
        public ExpressionCompareLessThan(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        protected override bool DoubleOperation(double a, double b)
        {
            return a < b;
        }

        protected override bool IntegerOperation(int a, int b)
        {
            return a < b;
        }

        protected override bool DateOperation(DateTime a, DateTime b)
        {
            return DateTime.Compare(a, b) < 0;
        }

        protected override bool StringOp(string a, string b)
        {
            return a.CompareTo(b) < 0;
        }
    }
}
