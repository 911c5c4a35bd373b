using System.Collections.Generic;
using System.Linq;
using ValidValues = SBO.UI.Collections.ValidValues;

namespace UniversalFunctions.Functions.Macro.Control
{
    /// <summary>
    /// The macro commands as the configuration form offers them: each command's syntax, such as
    /// "UF(code)", with its parameters in the brackets, and the command written with values.
    /// </summary>
    public static class MacroWizardController
    {
        /// <summary>
        /// The description of the entries of the command combo that only split the commands into
        /// groups; their values start with "X".
        /// </summary>
        public const string MacroCommandSplitter = "--------------------";

        private static readonly Dictionary<MacroCommandSyntax, string> Syntax = new Dictionary<MacroCommandSyntax, string>
        {
            { MacroCommandSyntax.UniversalFunction, "UF(code)" },
            { MacroCommandSyntax.Block, "Block()" }
        };

        /// <summary>
        /// The commands in the order they are offered: universal functions, items, client.
        /// </summary>
        private static readonly MacroCommandSyntax[][] Groups =
        {
            new[] { MacroCommandSyntax.UniversalFunction },
            new[] { MacroCommandSyntax.Block }
        };

        /// <summary>
        /// The command combo's entries: the command's number with its syntax, the groups split by
        /// the entries "X1", "X2" … with MacroCommandSplitter.
        /// </summary>
        public static ValidValues GetValidValues()
        {
            var validValues = new ValidValues();
            for (int group = 0; group < Groups.Length; group++)
            {
                if (group > 0)
                    validValues.Add("X" + group, MacroCommandSplitter);
                foreach (MacroCommandSyntax command in Groups[group])
                    validValues.Add(((int)command).ToString(), Syntax[command]);
            }
            return validValues;
        }

        /// <summary>
        /// The syntax of the command, e.g. "UF(code)".
        /// </summary>
        public static string GetSyntax(MacroCommandSyntax command)
        {
            return Syntax[command];
        }

        /// <summary>
        /// The names of the command's parameters, e.g. "code" for UF(code); none for Block().
        /// </summary>
        public static string[] GetParameters(MacroCommandSyntax command)
        {
            string syntax = Syntax[command];
            int open = syntax.IndexOf('(');
            return syntax.Substring(open + 1, syntax.LastIndexOf(')') - open - 1)
                .Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
        }

        /// <summary>
        /// The command with the values for its parameters, e.g. "UF(UF0001)".
        /// </summary>
        public static string GetCommand(MacroCommandSyntax command, IEnumerable<string> values)
        {
            string syntax = Syntax[command];
            return syntax.Substring(0, syntax.IndexOf('(')) + "(" + string.Join(", ", values) + ")";
        }
    }
}
