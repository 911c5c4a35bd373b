/*
 * Splits script text into tokens, one per constructor call, reading from a TextReader and leaving
 * it just after the token. The constructor skips spaces and tabs, turns a carriage return into a
 * Newline token and a ';' into EndOfLine. Outside expression mode, text is taken as a raw String
 * up to the line end unless a '#' comes before it. A '#' switches the next token to code rules:
 * quoted strings, '@' variables, '$' dynamic values, operator keywords and identifiers sorted
 * through TokenizerHelper. The helpers that return a string peek before each read, so they stop
 * without consuming the character that ended them.
 */
using System;
using System.IO;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Helpers;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control
{
    internal class Token
    {
        /// <summary>
        /// The explicit values leave 4 and 6 unassigned, so String is 7 and the members after it
        /// run from 8 to 12.
        /// </summary>
        public enum TokenType
        {
            Variable,
            Literal,
            Newline,
            Keyword,
            ClassFunction = 5,
            String = 7,
            Numeric,
            Boolean, DynamicValue,


            EndOfFile,
            EndOfLine
        }

        /// <summary>
        /// Set by the constructor, and left as EndOfFile when the reader is already exhausted or
        /// throws.
        /// </summary>
        public TokenType Type;

        /// <summary>
        /// Holds the token text without the '#', '@' or quote markers, while dynamic values keep
        /// their '$'. It stays null for Newline tokens, including those made from comments, and for
        /// EndOfFile.
        /// </summary>
        public string
            Value;

        

        /// <summary>
        /// The Tokenizer's line counter at the moment this token was built.
        /// </summary>
        public int Line { get; private set; }

        /// <summary>
        /// When expresssionReader is true, all text is read as code; when it is false, text is raw
        /// output unless a '#' comes before it. Each call consumes characters from the shared
        /// reader, so tokens must be built in order.
        /// </summary>
        public Token(TextReader reader, int line, bool expresssionReader)
        {
            // This is the default result: if Peek reaches the end of input before any token
            // starts, including after trailing spaces, the loop breaks and the token reports
            // EndOfFile.
            Type = TokenType.EndOfFile;
            Line = line;
            try
            {
                // The loop only repeats to skip whitespace; every token branch either returns or
                // reaches the break at the bottom.
                for (var read = 0; read != -1; )
                {
                    read = reader.Peek();

                    if (read == -1)
                        break;

                    if (char.IsWhiteSpace((char)read))
                    {
                        reader.Read();

                        // Only '\r' ends a line here; '\n', spaces and tabs are consumed and
                        // skipped, so in CRLF input the '\n' is dropped when the next token
                        // starts.
                        if ((char)read == '\r')
                        {
                            Type = TokenType.Newline;
                            return;
                        }
                        continue;
                    }

                    // The terminator is consumed and kept as Value, so a ';' token carries the
                    // Value ";".
                    if (read == Convert.ToChar(";") || read == '\r')
                    {
                        Type = TokenType.EndOfLine;
                        Value = ((char)reader.Read()).ToString();
                        return;
                    }


                    // Outside expression mode, '#' switches a single token to code rules; in
                    // expression mode every token already uses them, and a leading '#' is simply
                    // skipped.
                    if (read == '#' || expresssionReader)
                    {
                        if (read == '#')
                        {
                            reader.Read();
                            read = reader.Peek();
                        }

                        // The opening quote is consumed, and ReadString stops before the closing
                        // quote or the line end; the extra Read after it consumes that stopping
                        // character. For example, 'abc' gives the Value abc.
                        if (read == '\'')
                        {
                            reader.Read();
                            Value = ReadString(reader);
                            reader.Read();
                            Type = TokenType.String;
                        }
                        else if (read == '@')
                        {
                            // The '@' is dropped, so @name yields a Variable token with the Value
                            // name.
                            reader.Read();
                            Value = ReadVariable(reader);
                            Type = TokenType.Variable;
                        }
                        else if (read == '$')
                        {
                            // The '$' is not consumed first, so it stays in Value.
                            // ReadDynamicValue stops before ']', which is appended here and
                            // consumed by the next line; $[x] therefore yields the Value $[x].
                            Value = ReadDynamicValue(reader) + "]";
                            reader.Read();
                            Type = TokenType.DynamicValue;
                        }
                        else if (TokenizerHelper.IsKeyChar(read))
                        {
                            // A comment makes ReadKeyWord return true. The token is then reported
                            // as Newline, so the Tokenizer skips it and counts the line, because
                            // ReadLine has already swallowed the line break.
                            if (ReadKeyWord(reader)) Type = TokenType.Newline;
                        }
                        else
                        {
                            // The checks below run in this order and the first match wins, so a
                            // word accepted by an earlier TokenizerHelper test never reaches the
                            // numeric or boolean checks.
                            Value = ReadLiteral(reader);
                            if (TokenizerHelper.IsFunctionStartOrEnd(Value))
                            {
                                Type = TokenType.Keyword;
                            }
                            else if (TokenizerHelper.IsBoolExpression(Value))
                            {

                                Type = TokenType.Keyword;
                            }
                            else if (TokenizerHelper.IsClassFunction(Value))
                            {
                                // Else is matched in any case. If a space and then an 'i' or 'I'
                                // follow, the 'i' and the character after it are consumed and the
                                // token becomes ElseIf, so 'else if' yields ElseIf. A space not
                                // followed by 'i' is still consumed, and Value stays as read.
                                if ("Else".ToUpperInvariant() == Value.ToUpperInvariant())
                                {
                                    if (((char)reader.Peek()).ToString() == " ")
                                    {
                                        reader.Read();
                                        if (((char)reader.Peek()).ToString().ToUpperInvariant() == "i".ToUpperInvariant())
                                        {
                                            reader.Read();
                                            reader.Read();
                                            Value = "ElseIf";
                                        }
                                    }
                                }

                                Type = TokenType.ClassFunction;
                            }
                            else if (TokenizerHelper.IsNumeric(Value))
                            {
                                Type = TokenType.Numeric;
                            }
                            else if (TokenizerHelper.IsBoolean(Value))
                            {
                                Type = TokenType.Boolean;
                            }
                            else
                            {
                                Type = TokenType.Literal;
                            }
                        }
                    }
                    else
                    {
                        // Outside code mode, the rest of the line up to '\r' or the end of input
                        // becomes one String token, and any ';' or '#' after its first character
                        // is kept as text.
                        Value = ReadToEndString(reader);
                        Type = TokenType.String;
                    }
                    break;
                }
            }
            catch (ObjectDisposedException)
            {
                // A disposed or failing reader ends tokenization with EndOfFile, so the exception
                // does not reach the caller.
                Type = TokenType.EndOfFile;
            }
            catch (IOException)
            {
                Type = TokenType.EndOfFile;
            }
        }

        // Read in a variable until an illegal character is hit
        private string ReadVariable(TextReader reader)
        {
            var result = string.Empty;

            // Stops before the first character that TokenizerHelper.IsVariableChar rejects and
            // leaves it for the next token; if the first character is rejected, the result is
            // empty.
            for (var read = reader.Peek(); TokenizerHelper.IsVariableChar((char)read) && read != -1; read = reader.Peek())
            {
                read = reader.Read();
                result += ((char)read).ToString();
            }
            return result;
        }

        private string ReadToEndString(TextReader reader)
        {
            var result = string.Empty;

            // Collects up to but not including '\r', so the next token sees the '\r' and becomes
            // Newline.
            for (var read = reader.Peek(); read != -1 && (char)read != '\r'; read = reader.Peek())
            {
                read = reader.Read();
                result += ((char)read).ToString();
            }

            return result;
        }

        // Read in key words and look up patterns
        private bool ReadKeyWord(TextReader reader)
        {
            // Type is preset to Keyword; the constructor overrides it with Newline when this
            // method returns true.
            Type = TokenType.Keyword;

            // Reads one character and peeks at the next. A listed two-character operator consumes
            // both, and any other character becomes a one-character keyword, so '>=' yields >=
            // while '>' followed by a space yields >.
            var ch = (char)reader.Read();
            var next = (char)reader.Peek();

            // Les om det er et 2 char langt operator symbol
            if (ch == '>' && next == '=')
            {
                reader.Read();
                Value = ch + next.ToString();
            }
            else if (ch == '<' && next == '=')
            {
                reader.Read();
                Value = ch + next.ToString();
            }
            else if (ch == '<' && next == '>')
            {
                reader.Read();
                Value = ch + next.ToString();
            }
            else if (ch == '!' && next == '=')
            {
                reader.Read();
                Value = ch + next.ToString();
            }
            else if (ch == '&' && next == '&')
            {
                reader.Read();
                Value = ch + next.ToString();
            }
            else if (ch == '|' && next == '|')
            {
                reader.Read();
                Value = ch + next.ToString();
            }
            // comment, we strip away the comment
            else if (ch == '/' && next == '/')
            {
                // ReadLine also consumes the line break and no Value is set; '--' below is handled
                // the same way.
                reader.ReadLine();
                return true;
            }
            else if (ch == '-' && next == '-')
            {
                reader.ReadLine();
                return true;
            }
            else
            {
                Value = ch == '=' ? ch.ToString() : ch.ToString();
            }

            return false;
        }

        private static string ReadDynamicValue(TextReader reader)
        {
            var result = string.Empty;

            // Stops before ']' or '\r'; the caller appends the ']' and consumes it.
            for (var read = reader.Peek(); read != -1 && (char)read != '\r' && read != ']'; read = reader.Peek())
            {
                read = reader.Read();
                result += ((char)read).ToString();
            }

            return result;
        }




        /// <summary>
        /// This public variant also stops before ';' and leaves the terminator unread for the
        /// caller.
        /// </summary>
        public static string ReadToEnd(TextReader reader)
        {
            var result = string.Empty;

            for (var read = reader.Peek(); read != -1 && (char)read != '\r' && read != Convert.ToChar(";"); read = reader.Peek())
            {
                read = reader.Read();
                result += ((char)read).ToString();
            }

            return result;
        }

        private static string ReadString(TextReader reader)
        {
            var result = string.Empty;

            // A quote always ends the string, because no escape sequence is recognised; '\r' also
            // stops it, and neither is consumed here.
            for (var read = reader.Peek(); read != -1 && (char)read != '\r' && read != '\''; read = reader.Peek())
            {
                read = reader.Read();
                result += ((char)read).ToString();
            }

            return result;
        }


        // Read in literal, keywords, declare & function names
        private static string ReadLiteral(TextReader reader)
        {
            var result = string.Empty;

            // Collects the characters that TokenizerHelper.IsIdChar accepts and stops before the
            // first one it rejects.
            for (var read = reader.Peek(); TokenizerHelper.IsIdChar((char)read) && read != -1; read = reader.Peek())
            {
                read = reader.Read();
                result += ((char)read).ToString();
            }

            return result;
        }

        private static string ReadDeclare(TextReader reader)
        {
            var result = string.Empty;

            // Uses the same loop as ReadLiteral, stopping before the first character that IsIdChar
            // rejects.
            for (var read = reader.Peek(); TokenizerHelper.IsIdChar((char)read) && read != -1; read = reader.Peek())
            {
                read = reader.Read();
                result += ((char)read).ToString();
            }

            return result;
        }
    }
}
