/*
 * Remainder node: integer remainders keep the dividend's sign, so '-7' and '3' give '-1'. Doubles
 * use the floating-point remainder, and non-numeric operands throw an exception naming '%'.
 */
using System;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class ExpressionModulus : ArithmeticRootExpression
    {
        public ExpressionModulus(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        protected override double DoubleOperation(double a, double b)
        {
            return a % b;
        }

        protected override int IntegerOperation(int a, int b)
        {
            return a % b;
        }

        protected override string StringOperation(string a, string b)
        {
            throw new Exception(string.Format("Operation: {0} can not handle {1} and {2}", OperationName(), a, b));
        }

        protected override string OperationName()
        {
            return "%";
        }
    }
}
