using SBO.Businesslogic;
using SBO.UI;

namespace FunctionButtons.View.FunctionExecution
{
    /// <summary>
    /// Function 035: starts a program (or opens a file or link) with arguments taken from the
    /// form, as the universal functions' external launcher does.
    /// </summary>
    public static class ExternalLauncher
    {
        /// <summary>
        /// The button's text is the program followed by its arguments ("program args…"; a program
        /// path with spaces is written in double quotes). Dynamic keywords ($[$item.column.type])
        /// are filled with the form's values as they are (a matrix cell from the event's row), and
        /// the special keywords from the session.
        /// </summary>
        public static void Execute(string parameters, int row, B1Form form)
        {
            // Written as one text literal, each keyword gets its value without SQL quotes.
            string literal = "'" + (parameters ?? string.Empty).Trim().Replace("'", "''") + "'";
            literal = DynamicItemData.ReplaceDynamicKeywordsWithData(row, form, literal, string.Empty);
            string text = UniversalFunctions.Module.ReplaceSpecialKeywords(literal.Substring(1, literal.Length - 2).Replace("''", "'"), true);

            string file;
            string arguments;
            if (text.StartsWith("\""))
            {
                int end = text.IndexOf('"', 1);
                file = end < 0 ? text.Substring(1) : text.Substring(1, end - 1);
                arguments = end < 0 ? string.Empty : text.Substring(end + 1).Trim();
            }
            else
            {
                int space = text.IndexOf(' ');
                file = space < 0 ? text : text.Substring(0, space);
                arguments = space < 0 ? string.Empty : text.Substring(space + 1).Trim();
            }
            SBO.Businesslogic.ExternalLauncher.Run(file, arguments);
        }
    }
}
