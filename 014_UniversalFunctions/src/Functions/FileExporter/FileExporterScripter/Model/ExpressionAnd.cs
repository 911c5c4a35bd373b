/*
 * Logical AND node using the non-short-circuit '&'; the base has already evaluated both operands
 * before this runs.
 */
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class ExpressionAnd : BoolRootExpression
    {
        public ExpressionAnd(NodeRoot nodeRoot, RootExpression a0, RootExpression a1) : base(nodeRoot, a0, a1)
        {
        }

        protected override bool BoolOperation(bool a, bool b)
        {
            return a & b;
        }
    }
}
