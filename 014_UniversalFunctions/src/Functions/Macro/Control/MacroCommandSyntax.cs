namespace UniversalFunctions.Functions.Macro.Control
{
    /// <summary>
    /// The commands of a macro, by the number the command combo of the configuration form keeps.
    /// </summary>
    public enum MacroCommandSyntax
    {
        UniversalFunction = 1,
        Block = 2
    }
}
