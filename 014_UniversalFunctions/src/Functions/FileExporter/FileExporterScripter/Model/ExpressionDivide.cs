/*
 * Division node: two integers divide with truncation, so '7' and '2' give '3', while '7' and '2.0'
 * give '3.5'. Integer division by zero throws DivideByZeroException, and non-numeric text throws
 * an exception naming '/'.
 */
using System;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class ExpressionDivide : ArithmeticRootExpression
    {
        public ExpressionDivide(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        protected override double DoubleOperation(double a, double b)
        {
            return a / b;
        }

        protected override int IntegerOperation(int a, int b)
        {
            return a / b;
        }

        protected override string StringOperation(string a, string b)
        {
            throw new Exception(string.Format("Operation: {0} can not handle {1} and {2}", OperationName(), a, b));
        }

        protected override string OperationName()
        {
            return "/";
        }
    }
}
