namespace SBO.Feedback.Model
{
    /// <summary>
    /// How the values of one feedback entry are combined across reports.
    /// </summary>
    public enum Operation
    {
        Value,
        Count,
        Sum,
        Summarize,
        Add,
        Fixed,
        Cached,
        Equal,
        Like,
        Replace,
        Use
    }

    /// <summary>
    /// One named value of a module's usage feedback.
    /// </summary>
    public class ModuleEntry
    {
        public string Name { get; private set; }
        public object Value { get; private set; }
        public Operation Operation { get; private set; }

        public ModuleEntry(string name, object value, Operation operation = Operation.Value)
        {
            Name = name;
            Value = value;
            Operation = operation;
        }
    }
}
