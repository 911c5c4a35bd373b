using System.Collections.Generic;

namespace MasterDataManager.Shared.Model
{
    /// <summary>
    /// Models properties to set for a row, dict key: property type, dict value: property value
    /// </summary>
    public class ManagerSettingsProperties
    {
        /// <summary>
        /// Key is the property number and value its setting; keys cannot repeat.
        /// </summary>
        public ManagerSettingsProperties(Dictionary<int,int> properties)
        {
            Properties = properties;
        }

        public Dictionary<int,int> Properties { get; private set; }
    }
}
