using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UniversalFunctions.Functions.FileExporter.FileExporterScripter.Helpers;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Control
{
    /// <summary>
    /// A template of a file exporter (header, body or footer) in the file-exporter script
    /// language. A line whose first character other than a space is '#' is a statement; every
    /// other line is text, written as it is with @Name replaced by the value of the variable Name
    /// (@Name{format} with a .NET format of its own, @@ for an '@'). The statements:
    /// #If expression, #ElseIf expression (or #Else If), #Else and #End: the lines of the first
    /// branch whose expression is true; #Function name … #End: the lines once for each row of the
    /// line source with the name, its columns variables beside those of the enclosing rows;
    /// #// and #-- a comment. The variables of a row are its columns.
    /// </summary>
    public class TemplateScript
    {
        private const string FunctionName = "Function";
        private const string IfName = "If";
        private const string DefaultDateFormat = "yyyy-MM-dd";

        /// <summary>
        /// What the DI API gives for a date that is not set.
        /// </summary>
        private static readonly DateTime NoDate = new DateTime(1899, 12, 30);

        private readonly string _name;
        private readonly List<Statement> _statements;

        /// <summary>
        /// Reads the template; a statement that does not fit fails with the template's name and
        /// line.
        /// </summary>
        public TemplateScript(string name, string template)
        {
            _name = name;
            _statements = Parse(template ?? string.Empty);
        }

        /// <summary>
        /// Writes the template for the row (its columns by name; null for none) to the output.
        /// </summary>
        public void Write(StringBuilder output, IDictionary<string, object> row, TemplateSettings settings)
        {
            var scope = new Scope(null, row);
            foreach (Statement statement in _statements)
                statement.Write(this, output, scope, settings);
        }

        /// <summary>
        /// The value of a column as the script language reads it: dates as yyyy-MM-dd, numbers in
        /// invariant notation, nothing as an empty text.
        /// </summary>
        private static string GetScriptValue(object value)
        {
            if (value == null || value is DBNull || (value is DateTime && (DateTime)value == NoDate))
                return string.Empty;
            if (value is DateTime)
                return ((DateTime)value).ToString(DefaultDateFormat, CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value of a column as it is written: with the format given, else a date with the
        /// default date format (yyyy-MM-dd when none is set) and a decimal number with the default
        /// number format; texts and whole numbers as they are.
        /// </summary>
        private static string GetText(object value, string format, TemplateSettings settings)
        {
            if (value == null || value is DBNull || (value is DateTime && (DateTime)value == NoDate))
                return string.Empty;
            if (value is string)
                return (string)value;
            if (string.IsNullOrEmpty(format))
            {
                if (value is DateTime)
                    format = string.IsNullOrEmpty(settings.DateFormat) ? DefaultDateFormat : settings.DateFormat;
                else if (value is double || value is decimal || value is float)
                    format = settings.NumberFormat;
            }

            var formattable = value as IFormattable;
            return formattable != null && !string.IsNullOrEmpty(format)
                ? formattable.ToString(format, CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private List<Statement> Parse(string template)
        {
            var statements = new List<Statement>();
            // The blocks not ended yet, the innermost on top.
            var open = new Stack<Block>();
            string[] lines = template.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            // A line break at the end ends the last line; it starts no empty one.
            int count = lines.Length > 0 && lines[lines.Length - 1].Length == 0 ? lines.Length - 1 : lines.Length;

            for (int i = 0; i < count; i++)
            {
                int number = i + 1;
                List<Statement> current = open.Count == 0 ? statements : open.Peek().Current;
                string text = lines[i].TrimStart();
                if (!text.StartsWith("#", StringComparison.Ordinal))
                {
                    current.Add(new TextLine(number, lines[i]));
                    continue;
                }

                // '#' starts a statement: its word, then the rest of the line as one text.
                var tokenizer = new Tokenizer(new StringReader(text), false);
                Token word = tokenizer.Next();
                if (word.Type == Token.TokenType.EndOfFile)
                    continue;
                Token rest = tokenizer.Next();
                string argument = rest.Type == Token.TokenType.String ? rest.Value.Trim() : string.Empty;

                if (word.Type == Token.TokenType.ClassFunction && IsWord(word, "If"))
                {
                    var ifBlock = new IfBlock(number);
                    ifBlock.AddBranch(CheckCondition(number, argument));
                    current.Add(ifBlock);
                    open.Push(ifBlock);
                }
                else if (word.Type == Token.TokenType.ClassFunction && (IsWord(word, "ElseIf") || IsWord(word, "Else")))
                {
                    var ifBlock = open.Count == 0 ? null : open.Peek() as IfBlock;
                    if (ifBlock == null || ifBlock.HasElse)
                        throw Error(number, "#" + word.Value + " without #If");
                    ifBlock.AddBranch(IsWord(word, "Else") ? null : CheckCondition(number, argument));
                }
                else if (word.Type == Token.TokenType.Keyword && IsWord(word, FunctionName))
                {
                    if (argument.Length == 0)
                        throw Error(number, "#Function without the name of a line source");
                    var functionBlock = new FunctionBlock(number, argument);
                    current.Add(functionBlock);
                    open.Push(functionBlock);
                }
                else if (word.Type == Token.TokenType.Keyword && IsWord(word, "End"))
                {
                    if (open.Count == 0)
                        throw Error(number, "#End without #If or #Function");
                    open.Pop();
                }
                else
                {
                    throw Error(number, "unknown statement " + lines[i].Trim());
                }
            }

            if (open.Count > 0)
                throw Error(open.Peek().Line, "no #End");
            return statements;
        }

        private static bool IsWord(Token token, string word)
        {
            return word.Equals(token.Value, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The condition of an #If or #ElseIf, read once so that its syntax fails with the line.
        /// </summary>
        private string CheckCondition(int line, string condition)
        {
            if (condition.Length == 0)
                throw Error(line, "#If without an expression");
            try
            {
                new NodeRoot(null, new FunctionNode(IfName, null)).ParseExpression(condition);
            }
            catch (Exception ex)
            {
                throw Error(line, ex.Message);
            }
            return condition;
        }

        private Exception Error(int line, string message)
        {
            return new Exception(string.Format("{0} template, line {1}: {2}", _name, line, message));
        }

        /// <summary>
        /// The variables at a place of the template: those of a row, and those of the rows it is
        /// written inside.
        /// </summary>
        private class Scope
        {
            public Scope(Scope parent, IDictionary<string, object> row)
            {
                Parent = parent;
                Values = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
                var variables = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                if (row != null)
                {
                    foreach (KeyValuePair<string, object> column in row)
                    {
                        Values[column.Key] = column.Value;
                        variables[column.Key] = GetScriptValue(column.Value);
                    }
                }
                Node = new NodeRoot(parent == null ? null : parent.Node, new FunctionNode(FunctionName, variables));
            }

            public Scope Parent { get; private set; }

            public Dictionary<string, object> Values { get; private set; }

            /// <summary>
            /// The node the expressions written here are read under.
            /// </summary>
            public NodeRoot Node { get; private set; }

            /// <summary>
            /// The value of the variable here or in an enclosing row.
            /// </summary>
            public object GetValue(string name)
            {
                object value;
                for (Scope scope = this; scope != null; scope = scope.Parent)
                {
                    if (scope.Values.TryGetValue(name, out value))
                        return value;
                }
                throw new Exception(string.Format("Unknown variable: @{0}", name));
            }
        }

        private abstract class Statement
        {
            protected Statement(int line)
            {
                Line = line;
            }

            public int Line { get; private set; }

            /// <summary>
            /// Writes the statement; a failure names the template and the line.
            /// </summary>
            public void Write(TemplateScript script, StringBuilder output, Scope scope, TemplateSettings settings)
            {
                try
                {
                    WriteStatement(script, output, scope, settings);
                }
                catch (TemplateException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new TemplateException(script.Error(Line, ex.Message).Message, ex);
                }
            }

            protected abstract void WriteStatement(TemplateScript script, StringBuilder output, Scope scope, TemplateSettings settings);
        }

        /// <summary>
        /// A failure while a template is written, already naming the template and the line.
        /// </summary>
        private class TemplateException : Exception
        {
            public TemplateException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }

        private class TextLine : Statement
        {
            private readonly string _text;

            public TextLine(int line, string text) : base(line)
            {
                _text = text;
            }

            protected override void WriteStatement(TemplateScript script, StringBuilder output, Scope scope, TemplateSettings settings)
            {
                for (int i = 0; i < _text.Length; i++)
                {
                    char c = _text[i];
                    if (c != '@')
                    {
                        output.Append(c);
                        continue;
                    }

                    if (i + 1 < _text.Length && _text[i + 1] == '@')
                    {
                        output.Append('@');
                        i++;
                        continue;
                    }

                    int end = i + 1;
                    while (end < _text.Length && TokenizerHelper.IsVariableChar(_text[end]))
                        end++;
                    if (end == i + 1)
                    {
                        output.Append(c);
                        continue;
                    }

                    string name = _text.Substring(i + 1, end - i - 1);
                    string format = null;
                    int close = end < _text.Length && _text[end] == '{' ? _text.IndexOf('}', end) : -1;
                    if (close > end)
                    {
                        format = _text.Substring(end + 1, close - end - 1);
                        end = close + 1;
                    }

                    output.Append(GetText(scope.GetValue(name), format, settings));
                    i = end - 1;
                }
                output.Append(Environment.NewLine);
            }
        }

        private abstract class Block : Statement
        {
            protected Block(int line) : base(line)
            {
            }

            /// <summary>
            /// The statements read into the block now.
            /// </summary>
            public abstract List<Statement> Current { get; }

            protected static void WriteAll(List<Statement> statements, TemplateScript script, StringBuilder output, Scope scope, TemplateSettings settings)
            {
                foreach (Statement statement in statements)
                    statement.Write(script, output, scope, settings);
            }
        }

        private class IfBlock : Block
        {
            private readonly List<KeyValuePair<string, List<Statement>>> _branches = new List<KeyValuePair<string, List<Statement>>>();

            public IfBlock(int line) : base(line)
            {
            }

            public bool HasElse { get; private set; }

            public override List<Statement> Current
            {
                get { return _branches[_branches.Count - 1].Value; }
            }

            /// <summary>
            /// Adds a branch with its condition (null for #Else).
            /// </summary>
            public void AddBranch(string condition)
            {
                _branches.Add(new KeyValuePair<string, List<Statement>>(condition, new List<Statement>()));
                HasElse = condition == null;
            }

            protected override void WriteStatement(TemplateScript script, StringBuilder output, Scope scope, TemplateSettings settings)
            {
                foreach (KeyValuePair<string, List<Statement>> branch in _branches)
                {
                    if (branch.Key == null || new NodeRoot(scope.Node, new FunctionNode(IfName, null)).ParseExpression(branch.Key).GetValue().GetBoolValue())
                    {
                        WriteAll(branch.Value, script, output, scope, settings);
                        return;
                    }
                }
            }
        }

        private class FunctionBlock : Block
        {
            private readonly string _lineSource;
            private readonly List<Statement> _statements = new List<Statement>();

            public FunctionBlock(int line, string lineSource) : base(line)
            {
                _lineSource = lineSource;
            }

            public override List<Statement> Current
            {
                get { return _statements; }
            }

            protected override void WriteStatement(TemplateScript script, StringBuilder output, Scope scope, TemplateSettings settings)
            {
                foreach (IDictionary<string, object> row in settings.GetLineSourceRows(_lineSource))
                    WriteAll(_statements, script, output, new Scope(scope, row), settings);
            }
        }
    }

    /// <summary>
    /// What a template is written with besides its row: the default formats and the rows of the
    /// line sources.
    /// </summary>
    public class TemplateSettings
    {
        /// <summary>The .NET format of dates; empty for yyyy-MM-dd.</summary>
        public string DateFormat { get; set; }

        /// <summary>The .NET format of decimal numbers; empty to write them as they are.</summary>
        public string NumberFormat { get; set; }

        /// <summary>The rows (their columns by name) of the line source with the name.</summary>
        public Func<string, IEnumerable<IDictionary<string, object>>> GetLineSourceRows { get; set; }
    }
}
