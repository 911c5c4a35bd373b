/*
 * Addition node: adds integers or doubles. When either side is not numeric, it joins the two texts
 * instead, so '1' and 'a' give '1a' rather than an error, unlike the other arithmetic nodes.
 */
#region

using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

#endregion

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class ExpressionAdd : ArithmeticRootExpression
    {
        public ExpressionAdd(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        protected override double DoubleOperation(double a, double b)
        {
            return a + b;
        }

        protected override int IntegerOperation(int a, int b)
        {
            return a + b;
        }

        protected override string StringOperation(string a, string b)
        {
            return a + b;
        }

        protected override string OperationName()
        {
            return "+";
        }
    }
}
