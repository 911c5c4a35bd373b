/*
 * Holds the two operand expressions shared by binary nodes; they are set once in the constructor
 * and only read afterwards through the protected getters.
 */
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public abstract class BasicExpresssion : RootExpression
    {
        protected RootExpression Left { get; private set; }
        protected RootExpression Right { get; private set; }

        protected BasicExpresssion(NodeRoot nodeRoot, RootExpression left, RootExpression right) : base(nodeRoot)
        {
            Left = left;
            Right = right;
        }
    }
}
