// Stand-in for the report engine's parameter kinds (CrystalDecisions.Shared.ParameterValueKind),
// written by name in a report file.
namespace CrystalDecisions.Shared
{
    /// <summary>
    /// The kind of value a report parameter takes.
    /// </summary>
    public enum ParameterValueKind
    {
        NumberParameter,
        CurrencyParameter,
        BooleanParameter,
        DateParameter,
        StringParameter,
        DateTimeParameter,
        TimeParameter
    }
}
