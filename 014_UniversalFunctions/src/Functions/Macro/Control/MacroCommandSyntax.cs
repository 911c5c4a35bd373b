namespace UniversalFunctions.Functions.Macro.Control
{
    /// <summary>
    /// The commands of a macro, by the number the command combo of the configuration form keeps.
    /// </summary>
    public enum MacroCommandSyntax
    {
        UniversalFunction = 1,
        Block = 2,
        Set = 3,
        Click = 4,
        ActivateMenu = 5,
        Message = 6,
        StatusBar = 7
    }
}
