/*
 * Writes each configured Yes/No item property onto a SAPbobsCOM Items object, skipping entries
 * marked -999.
 */
using System.Linq;
using MasterDataManager.ItemMasterDataManager.Model;
using SAPbobsCOM;
using MasterDataManager.Shared.Model;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public class ItemOptionSetterProperties
    {
        readonly ManagerSettingsProperties _properties;

        public ItemOptionSetterProperties(ManagerSettingsProperties properties)
        {
            _properties = properties;
        }

        public void SetProperties(Items item)
        {
            // Each key indexes item.Properties and each remaining value is cast to BoYesNoEnum
            // without a range check.
            foreach (var property in _properties.Properties.Where(property => property.Value != -999 ))
                item.Properties[property.Key] = (BoYesNoEnum)property.Value;
        }
    }
}
