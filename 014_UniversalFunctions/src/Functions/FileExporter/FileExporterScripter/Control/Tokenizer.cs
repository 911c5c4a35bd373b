/*
 * Wraps Token construction with one token of lookahead. Peek builds and caches the next token, and
 * Next returns that cached token or builds a new one, skipping Newline tokens and counting each in
 * Line. Line starts at -2, so tokens before the first line break carry -2, the next line -1, and
 * so on.
 */
using System.IO;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control
{
    internal class Tokenizer
    {
        public int Line;
        public TextReader Reader;
        public bool ExpresssionReader;
        private Token _current;

        public Tokenizer(TextReader reader, bool expresssionReader)
        {
            Reader = reader;
            ExpresssionReader = expresssionReader;
            Line = -2;
        }

        public Token Peek()
        {
            return _current ?? (_current = Next());
        }

        public Token Next()
        {
            if (_current != null)
            {
                var temp = _current;
                _current = null;
                return temp;
            }
            var n = new Token(Reader, Line, ExpresssionReader);
            while (n.Type == Token.TokenType.Newline)
            {
                if (n.Type != Token.TokenType.EndOfLine)
                    Line++;
                n = new Token(Reader, Line, ExpresssionReader);
            }

            return n;
        }
    }
}
