using System.Collections.Generic;

namespace SBO.DI.Metadata
{
    /// <summary>
    /// The valid values of a user-defined field: value and description, in the order added.
    /// </summary>
    public class UserDefinedFieldsValidValues : Dictionary<string, string>
    {
    }

    /// <summary>
    /// The find columns of a user-defined object: column alias and description, in the order added.
    /// </summary>
    public class UserDefinedObjectsSearchFields : Dictionary<string, string>
    {
    }

    /// <summary>
    /// The child tables of a user-defined object, each with its log table name (null for none).
    /// </summary>
    public class UserDefinedObjectsLines : Dictionary<string, string>
    {
        public void Add(string childTable)
        {
            Add(childTable, null);
        }
    }
}
