using System;
using System.Collections.Generic;

namespace Elderix.TSQLToHANA
{
    /// <summary>
    /// The kinds of piece a T-SQL text is cut into.
    /// </summary>
    internal enum TokenKind
    {
        Space,
        Comment,
        String,
        Quoted,
        Bracketed,
        Word,
        Variable,
        Number,
        Symbol
    }

    /// <summary>
    /// One piece of the T-SQL text, kept with its exact original spelling.
    /// </summary>
    internal sealed class Token
    {
        public Token(TokenKind kind, string text)
        {
            Kind = kind;
            Text = text;
        }

        public TokenKind Kind { get; }

        public string Text { get; }

        /// <summary>
        /// Whitespace and comments: written out as they are and skipped when looking for the
        /// neighbours of a token.
        /// </summary>
        public bool IsTrivia
        {
            get { return Kind == TokenKind.Space || Kind == TokenKind.Comment; }
        }

        public bool IsWord(string word)
        {
            return Kind == TokenKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsSymbol(string symbol)
        {
            return Kind == TokenKind.Symbol && Text == symbol;
        }
    }

    /// <summary>
    /// Cuts T-SQL into tokens: whitespace, comments, string literals (also N'...'), "quoted" and
    /// [bracketed] names, words, @variables, numbers and symbols. Joining the texts of the tokens
    /// gives back the input exactly; an unterminated literal or name runs to the end of the text.
    /// </summary>
    internal static class Tokenizer
    {
        private static readonly string[] TwoCharSymbols = { "<=", ">=", "<>", "!=", "!<", "!>", "||", "::" };

        public static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                char next = i + 1 < sql.Length ? sql[i + 1] : '\0';
                int start = i;
                TokenKind kind;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i]))
                    {
                        i++;
                    }
                    kind = TokenKind.Space;
                }
                else if ((c == '-' && next == '-') || (c == '/' && next == '*'))
                {
                    // A line comment stops before its line break; a block comment after its "*/".
                    int end = c == '-' ? sql.IndexOf('\n', i) : sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : (c == '-' ? end : end + 2);
                    kind = TokenKind.Comment;
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && next == '\''))
                {
                    i = SkipEnclosed(sql, c == '\'' ? i : i + 1, '\'');
                    kind = TokenKind.String;
                }
                else if (c == '"' || c == '[')
                {
                    i = SkipEnclosed(sql, i, c == '"' ? '"' : ']');
                    kind = c == '"' ? TokenKind.Quoted : TokenKind.Bracketed;
                }
                else if (c == '@')
                {
                    i++;
                    while (i < sql.Length && IsWordChar(sql[i]))
                    {
                        i++;
                    }
                    kind = TokenKind.Variable;
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(next)))
                {
                    i = SkipNumber(sql, i);
                    kind = TokenKind.Number;
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < sql.Length && IsWordChar(sql[i]))
                    {
                        i++;
                    }
                    kind = TokenKind.Word;
                }
                else
                {
                    i += Array.IndexOf(TwoCharSymbols, sql.Substring(i, Math.Min(2, sql.Length - i))) >= 0 ? 2 : 1;
                    kind = TokenKind.Symbol;
                }
                tokens.Add(new Token(kind, sql.Substring(start, i - start)));
            }
            return tokens;
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '#' || c == '$' || c == '@';
        }

        /// <summary>
        /// Returns the index after the closing character; a doubled closing character is an
        /// escaped one ('' inside a literal, "" or ]] inside a name).
        /// </summary>
        private static int SkipEnclosed(string sql, int open, char close)
        {
            int i = open + 1;
            while (i < sql.Length)
            {
                if (sql[i] == close)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == close)
                    {
                        i += 2;
                        continue;
                    }
                    return i + 1;
                }
                i++;
            }
            return sql.Length;
        }

        private static int SkipNumber(string sql, int i)
        {
            while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.'))
            {
                i++;
            }
            if (i + 1 < sql.Length && (sql[i] == 'e' || sql[i] == 'E') && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+'))
            {
                i += 2;
                while (i < sql.Length && char.IsDigit(sql[i]))
                {
                    i++;
                }
            }
            return i;
        }
    }
}
