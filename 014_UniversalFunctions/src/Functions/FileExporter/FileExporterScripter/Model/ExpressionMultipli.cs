/*
 * Multiplication node: '4' and '2.5' multiply as doubles to '10', because the invariant double
 * formatting drops a trailing '.0'. Non-numeric text throws an exception naming '*'.
 */
using System;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class ExpressionMultipli : ArithmeticRootExpression
    {
        public ExpressionMultipli(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        protected override double DoubleOperation(double a, double b)
        {
            return a * b;
        }

        protected override int IntegerOperation(int a, int b)
        {
            return a * b;
        }

        protected override string StringOperation(string a, string b)
        {
            throw new Exception(string.Format("Operation: {0} can not handle {1} and {2}", OperationName(), a, b));
        }

        protected override string OperationName()
        {
            return "*";
        }
    }
}
