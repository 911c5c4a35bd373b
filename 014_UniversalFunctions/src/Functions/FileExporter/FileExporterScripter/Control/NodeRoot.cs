/*
 * Parses one condition text into an expression tree by recursive descent, one method per binding
 * level. Each level calls the next tighter one for its operands, and the loops at the Or, And,
 * additive and multiplicative levels build left-nested nodes. The tokenizer field is shared by all
 * parse methods and is made anew for each ParseExpression call. Every node built gets this
 * NodeRoot as its owner, and TemplateScript sets Parent to the node of the enclosing row.
 */
using System;
using System.IO;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control
{
    /// <summary>
    /// A node of a parsed script: the function it belongs to and its enclosing node. Parses
    /// expressions into the expression tree, binding: Or, And, comparison, + -, * / %, unary -.
    /// </summary>
    public class NodeRoot
    {
        /// <summary>
        /// Set on each ParseExpression call, so the peeks and reads of one parse never see tokens
        /// of an earlier text.
        /// </summary>
        private Tokenizer _tokenizer;

        public NodeRoot Parent { get; private set; }
        public FunctionNode FunctionConnectedTo { get; private set; }

        public NodeRoot(NodeRoot parent, FunctionNode functionConnectedTo)
        {
            Parent = parent;
            FunctionConnectedTo = functionConnectedTo;
        }

        /// <summary>
        /// Parses one expression, ended by ';' or the end of the text; anything else left over, or
        /// a missing operand, fails with the line.
        /// </summary>
        public RootExpression ParseExpression(string expression)
        {
            _tokenizer = new Tokenizer(new StringReader(expression), true);
            var result = ParseOr();
            // ParseOr stops at the first token it cannot use. For "1 2" it returns the literal 1,
            // and the Numeric token 2 found here fails the parse.
            var end = _tokenizer.Next();
            if (end.Type != Token.TokenType.EndOfLine && end.Type != Token.TokenType.EndOfFile)
                throw Error(end);
            return result;
        }

        private RootExpression ParseOr()
        {
            var left = ParseAnd();
            // The loop nests to the left and matches the keyword in any letter case, so "a or b Or
            // c" gives Or(Or(a, b), c).
            while (IsKeyword("||") || IsKeyword("Or"))
            {
                _tokenizer.Next();
                left = new ExpressionOr(this, left, ParseAnd());
            }
            return left;
        }

        private RootExpression ParseAnd()
        {
            var left = ParseCompare();
            while (IsKeyword("&&") || IsKeyword("And"))
            {
                _tokenizer.Next();
                left = new ExpressionAnd(this, left, ParseCompare());
            }
            return left;
        }

        private RootExpression ParseCompare()
        {
            var left = ParseAdd();
            // A comparison is taken once, not in a loop. In "1 < 2 < 3" the second '<' is left
            // over and fails at the end check of ParseExpression.
            var token = _tokenizer.Peek();
            if (token.Type != Token.TokenType.Keyword)
                return left;

            switch (token.Value)
            {
                case "=":
                    _tokenizer.Next();
                    return new ExpressionCompareEqual(this, left, ParseAdd());
                case "!=":
                case "<>":
                    _tokenizer.Next();
                    return new ExpressionCompareNotEqual(this, left, ParseAdd());
                case "<":
                    _tokenizer.Next();
                    return new ExpressionCompareLessThan(this, left, ParseAdd());
                case "<=":
                    _tokenizer.Next();
                    return new ExpressionCompareLessThanOrEqual(this, left, ParseAdd());
                case ">":
                    _tokenizer.Next();
                    return new ExpressionCompareGreaterThan(this, left, ParseAdd());
                case ">=":
                    _tokenizer.Next();
                    return new ExpressionCompareGreaterThanOrEqual(this, left, ParseAdd());
            }
            return left;
        }

        private RootExpression ParseAdd()
        {
            var left = ParseMultiply();
            while (IsKeyword("+") || IsKeyword("-"))
            {
                var op = _tokenizer.Next().Value;
                var right = ParseMultiply();
                // Nested to the left, so "10 - 3 - 2" is Substract(Substract(10, 3), 2), which is
                // 5, not 9.
                left = op == "+" ? (RootExpression)new ExpressionAdd(this, left, right) : new ExpressionSubstract(this, left, right);
            }
            return left;
        }

        private RootExpression ParseMultiply()
        {
            var left = ParseUnary();
            while (IsKeyword("*") || IsKeyword("/") || IsKeyword("%"))
            {
                var op = _tokenizer.Next().Value;
                var right = ParseUnary();
                if (op == "*")
                    left = new ExpressionMultipli(this, left, right);
                else if (op == "/")
                    left = new ExpressionDivide(this, left, right);
                else
                    left = new ExpressionModulus(this, left, right);
            }
            return left;
        }

        private RootExpression ParseUnary()
        {
            // A '-' here has no left operand, so it is a negation. It recurses, so "--5" is a
            // double negation, and it binds tighter than '*', so "-2 * 3" is (-2) * 3.
            if (!IsKeyword("-"))
                return ParsePrimary();
            _tokenizer.Next();
            return new NegationExpression(this, ParseUnary());
        }

        private RootExpression ParsePrimary()
        {
            var token = _tokenizer.Next();
            switch (token.Type)
            {
                case Token.TokenType.Numeric:
                case Token.TokenType.String:
                case Token.TokenType.Boolean:
                case Token.TokenType.Literal:
                case Token.TokenType.DynamicValue:
                    // Each of these kinds becomes a literal holding the token's text.
                    return new LiteralExpression(this, token.Value);
                case Token.TokenType.Variable:
                    return new VariableExpression(this, token.Value);
                case Token.TokenType.Keyword:
                    if (token.Value == "(")
                    {
                        // Inside parentheses the parse starts again at the loosest level, so any
                        // full expression fits. A token other than ')' after it fails with that
                        // token.
                        var inner = ParseOr();
                        var close = _tokenizer.Next();
                        if (close.Type != Token.TokenType.Keyword || close.Value != ")")
                            throw Error(close);
                        return inner;
                    }
                    // Any other keyword, such as an operator where an operand belongs, falls
                    // through to the error. "1 +" fails on the end token after '+'.
                    break;
            }
            throw Error(token);
        }

        private bool IsKeyword(string value)
        {
            // Peek leaves the token unread, so a failed match costs nothing.
            var token = _tokenizer.Peek();
            return token.Type == Token.TokenType.Keyword && value.Equals(token.Value, StringComparison.InvariantCultureIgnoreCase);
        }

        private static Exception Error(Token token)
        {
            return new Exception(string.Format("Line {0}: unexpected {1} '{2}'", token.Line, token.Type, token.Value));
        }
    }
}
