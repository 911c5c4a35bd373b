/*
 * Holds the inventory-tab choices passed to ItemOptionSetterInventory. UoM, Required, Minimum,
 * Maximum and DefaultWh each come with a Change flag. SetGlAccountBy, ValuationMethod and
 * ManageInventoryByWh are plain ints with no flag. All properties are set once in the constructor
 * and are read-only outside the class.
 */
using SBO.UI;
using SBO.DI;
using SAPbouiCOM;
using MasterDataManager.LRF;
using SBO.Functions;

namespace MasterDataManager.ItemMasterDataManager.Model
{
    public class ItemManagerSettingsInventory
    {
        /// <summary>
        /// Each flagged value is followed directly by its flag, for example required then
        /// requiredChange; setGlAccountBy comes first and has no flag.
        /// </summary>
        public ItemManagerSettingsInventory(int setGlAccountBy, string uoM, bool uoMChange, int valuationMethod, int manageInventoryByWh, double required, bool requiredChange, double minimum, bool minimumChange, double maximum, bool maximumChange, string defaultWh, bool defaultWhChange)
        {
            SetGlAccountBy = setGlAccountBy;

            UoMChange = uoMChange;
            RequiredChange = requiredChange;

            MinimumChange = minimumChange;
            MaximumChange = maximumChange;
            DefaultWhChange = defaultWhChange;

            UoM = uoM;
            ValuationMethod = valuationMethod;
            ManageInventoryByWh = manageInventoryByWh;
            Required = required;
            Minimum = minimum;
            Maximum = maximum;
            DefaultWh = defaultWh;
        }

        public bool UoMChange { get; private set; }

        public bool RequiredChange { get; private set; }

        public bool MinimumChange { get; private set; }

        public bool MaximumChange { get; private set; }

        public bool DefaultWhChange { get; private set; }

        public int SetGlAccountBy { get; private set; }

        public string UoM { get; private set; }

        public int ValuationMethod { get; private set; }

        public int ManageInventoryByWh { get; private set; }

        public double Required { get; private set; }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public string DefaultWh { get; private set; }
    }
}
