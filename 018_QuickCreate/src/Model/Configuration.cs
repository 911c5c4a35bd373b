namespace QuickCreate.Model
{
    /// <summary>
    /// The quick-create configuration (one row of @BOY_23_QCCFG).
    /// </summary>
    public class Configuration
    {
        public Configuration(BpConfiguration quickCreate, ConfigurationItem quickCreateItem)
        {
            QuickCreate = quickCreate;
            QuickCreateItem = quickCreateItem;
        }

        /// <summary>The business partner switches.</summary>
        public BpConfiguration QuickCreate { get; private set; }

        /// <summary>The item switch.</summary>
        public ConfigurationItem QuickCreateItem { get; private set; }
    }

    /// <summary>
    /// The business partner part of the configuration.
    /// </summary>
    public class BpConfiguration
    {
        public BpConfiguration(bool use, bool createBothBillToAndShipToAddress, bool checkFederalTaxIdDuplicates)
        {
            Use = use;
            CreateBothBillToAndShipToAddress = createBothBillToAndShipToAddress;
            CheckFederalTaxIdDuplicates = checkFederalTaxIdDuplicates;
        }

        public bool Use { get; private set; }
        public bool CreateBothBillToAndShipToAddress { get; private set; }
        public bool CheckFederalTaxIdDuplicates { get; private set; }
    }

    /// <summary>
    /// The item part of the configuration.
    /// </summary>
    public class ConfigurationItem
    {
        public ConfigurationItem(bool use)
        {
            Use = use;
        }

        public bool Use { get; private set; }
    }
}
