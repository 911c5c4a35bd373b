/*
 * Greater-or-equal node: numbers compare with >=, and a date passes when it is later or the same.
 * Text uses current-culture CompareTo, so a text pair this node calls equal can differ from the
 * case-insensitive equality node's answer.
 */
using System;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class ExpressionCompareGreaterThanOrEqual : CompareRootExpression
    {
        public ExpressionCompareGreaterThanOrEqual(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        protected override bool DoubleOperation(double a, double b)
        {
            return a >= b;
        }

        protected override bool IntegerOperation(int a, int b)
        {
            return a >= b;
        }

        protected override bool DateOperation(DateTime a, DateTime b)
        {
            return DateTime.Compare(a, b) > 0 || DateTime.Compare(a, b) == 0;
        }

        protected override bool StringOp(string a, string b)
        {
            return a.CompareTo(b) >= 0;
        }
    }
}
