namespace MasterDataManager.Shared.Model
{
    /// <summary>
    /// Models a condition (query condition)
    /// </summary>
    public class Condition
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Condition(string code, string name, string objectType, string conditionValue)
        {
            Code = code;
            Name = name;
            ObjectType = objectType;
            // Kept as a raw string; any parsing of multiple values happens elsewhere.
            ConditionValue = conditionValue;
        }

        /// <summary>
        /// Query type
        /// </summary>
        public string ObjectType { get; private set; }
        
        /// <summary>
        /// Query code
        /// </summary>
        public string Code { get; private set; }
        
        /// <summary>
        /// Query name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Condition value(s)
        /// </summary>
        public string ConditionValue { get; private set; }

    }
}
