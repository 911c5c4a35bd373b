/*
 * Wraps the ordered AdvancedProperty list that SetterAdvanced applies one entry after another.
 */
using System.Collections.Generic;

namespace MasterDataManager.Shared.Model
{
    public class SettingsAdvanced
    {
        public List<AdvancedProperty> AdvancedProperties { get; private set; }

        public SettingsAdvanced(List<AdvancedProperty> advancedProperties)
        {
            AdvancedProperties = advancedProperties;
        }
    }
}
