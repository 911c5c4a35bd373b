using System;
using System.Collections.Generic;
using System.Linq;

namespace Elderix.TSQLToHANA
{
    /// <summary>
    /// Turns the T-SQL the add-on writes into SQL that HANA accepts.
    /// </summary>
    public static class Converter
    {
        private static readonly HashSet<string> ControlFlow = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "IF", "WHILE", "BEGIN", "EXEC", "EXECUTE", "GOTO", "RETURN", "PRINT"
        };

        private static readonly HashSet<string> StatementStarts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "SET", "WITH", "MERGE"
        };

        /// <summary>
        /// Converts one T-SQL statement (or a batch of DECLARE/SET lines followed by one
        /// statement) to HANA SQL.
        /// </summary>
        /// <remarks>
        /// [Names] become "names", ISNULL/GETDATE/LEN/CHARINDEX/DATEADD/DATEDIFF/DATEPART/CONVERT/CAST
        /// become their HANA forms, + between text operands becomes ||, WITH (NOLOCK) and dbo.
        /// are dropped, a SELECT without FROM gets FROM DUMMY, and local variables set by
        /// DECLARE/SET are written into the statement that uses them. String literals, comments
        /// and @parameters that are not table names are left as they are, so callers can replace
        /// parameters in the result.
        /// </remarks>
        /// <param name="tsql">The T-SQL text.</param>
        /// <param name="fixCasing">
        /// True to put every table, column and alias name in double quotes with the casing it
        /// is written in (HANA upper-cases names that are not quoted); false to quote only
        /// what HANA cannot take unquoted ([bracketed] names and @ table names).
        /// </param>
        /// <returns>The HANA SQL.</returns>
        /// <exception cref="NotSupportedException">A date part, CONVERT style or data type that
        /// HANA has no counterpart for, or T-SQL control flow (IF, WHILE, BEGIN, EXEC...).</exception>
        public static string ConvertToHANA(string tsql, bool fixCasing)
        {
            if (string.IsNullOrWhiteSpace(tsql))
            {
                return tsql;
            }

            var tokens = InlineVariables(Tokenizer.Tokenize(tsql));
            int position = 0;
            Token close;
            var tree = BuildTree(tokens, ref position, false, out close);
            return new HanaWriter(fixCasing).Write(tree);
        }

        /// <summary>
        /// Groups the tokens by parentheses: a "(" token becomes a node holding the nodes up to
        /// its ")". A stray ")" at the top stays a plain symbol; a missing one ends the group at
        /// the end of the text.
        /// </summary>
        private static List<Node> BuildTree(List<Token> tokens, ref int position, bool nested, out Token close)
        {
            var nodes = new List<Node>();
            close = null;
            while (position < tokens.Count)
            {
                var token = tokens[position++];
                if (nested && token.IsSymbol(")"))
                {
                    close = token;
                    return nodes;
                }
                var node = new Node(token);
                if (token.IsSymbol("("))
                {
                    Token groupClose;
                    node.Children = BuildTree(tokens, ref position, true, out groupClose);
                    node.Close = groupClose;
                }
                nodes.Add(node);
            }
            return nodes;
        }

        /// <summary>
        /// Writes the values of local variables into the statement: "DECLARE @v type" and
        /// "SET @v = expression" are removed and each later @v becomes (expression). A variable
        /// declared but never set becomes NULL. Parameters (never declared) are not touched.
        /// Control flow cannot be written as one HANA statement and is refused.
        /// </summary>
        private static List<Token> InlineVariables(List<Token> tokens)
        {
            int depth = 0;
            foreach (var token in tokens)
            {
                depth += token.IsSymbol("(") ? 1 : token.IsSymbol(")") ? -1 : 0;
                if (depth == 0 && token.Kind == TokenKind.Word && ControlFlow.Contains(token.Text))
                {
                    throw new NotSupportedException(string.Format("T-SQL control flow ({0}) has no HANA counterpart in a single statement.", token.Text.ToUpperInvariant()));
                }
            }
            if (!tokens.Any(x => x.IsWord("DECLARE")))
            {
                return tokens;
            }

            var values = new Dictionary<string, List<Token>>(StringComparer.OrdinalIgnoreCase);
            var result = new List<Token>();
            int i = 0;
            depth = 0;
            while (i < tokens.Count)
            {
                var token = tokens[i];
                if (depth == 0 && token.IsWord("DECLARE"))
                {
                    i = ReadDeclare(tokens, i + 1, values);
                    continue;
                }
                int variable = NextSignificant(tokens, i + 1);
                if (depth == 0 && token.IsWord("SET") && variable > 0 && values.ContainsKey(tokens[variable].Text))
                {
                    int equals = NextSignificant(tokens, variable + 1);
                    if (equals > 0 && tokens[equals].IsSymbol("="))
                    {
                        i = equals + 1;
                        values[tokens[variable].Text] = ReadExpression(tokens, ref i, values, false);
                        i = SkipSemicolon(tokens, i);
                        continue;
                    }
                }
                depth += token.IsSymbol("(") ? 1 : token.IsSymbol(")") ? -1 : 0;
                AddValueOrToken(result, token, values);
                i++;
            }
            return result.SkipWhile(x => x.IsTrivia).ToList();
        }

        /// <summary>
        /// Reads "@a [AS] type[(n)] [= expression][, @b ...]" and returns the index after it.
        /// </summary>
        private static int ReadDeclare(List<Token> tokens, int i, Dictionary<string, List<Token>> values)
        {
            while (true)
            {
                int name = NextSignificant(tokens, i);
                if (name < 0 || tokens[name].Kind != TokenKind.Variable)
                {
                    return i;
                }
                values[tokens[name].Text] = new List<Token> { new Token(TokenKind.Word, "NULL") };
                i = NextSignificant(tokens, name + 1);
                if (i > 0 && tokens[i].IsWord("AS"))
                {
                    i = NextSignificant(tokens, i + 1);
                }
                i = i < 0 ? tokens.Count : i + 1;
                int next = NextSignificant(tokens, i);
                if (next > 0 && tokens[next].IsSymbol("("))
                {
                    while (next < tokens.Count && !tokens[next].IsSymbol(")"))
                    {
                        next++;
                    }
                    i = next + 1;
                    next = NextSignificant(tokens, i);
                }
                if (next > 0 && tokens[next].IsSymbol("="))
                {
                    i = next + 1;
                    values[tokens[name].Text] = ReadExpression(tokens, ref i, values, true);
                    next = NextSignificant(tokens, i);
                }
                if (next < 0 || !tokens[next].IsSymbol(","))
                {
                    return SkipSemicolon(tokens, i);
                }
                i = next + 1;
            }
        }

        /// <summary>
        /// Reads an expression up to the next statement (or ";", or "," in a DECLARE list) at
        /// its own parenthesis level, with the variables known so far already written in.
        /// </summary>
        private static List<Token> ReadExpression(List<Token> tokens, ref int i, Dictionary<string, List<Token>> values, bool stopAtComma)
        {
            var expression = new List<Token>();
            int depth = 0;
            for (; i < tokens.Count; i++)
            {
                var token = tokens[i];
                bool end = token.IsSymbol(";") || (stopAtComma && token.IsSymbol(",")) || (token.Kind == TokenKind.Word && StatementStarts.Contains(token.Text));
                if (depth == 0 && end)
                {
                    break;
                }
                depth += token.IsSymbol("(") ? 1 : token.IsSymbol(")") ? -1 : 0;
                AddValueOrToken(expression, token, values);
            }
            while (expression.Count > 0 && expression[expression.Count - 1].IsTrivia)
            {
                expression.RemoveAt(expression.Count - 1);
            }
            return expression.SkipWhile(x => x.IsTrivia).ToList();
        }

        private static void AddValueOrToken(List<Token> target, Token token, Dictionary<string, List<Token>> values)
        {
            List<Token> value;
            if (token.Kind != TokenKind.Variable || !values.TryGetValue(token.Text, out value))
            {
                target.Add(token);
                return;
            }
            if (value.Count == 1)
            {
                target.Add(value[0]);
                return;
            }
            target.Add(new Token(TokenKind.Symbol, "("));
            target.AddRange(value);
            target.Add(new Token(TokenKind.Symbol, ")"));
        }

        private static int SkipSemicolon(List<Token> tokens, int i)
        {
            int next = NextSignificant(tokens, i);
            return next > 0 && tokens[next].IsSymbol(";") ? next + 1 : i;
        }

        private static int NextSignificant(List<Token> tokens, int i)
        {
            for (; i < tokens.Count; i++)
            {
                if (!tokens[i].IsTrivia)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// A token, or a parenthesised group: the "(" token with the nodes inside and its ")".
    /// </summary>
    internal sealed class Node
    {
        public Node(Token token)
        {
            Token = token;
        }

        public Token Token { get; }

        public List<Node> Children { get; set; }

        public Token Close { get; set; }

        public bool IsGroup
        {
            get { return Children != null; }
        }

        public bool IsTrivia
        {
            get { return !IsGroup && Token.IsTrivia; }
        }
    }
}
