using System.Collections.Generic;

namespace SBO.UI.Collections
{
    /// <summary>
    /// The valid values of a combo box, value to description, in the order added.
    /// </summary>
    public class ValidValues : Dictionary<string, string>
    {
    }
}
