namespace UniversalFunctions.Functions.DynamicCode.Model
{
    /// <summary>
    /// The language of a dynamic-code function (U_BOY_DYCOL, stored as the number).
    /// </summary>
    public enum ProgrammingLanguage
    {
        CSharp = 0,
        VbNet = 1
    }
}
