/*
 * Classifies characters and words of the file-exporter script for its token reader. The three word
 * lists are matched case-insensitively through one shared check. The character tests decide where
 * operators, variable names and dotted ids begin or continue.
 */
using System;
using System.Globalization;
using System.Linq;

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Helpers
{
    /// <summary>
    /// Character and word classes of the file-exporter script language, as the token reader asks
    /// for them.
    /// </summary>
    internal static class TokenizerHelper
    {
        private static readonly string[] FunctionStartOrEnd = { "Function", "End" };
        private static readonly string[] BoolExpressions = { "And", "Or" };
        private static readonly string[] ClassFunctions = { "If", "Else", "ElseIf" };

        /// <summary>
        /// Operator and bracket characters; each starts a Keyword token.
        /// </summary>
        public static bool IsKeyChar(int c)
        {
            return "+-*/%=<>!&|(),".IndexOf((char)c) >= 0;
        }

        public static bool IsFunctionStartOrEnd(string value)
        {
            return IsOneOf(FunctionStartOrEnd, value);
        }

        public static bool IsBoolExpression(string value)
        {
            return IsOneOf(BoolExpressions, value);
        }

        public static bool IsClassFunction(string value)
        {
            return IsOneOf(ClassFunctions, value);
        }

        /// <summary>
        /// A number in invariant notation, e.g. "12" or "2.5".
        /// </summary>
        public static bool IsNumeric(string value)
        {
            double result;
            // Only a decimal point is allowed, so "2.5" passes but "-3", " 12", "1,000" and "1e3"
            // do not.
            return double.TryParse(value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out result);
        }

        public static bool IsBoolean(string value)
        {
            bool result;
            // Accepts "true" or "false" in any letter case.
            return bool.TryParse(value, out result);
        }

        public static bool IsVariableChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        public static bool IsIdChar(char c)
        {
            // Unlike IsVariableChar, this accepts '.', so "a.b" reads as one id.
            return char.IsLetterOrDigit(c) || c == '_' || c == '.';
        }

        private static bool IsOneOf(string[] words, string value)
        {
            // "end" and "END" both match "End"; a null value matches nothing.
            return words.Any(x => x.Equals(value, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
