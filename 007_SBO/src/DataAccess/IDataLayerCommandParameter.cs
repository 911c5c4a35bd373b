namespace SBO.DataAccess
{
    /// <summary>
    /// A named, typed value of a command.
    /// </summary>
    public interface IDataLayerCommandParameter
    {
        string Name { get; }
        object Value { get; }
        DataLayerCommandParameterType ParameterType { get; }
        DateTimeParameterOptions DateTimeOptions { get; }
    }
}
