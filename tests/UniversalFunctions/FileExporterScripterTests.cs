/*
 * Runs the expression evaluator through one helper that builds a parentless root over a function
 * node and returns the printed value. The theories fix operator binding, integer versus decimal
 * division, text joining, case-insensitive and date-like comparisons, and both the word and symbol
 * forms of And and Or. The facts cover variable lookup through an enclosing node and the plain
 * exceptions raised for unknown variables, malformed input and division of text.
 */
using System;
using System.Collections.Generic;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control;
using Xunit;

namespace Tests.UniversalFunctions
{
    /// <summary>
    /// The file-exporter script language: expressions tokenized, parsed and evaluated against the
    /// variables of the function they belong to.
    /// </summary>
    public class FileExporterScripterTests
    {
        private static string Evaluate(string expression, Dictionary<string, string> variables = null)
        {
            // Each call builds a new root with no parent, so only the given variables can be found
            // and nothing carries over between cases.
            var node = new NodeRoot(null, new FunctionNode("Function", variables));
            return node.ParseExpression(expression).GetValue().ToString();
        }

        /// <summary>
        /// Two integers divide as integers (7 / 2 gives 3), while one decimal operand makes the
        /// result decimal (3.5). '1.5x' stays text, so + joins. 10 % 4 - -2 is 2 minus -2, which
        /// gives 4.
        /// </summary>
        [Theory]
        [InlineData("1 + 2 * 3", "7")]
        [InlineData("(1 + 2) * 3", "9")]
        [InlineData("7 / 2", "3")]
        [InlineData("7 / 2.0", "3.5")]
        [InlineData("10 % 4 - -2", "4")]
        [InlineData("'ab' + '1.5x'", "ab1.5x")]
        public void Arithmetic_follows_operator_binding_and_operand_types(string expression, string expected)
        {
            Assert.Equal(expected, Evaluate(expression));
        }

        /// <summary>
        /// The unbracketed case is true whichever of And and Or binds first. The brackets force the
        /// Or first, giving true &amp;&amp; false, which is false.
        /// </summary>
        [Theory]
        [InlineData("'ABC' = 'abc'", "true")]
        [InlineData("1 = 1.0", "true")]
        [InlineData("'2020-01-05' < '2020-02-01'", "true")]
        [InlineData("3 >= 4", "false")]
        [InlineData("2 <> 2", "false")]
        [InlineData("1 < 2 And 3 > 4 Or true", "true")]
        [InlineData("1 < 2 && (3 > 4 || false)", "false")]
        public void Comparisons_and_bool_operators_give_true_or_false(string expression, string expected)
        {
            Assert.Equal(expected, Evaluate(expression));
        }

        [Fact]
        public void Variables_are_read_from_the_function_and_its_enclosing_nodes()
        {
            var variables = new Dictionary<string, string> { { "Qty", "4" }, { "Price", "2.5" } };
            Assert.Equal("10", Evaluate("@Qty * @Price", variables));

            // Inside an If branch a variable resolves against the enclosing function.
            var outer = new NodeRoot(null, new FunctionNode("Function", variables));
            // The If node has no variables of its own, so finding @Qty shows that lookup climbs to
            // the outer root. The trailing ';' is accepted.
            var inIf = new NodeRoot(outer, new FunctionNode("If", null));
            Assert.Equal("true", inIf.ParseExpression("@Qty > 3;").GetValue().ToString());

            Assert.Throws<Exception>(() => Evaluate("@Missing + 1", variables));
        }

        [Theory]
        [InlineData("1 +")]
        [InlineData("(1 + 2")]
        [InlineData("1 2")]
        public void A_malformed_expression_is_rejected(string expression)
        {
            // Assert.Throws needs exactly System.Exception, not a subclass, and parse errors must
            // start their message with "Line".
            var ex = Assert.Throws<Exception>(() => Evaluate(expression));
            Assert.StartsWith("Line", ex.Message);
        }

        [Fact]
        public void Division_of_text_fails()
        {
            Assert.Throws<Exception>(() => Evaluate("'a' / 2"));
        }
    }
}
